/*
 * Five list kinds: backlog, in progress, blocked, completed and night shift.
 */
namespace ElraTor
{
    public enum TikkITListType
    {
        Backlog,
        InProgress,
        Blocked,
        Completed,
        Nightshift
    }
}
