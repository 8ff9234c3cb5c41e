/*
 * Exception for an assembly that fails to load; it keeps the assembly name and adds it to the text
 * built by Message4BI.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class AssemblyLoadException : BI4Exception, IBI4Exception
    {
        public string AssemblyName { get; private set; }

        public AssemblyLoadException(string code,
                                     string message, 
                                     Exception innerException,
                                     string assembly, string methodName = "")
            : base(code, message, innerException, methodName)
        {
            this.Code = code;
            this.MethodName = methodName;
            this.AssemblyName = assembly;
        }


        public override string Message4BI()
        {
            // Builds the text as labelled parts separated by blank lines: code, assembly name,
            // method name, Source, then a dashed line and the message; a null value leaves only
            // its label.
            string tmp = "Code: " + this.Code;
            tmp = tmp + "\n\nAssembly name: " + this.AssemblyName;
            tmp = tmp + "\n\nMethod name: " + this.MethodName;
            tmp = tmp + "\n\nSource: " + this.Source;
            tmp = tmp + "\n----------------\n\nBI4Message: " + this.Message;
            return tmp;
        }
    }
}
