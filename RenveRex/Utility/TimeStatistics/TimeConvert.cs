/*
 * Formats a duration as "h : min : sec : ms" text and converts a millisecond count to whole
 * seconds.
 */
using System;

namespace RenveRex.Utility.TimeStatistics
{
    public class TimeConvert
    {
        public TimeConvert()
        {
        }

        public string ConvertTimeToString(DateTime StartTime, DateTime EndTime)
        {
            // If EndTime is earlier than StartTime, the span is negative and every printed
            // component is negative too.
            var timeDuration =  EndTime-StartTime;
            return string.Format($"{timeDuration.Hours}h : {timeDuration.Minutes}min : {timeDuration.Seconds}sec : {timeDuration.Milliseconds}ms");
            
        }
        public string ConvertTimeIntToString(int duration)
        {
            TimeSpan t = TimeSpan.FromMilliseconds(duration);
            return string.Format($"{t.Hours}h : {t.Minutes}min : {t.Seconds}sec : {t.Milliseconds}ms");
        }
        public int ConvertTimeIntToInt(int duration)
        {
            // Convert.ToInt32 rounds half to even, so 1500 ms gives 2 and 2500 ms also gives 2.
            return Convert.ToInt32(TimeSpan.FromMilliseconds(Convert.ToDouble(duration)).TotalSeconds);
        }
    }
}
