/*
 * Exception for data source failures that records the server instance and database names and lists
 * both in Message4BI.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class DataSourceException : BI4Exception, IBI4Exception
    {
        public string Databasename { get; private set; }
        public string ServerInstanceName { get; private set; }

        /// <summary>
        /// Code-only form with an empty message and no inner exception, so ServerInstanceName and
        /// Databasename stay null and Message4BI prints those labels with nothing after them.
        /// </summary>
        public DataSourceException(string code) : base(code, "", null)
        {

        }

        public DataSourceException(string code, 
                                   string message,
                                   string serverInstanceName,
                                   string databaseName,
                                   Exception innerException, string methodName = "") 
            : base(code, message, innerException, methodName)
        {
            this.Code = code;
            this.MethodName = methodName;
            this.ServerInstanceName = serverInstanceName;
            this.Databasename = databaseName;
        }


        public override string Message4BI() 
        {
            // Every label is written even when its value is empty, in the order code, server
            // instance, database, method name, Source, then a dashed line and the message.
            string tmp = "Code: " + this.Code;
            tmp = tmp + "\n\nServer instance name: " + this.ServerInstanceName;
            tmp = tmp + "\n\nDatabase name: " + this.Databasename;
            tmp = tmp + "\n\nMethod name: " + this.MethodName;
            tmp = tmp + "\n\nSource: " + this.Source;
            tmp = tmp + "\n----------------\n\nBI4Message: " + this.Message;
            return tmp;
        }
    }
}
