/*
 * Exception for network service failures with its own Message4BI layout.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class NetworkServiceException : BI4Exception, IBI4Exception
    {
        public NetworkServiceException(string code,
                                       string message,
                                       Exception innerException,
                                       string methodName = "")
            : base(code, message, innerException, methodName)
        {
        }


        public override string Message4BI()
        {
            // This text puts the message before Source and has no dashed separator, giving code,
            // method name, message, then Source.
            string tmp = "Code: " + this.Code;
            tmp = tmp + "\n\nMethod name: " + this.MethodName;
            tmp = tmp + "\n\nBI4Message: " + this.Message;
            tmp = tmp + "\n\nSource: " + this.Source;
            return tmp;
        }
    }
}
