/*
 * Formats seconds as a short timer string and gives the current local clock time.
 */
using UnityEngine;

namespace ElraTor
{
    public static class UtilityTime
    {
        public static string LocaliseTimeShort(float _timeInSeconds)
        {
            // Negative denotes unset
            if (_timeInSeconds < 0)
            {
                return "--:--";
            }

            // Going through DateTime gives minutes, seconds and tenths and drops whole hours: 75.3
            // s gives 01:15.3, and 3700 s gives 01:40.0.
            System.TimeSpan span = System.TimeSpan.FromSeconds(_timeInSeconds);
            System.DateTime dateTime = new System.DateTime(span.Ticks);
            string timeString = dateTime.ToString("mm:ss.f");
            return timeString;
        }

        public static string GetCurrentTimeLocalised(bool _twentyfour)
        {
            if (_twentyfour)
            {
                System.DateTime now = System.DateTime.Now;
                return now.ToString("HH:mm");
            }

            // The tt designator comes from the current culture.
            return System.DateTime.Now.ToString("h.mm tt");
        }
    }
}
