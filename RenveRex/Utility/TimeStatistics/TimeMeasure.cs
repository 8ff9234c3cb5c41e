/*
 * Holds the most recent measured span and a running total of all spans. Assigning Current also
 * adds to Overall, and Initialize zeroes both.
 */
using System;

namespace RenveRex.Utility.TimeStatistics
{
   internal class TimeMeasure
    {
        private TimeSpan current;
        private TimeSpan overall;

        public TimeMeasure()
        {
            Initialize();
        }

        public TimeSpan Current
        {
            get
            {
                return current;
            }
            set 
            {
                current = value;
                // For example, assigning 2 s and then 3 s leaves Current at 3 s and Overall at 5
                // s.
                overall += current;
            }
        }

        public TimeSpan Overall
        {
            get
            {
                return overall;
            }
            private set
            {
                overall = value;
            }
        }

        public void Initialize()
        {
            current = TimeSpan.Zero;
            overall = TimeSpan.Zero;
        }

    }
}
