/*
 * Connector-level exception that passes its code, message, inner exception and method name on to
 * BI4Exception, which stores and reports them.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class ConnectorException : BI4Exception, IBI4Exception
    {
        /// <summary>
        /// Code and MethodName stay null with this constructor.
        /// </summary>
        public ConnectorException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ConnectorException(string code, string message, Exception innerException, string methodName = "")
            : base(code, message, innerException, methodName)
        {
            Code = code;
            MethodName = methodName;
        }
    }
}
