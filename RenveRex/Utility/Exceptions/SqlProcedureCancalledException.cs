/*
 * Exception for a cancelled SQL procedure; it derives from ConnectorException and passes all
 * arguments to it unchanged.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class SqlProcedureCancalledException : ConnectorException
    {
        public SqlProcedureCancalledException(string code, string message, Exception innerException, string methodName = "")
            : base(code, message, innerException, methodName)
        {

        }
    }
}
