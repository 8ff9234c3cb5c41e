/*
 * Second AXServiceException subtype, alongside the connection variant. It forwards every
 * constructor argument unchanged to the base.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class AXServiceOperationException : AXServiceException, IBI4Exception
    {
        public AXServiceOperationException(string code, string message, Exception innerException, string methodName = "")
            : base(code, message, innerException, methodName)
        {
        }
    }
}
