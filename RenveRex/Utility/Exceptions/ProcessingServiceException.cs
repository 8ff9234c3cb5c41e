/*
 * Exception for processing service failures; it adds nothing to BI4Exception and passes code,
 * message, inner exception and method name straight through.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class ProcessingServiceException : BI4Exception, IBI4Exception
    {
        public ProcessingServiceException(string code,
                                          string message,
                                          Exception innerException,
                                          string methodName = "")
            : base(code, message, innerException, methodName)
        {

        }
    }
}
