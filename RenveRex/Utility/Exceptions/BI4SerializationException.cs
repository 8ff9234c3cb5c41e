/*
 * Serializable exception for serialization failures that may carry the path of the file involved.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    [Serializable]
    public class BI4SerializationException : BI4Exception, IBI4Exception
    {
        public string FilePath { get; private set; }

        public BI4SerializationException(string code,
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

            // The file path part appears only when FilePath holds non-blank text, so the default
            // empty path leaves it out; code, method name, Source and the message are always
            // written.
            if (!string.IsNullOrWhiteSpace(this.FilePath))
                tmp = tmp + "\n\nFile path: " + this.FilePath;

            tmp = tmp + "\n\nSource: " + this.Source;
            tmp = tmp + "\n----------------\n\nBI4Message: " + this.Message;
            return tmp;
        }
    }
}
