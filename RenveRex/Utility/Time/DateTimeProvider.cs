/*
 * Asks each registered time source in the order it was added and returns the first time that is
 * not DateTime.MinValue. Sources that throw are skipped, and with no sources or no success the
 * result is MinValue, so callers must read MinValue as "no time available".
 */
using System;
using System.Collections.Generic;


namespace RenveRex.Utility.Time
{ 
    public class DateTimeProvider
    {
        private List<IDateTimeService> services;

        public DateTimeProvider()
        {
            services = new List<IDateTimeService>();
        }
       
        public void AddDateTimeService(IDateTimeService datetimeService)
        {
            services.Add(datetimeService);
        }

        public DateTime GetDateTime()
        {
            DateTime timeNow = DateTime.MinValue;

            try
            {
                foreach (IDateTimeService timeService in services)
               {
                    try
                    {
                        timeNow = timeService.GetTime();
                        // For example, if the first source returns MinValue and the second returns
                        // a real time, the second value is returned.
                        if (timeNow != DateTime.MinValue) return timeNow;
                    }
                    catch (Exception)
                    {
                        timeNow = DateTime.MinValue;
                    }
               }
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }

            return timeNow;

        }

    }

}
