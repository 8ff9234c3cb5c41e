/*
 * Exception type whose only constructor requires both a message and an inner exception argument.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class RestClientException : Exception
    {
        public RestClientException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
