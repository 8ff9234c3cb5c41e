/*
 * Exception for analysis connector failures, built on ConnectorException so it carries the same
 * code, method name and formatted report.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class AnalysisConnectorException : ConnectorException, IBI4Exception
    {
        public AnalysisConnectorException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// methodName defaults to an empty string, so the report shows an empty method name when it
        /// is omitted.
        /// </summary>
        public AnalysisConnectorException(string code, string message, Exception innerException, string methodName = "")
            : base(code, message, innerException, methodName)
        {
            Code = code;
            MethodName = methodName;
        }
    }
}
