/*
 * Exception for logger service failures that keeps a path and always writes it in Message4BI,
 * between the method name and Source.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class LoggerServiceException : BI4Exception, IBI4Exception
    {
        public string LicenseKey { get; private set; }
        public string Path { get; private set; }

        public LoggerServiceException(string code,
                                      string message,
                                      string path,
                                      Exception innerException, string methodName = "")
            : base(code, message, innerException, methodName)
        {
            this.Path = path;
        }

        public override string Message4BI()
        {
            string tmp = "Code: " + this.Code + "";
            tmp = tmp + "\n\nMethod name: " + this.MethodName;
            // Path is written even when empty; a null path leaves just the label, since string
            // concatenation treats null as an empty string.
            tmp = tmp + "\n\nPath: " + this.Path;
            tmp = tmp + "\n\nSource: " + this.Source;
            tmp = tmp + "\n----------------\n\nBI4Message: " + this.Message;
            return tmp;
        }
    }
}
