/*
 * Time service that requests the cet/now path and hands the whole response body to the base parser
 * as the date text.
 */
using RenveRex.Utility.HttpUtilities;
using RenveRex.Utility.Time;

namespace RenveRex.Utility.Common
{
    public class TimeApiDateTimeService : DateTimeServiceBase
    {
        public TimeApiDateTimeService() : base("http://www.timeapi.org/", "cet/now")
        {}

        protected override string ParseDateFromResponse(string response)
        {
            return response;
        }
    }
}
