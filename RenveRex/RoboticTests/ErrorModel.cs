/*
 * Captures an exception as a record for DataLayer.InsertError, preferring a non-empty inner
 * exception message over the outer one and limiting the stack trace length.
 */
using System;

namespace RenveRex.RoboticTests
{
    public class ErrorModel
    {
        public int ID { get; set; }
        public string AppID { get; set; }
        public string ErrorMessage { get; set; }
        public string StackTrace { get; set; }
        public DateTime ErrorDate { get; set; }

        public ErrorModel(string AppID, Exception ex) 
        {
            this.AppID = AppID;
            this.ErrorMessage = ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message) ? ex.InnerException.Message : ex.Message;
            // A trace of 7999 characters is kept whole; one of 8000 or more is cut to its first
            // 7999.
            this.StackTrace = ex.StackTrace.Length < 8000 ? ex.StackTrace : ex.StackTrace.Substring(0, 7999);
        }
    }
}
