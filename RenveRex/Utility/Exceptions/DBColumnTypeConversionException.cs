/*
 * BI4Exception subtype that takes an inner exception. Its constructor assigns Code and MethodName
 * again after the base constructor has run.
 */
namespace RenveRex.Utility.Exceptions
{
    using System;

    public class DBColumnTypeConversionException : BI4Exception, IBI4Exception
    {
        public DBColumnTypeConversionException(string code, string message, Exception innerException, string methodName = "")
          : base(code, message, innerException, methodName)
        {
            this.Code = code;
            this.MethodName = methodName;
        }
    }
}
