/*
 * Holds one value, None, in the PCBS namespace.
 */
namespace PCBS
{
    public enum DecorationID
    {
        None
    }
}
