/*
 * Connection-test variant of ActionResult with its own report titles and labels. Both the error
 * and the failure label read "Can't connect!", so a thrown exception and a plain false result look
 * the same in the short message. The constructors forward to the base class unchanged; the
 * exception form keeps the base default and is never marked unhandled.
 */
using System;
using System.Collections.Generic;

namespace RenveRex.Utility.ActionResultReporting
{
    public class ConnectionTestResult : ActionResult
    {
        public override string REPORT_TITLE => "Connectivity test";
        public override string ERROR_REPORT_TITLE => "Connection error";

        protected override Dictionary<string, string> ShortMessages { get; set; } = new Dictionary<string, string>
        {
            { "SUCCESS_MESSAGE", "Success" },
            { "INFO_MESSAGE", "Please note" },
            { "WARNING_MESSAGE", "Warning!" },
            { "ERROR_MESSAGE", "Can't connect!" },
            { "FAILURE_MESSAGE", "Can't connect!" },
            { "UNKNOWN_MESSAGE", "Unknown" }
        };

        public ConnectionTestResult(bool success = true) : base(success) { }

        public ConnectionTestResult(Exception exception) : base(exception) { }

        public ConnectionTestResult(bool success, string target, Exception exception = null) : base(success, target, exception) { }

        public ConnectionTestResult(string type, string message, bool success = true, string target = "") : base(type, message, success, target) { }
    }
}
