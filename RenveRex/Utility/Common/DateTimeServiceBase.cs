/*
 * Base class for HTTP time services. GetTime sends a GET with the subclass's fixed address and
 * query, passes the body to the subclass's ParseDateFromResponse, and converts the returned text
 * with DateTime.TryParse. A request failure, an empty response, a failed extraction or a failed
 * conversion each surfaces as DateServiceException, so callers need to catch only one exception
 * type for these cases.
 */
using System;

namespace RenveRex.Utility.Common
{
    using System;

    using RenveRex.Utility.Exceptions;
    using RenveRex.Utility.HttpUtilities;
    using RenveRex.Utility.Time;

    public abstract class DateTimeServiceBase : IDateTimeService
    {
        protected RestClient restClient;

        /// <summary>
        /// Returns the date text found in the raw body. Returning an empty string makes GetTime
        /// fail at TryParse, and any exception thrown here is wrapped with the body attached.
        /// </summary>
        protected abstract string ParseDateFromResponse(string response);

        protected string baseAddress = string.Empty;

        protected string queryString = string.Empty;
        
        public DateTimeServiceBase(string baseAddress, string queryString)
        {
            this.baseAddress = baseAddress;
            this.queryString = queryString;
        }

        public virtual DateTime GetTime( )
        {
            // A new client is created on every call and stored in the instance field.
            restClient = new RestClient(baseAddress, HttpVerb.GET, HttpRequestContentType.XML);

            string httpResponse = string.Empty;
            try
            {
                httpResponse = restClient.MakeRequest(queryString);
            }
            catch (RestClientException clientException)
            {
                RestClientException exception = clientException;
                throw new DateServiceException("Could not make a HTTP request. Reason:" + exception.Message, exception);
            }

            if (string.IsNullOrWhiteSpace(httpResponse))
            {
                throw new DateServiceException("HTTP response is empty.");
            }

            string dateString = string.Empty;
            try
            {
              dateString = this.ParseDateFromResponse(httpResponse);
            }
            catch (Exception exception)
            {
                Exception ex = exception;
                var dateException = new DateServiceException(string.Format("Could not parse response string to date."), ex);
                // The raw body is stored in Data under the key response, so logs show the text
                // that could not be parsed.
                dateException.Data.Add("response", httpResponse);
                throw dateException;
            }

            DateTime date = DateTime.MinValue;
            if (!DateTime.TryParse(dateString, out date))
            {
                throw new DateServiceException($"Could not parse string {dateString} to datetime.");
            }

            return date;
        }
    }
}
