/*
 * AggregateException holding a message plus any number of inner exceptions, which are readable
 * through InnerExceptions.
 */
using RenveRex.Utility.Exceptions;
using System;

namespace RenveRex.Utility.Exceptions
{
    public class DateTimeProviderException : AggregateException
    {
        public DateTimeProviderException(string message, params Exception[] exceptions) : base(message, exceptions)
        {
        }
    }
}
