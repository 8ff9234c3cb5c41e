/*
 * Time service that sends a GET with an empty query to a fixed address and expects the body itself
 * to be a date string. Unlike the DateTimeServiceBase services, an empty body or an unparseable
 * date yields DateTime.MinValue instead of an exception, so callers must treat MinValue as a
 * failure.
 */
using RenveRex.Utility.HttpUtilities;
using RenveRex.Utility.Time;
using System;

namespace RenveRex.Utility.Common
{
    public class RenveRexDateTimeService : IDateTimeService
    {
        private RestClient restClient;
        private string baseAddress = "http://time.vendor.example";
        private string queryString = "";

        public RenveRexDateTimeService()
        {

        }

        public DateTime GetTime()
        {
            restClient = new RestClient(baseAddress, HttpVerb.GET, HttpRequestContentType.XML);

            DateTime returnDate;

            // Exceptions from MakeRequest are not caught here and reach the caller.
            var jsonResponse = restClient.MakeRequest(queryString);

            if (!string.IsNullOrWhiteSpace(jsonResponse))
            {
                var responseContent = ParseDateFromResponse(jsonResponse);

                if (!string.IsNullOrWhiteSpace(responseContent))
                {

                    DateTime dateTime = DateTime.MinValue;
                    returnDate = DateTime.TryParse(responseContent, out dateTime) ? dateTime : DateTime.MinValue;
                }
                else
                {
                    returnDate = DateTime.MinValue;
                }
            }
            else
            {
                returnDate = DateTime.MinValue;
            }

            return returnDate;
        }

        /// <summary>
        /// Identity step: the whole body is parsed as the date.
        /// </summary>
        private string ParseDateFromResponse(string response)
        {
            return response;
        }
    }
}
