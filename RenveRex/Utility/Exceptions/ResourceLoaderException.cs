/*
 * Exception for resource loading failures that keeps the resource path name given to the
 * constructor.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class ResourceLoaderException : BI4Exception, IBI4Exception
    {
        public string ResourcePathName { get; private set; }

        public ResourceLoaderException(string code, 
                                      string message,
                                      Exception innerException,
                                      string resouorcePathName = "",
                                      string methodName = "")
            : base(code, message, innerException, methodName)
        {
            this.ResourcePathName = resouorcePathName;
        }
        public override string Message4BI()
        {
            string tmp = "Code: " + this.Code;
            // The resource path is always written right after the code, so the default empty value
            // shows as a bare label before the method name.
            tmp = tmp + "\n\nResource path name: " + this.ResourcePathName;
            tmp = tmp + "\n\nMethod name: " + this.MethodName;
            tmp = tmp + "\n\nSource: " + this.Source;
            tmp = tmp + "\n----------------\n\nBI4Message: " + this.Message;
            return tmp;
        }
    }
}
