/*
 * Exception for instance service failures with the same shape as InstanceException: one
 * constructor wraps an inner exception, the other passes null, and both forward code, message and
 * method name to the base.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class InstanceServiceException : BI4Exception, IBI4Exception
    {
        public InstanceServiceException(string code, string message, Exception exception, string methodName = "")
            : base(code, message, exception, methodName)
        {
            this.Code = code;
            this.MethodName = methodName;
        }


        public InstanceServiceException(string code, string message, string methodName = "") :
            base(code, message, null, methodName)
        {
            this.Code = code;
            this.MethodName = methodName;
        }
    }
}
