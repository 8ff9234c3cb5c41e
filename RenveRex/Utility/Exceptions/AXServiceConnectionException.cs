/*
 * Adds no members. It lets callers catch this case apart from AXServiceException, and passes every
 * argument through to that base.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class AXServiceConnectionException : AXServiceException, IBI4Exception
    {
        public AXServiceConnectionException(string code, string message, Exception innerException, string methodName = "")
            : base(code, message, innerException, methodName)
        {
        }
    }
}
