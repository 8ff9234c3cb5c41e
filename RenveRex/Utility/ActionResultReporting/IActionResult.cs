/*
 * Contract that ReportDialog reads to render each row, and that ActionResult's group constructor
 * reads to merge several results into one.
 */
using RenveRex.Utility.Enums;
using System;

namespace RenveRex.Utility.ActionResultReporting
{
    public interface IActionResult
    {
        string REPORT_TITLE { get; }
        string ERROR_REPORT_TITLE { get; }
        bool Success { get; set; }
        string Info { get; set; }
        string Warning { get; set; }
        string Error { get; set; }
        Exception Exception { get; set; }
        string ErrorLogPath { get; }
        string Target { get; set; }

        string GetDetailedExceptionMessage();
        string GetMessage();
        MessageType GetResultType();
        string GetShortMessage();
        void CreateErrorLog(string instancePath);
    }
}
