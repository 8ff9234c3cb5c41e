/*
 * Exception for agent job failures that derives from ConnectorException instead of BI4Exception;
 * its constructor forwards all arguments to the base, then sets Code and MethodName again.
 */
using System;


namespace RenveRex.Utility.Exceptions
{
    public class AgentJobException : ConnectorException, IBI4Exception
    {

        public AgentJobException(string code,
                                 string message,
                                 Exception innerException, string methodName = "")
            : base(code, message, innerException, methodName)
        {
            this.Code = code;
            this.MethodName = methodName;
        }
    }
}
