/*
 * Exception for a data source key that does not match the license; the key is kept in
 * DataSourceKey.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class DatasourceLicenceKeyMismatchException : BI4Exception, IBI4Exception
    {
        public string DataSourceKey { get; private set; }
        public DatasourceLicenceKeyMismatchException(string code, 
                                                     string message,                                                      
                                                     string datasourceKey,
                                                     Exception innerException, string methodName = "")
            : base(code, message, innerException, methodName)
        {
            this.DataSourceKey = datasourceKey;
        }

        public override string Message4BI()
        {
            // The text holds code, method name, Source and message only; DataSourceKey is read
            // through its property and is not written here.
            string tmp = "Code: " + this.Code;
            tmp = tmp + "\n\nMethod name: " + this.MethodName;
            tmp = tmp + "\n\nSource: " + this.Source;
            tmp = tmp + "\n----------------\n\nBI4Message: " + this.Message;
            return tmp;
        }
    }
}
