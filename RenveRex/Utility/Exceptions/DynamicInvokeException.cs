/*
 * Exception for failed dynamic invocation; it adds no members, and its constructor forwards all
 * arguments to BI4Exception, then assigns Code and MethodName from the same values.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class DynamicInvokeException : BI4Exception, IBI4Exception
    {

        public DynamicInvokeException(string code,
                                      string message,
                                      Exception innerException,
                                      string methodName = "")
            : base(code, message, innerException, methodName)
        {
            this.Code = code;
            this.MethodName = methodName;
        }
    }
}
