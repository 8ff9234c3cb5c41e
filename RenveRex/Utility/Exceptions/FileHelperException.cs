/*
 * Exception raised by file handling code that may carry the path of the file involved.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class FileHelperException : BI4Exception, IBI4Exception
    {
        public string FilePath { get; private set; }

        public FileHelperException(string code, 
                                   string message, 
                                   Exception innerException,
                                   string filePath = "",
                                   string methodName = "") 
            : base(code, message, innerException, methodName)
        {
            this.FilePath = filePath;
        }

        public override string Message4BI()
        {
            string tmp = "Code: " + this.Code;
            tmp = tmp + "\n\nMethod name: " + this.MethodName;

            // A blank or default empty FilePath omits the file path part, so the text then holds
            // code, method name, Source and the message only.
            if(!string.IsNullOrWhiteSpace(this.FilePath))
                tmp = tmp + "\n\nFile path: " + this.FilePath;

            tmp = tmp + "\n\nSource: " + this.Source;
            tmp = tmp + "\n----------------\n\nBI4Message: " + this.Message;
            return tmp;
        }
    }
}
