/*
 * Exception type that carries a message and an optional inner exception, which defaults to null.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class DateServiceException : Exception
    {
        public DateServiceException(string message, Exception ex = null) : base(message, ex)
        {
        }
    }
}
