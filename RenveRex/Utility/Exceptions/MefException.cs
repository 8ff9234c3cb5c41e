/*
 * Exception type with no members of its own; the constructor passes code, message, inner exception
 * and method name to BI4Exception.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class MefException : BI4Exception, IBI4Exception
    {
        public MefException(string code,
                           string message,
                           Exception innerException,
                           string methodName = "") : base(code, message, innerException, methodName)
        {
        }
    }
}
