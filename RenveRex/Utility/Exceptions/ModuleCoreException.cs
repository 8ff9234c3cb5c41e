/*
 * Exception from module core code that may name the module involved, with an empty module name by
 * default.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class ModuleCoreException : BI4Exception, IBI4Exception
    {
        public string ModuleName { get; private set; }

        public ModuleCoreException(string code,
                                   string message,
                                   Exception innerException,
                                   string moduleName = "",
                                   string methodName = "")
            : base(code, message, innerException, methodName)
        {
            this.ModuleName = moduleName;
        }


        public override string Message4BI()
        {
            string tmp = "Code: " + this.Code;

            // A blank module name leaves out the module line; when present it comes right after
            // the code and before the method name.
            if (!string.IsNullOrWhiteSpace(this.ModuleName))
                tmp = tmp + "\n\nModule name: " + this.ModuleName;

            tmp = tmp + "\n\nMethod name: " + this.MethodName;
            tmp = tmp + "\n\nSource: " + this.Source;
            tmp = tmp + "\n----------------\n\nBI4Message: " + this.Message;
            return tmp;
        }
    }
}
