/*
 * BI4Exception subtype with no extra state. It forwards the code, message, inner exception and
 * optional method name unchanged.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class AXServiceException : BI4Exception, IBI4Exception
    {
        public AXServiceException(string code, string message, Exception innerException, string methodName = "")
            : base (code, message, innerException, methodName)
        {
        }
    }
}
