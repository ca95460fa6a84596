namespace ElraTor
{
    public class StoryScheduleEventDesc
    {
        // Who a story job or message comes from.
        public enum StoryEventFrom
        {
            MANAGER,
            COMPETITOR,
            SPONSOR,
            CEO
        }
    }
}
