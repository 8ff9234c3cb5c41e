/*
 * Root of the exception hierarchy: it adds an error code and the place the error occurred, and
 * formats both, with Source and Message, into one report.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class BI4Exception : Exception, IBI4Exception
    {
        public virtual string Code { get; protected set; }

        public virtual string MethodName { get; protected set; }

        /// <summary>
        /// If the exception was never thrown, base.StackTrace is null and this returns just "Stack
        /// trace: ".
        /// </summary>
        public override string StackTrace { get { return "Stack trace: " + base.StackTrace; } }
        
        public BI4Exception(string message, Exception innerException) : base(message, innerException)
        {
        }

        public BI4Exception(string code, string message = null, Exception innerException = null, string whereOccurred = "") : base(message, innerException)
        {
            Code = code;
            MethodName = whereOccurred;
        }

        /// <summary>
        /// With Code "E1", the report starts "Code: E1"; values never set, as after the
        /// two-argument constructor, print as empty.
        /// </summary>
        public virtual string Message4BI()
        {
            string outMsg = "Code: " + Code;
            outMsg += "\n\nMethod name: " + MethodName;
            outMsg += "\n\nSource: " + Source;
            outMsg += "\n----------------\n" + 
                $"\nBI4Message: {Message}";

            return outMsg;
        }
    }
}
