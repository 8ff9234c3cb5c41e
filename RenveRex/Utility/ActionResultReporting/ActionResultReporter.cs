/*
 * Collects action results, writes error logs for those that carry an exception and no log yet,
 * then shows them in a modal ReportDialog. The dialog is queued on the application dispatcher
 * unless ShowWithDispatcher is false, in which case it is shown directly on the calling thread.
 * When no title is passed, one is chosen from the first result, using its error title if any
 * result is an error. If showing the dialog fails, the failure itself is logged and a plain
 * MessageBox is shown instead.
 */
using RenveRex.Utility.Enums;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace RenveRex.Utility.ActionResultReporting
{
    public class ActionResultReporter
    {
        /// <summary>
        /// Passed to each result's CreateErrorLog as the location to write logs for.
        /// </summary>
        public string InstancePath { get; set; }
        public bool ShowWithDispatcher { get; set; } = true;

        public ActionResultReporter(string instancePath)
        {
            InstancePath = instancePath;
        }

        #region REPORT
        public void Report(List<IActionResult> results, string title = "")
        {
            // A null or empty list reports nothing and shows no dialog.
            if (results == null || results.Count < 1) return;

            // Logs are written before the dialog is built so that results reach it with
            // ErrorLogPath already set.
            CreateErrorLogs(results);
            ShowReportDialog(results, title);
        }

        public void Report(IActionResult result, string title = "")
        {
            if (result == null) return;

            List<IActionResult> results = new List<IActionResult> { result };
            CreateErrorLogs(results);
            ShowReportDialog(results, title);
        }

        public void ReportException(Exception ex, string wrappingMessage = "", string title = "")
        {
            if (!string.IsNullOrEmpty(wrappingMessage))
            {
                // The caller's exception becomes the InnerException of a new exception whose
                // message is the wrapping text; with an empty wrapping message the original
                // exception is reported unchanged.
                ex = new Exception(wrappingMessage, ex);
            }
            Report(new ActionResult(ex), title);
        }
        #endregion

        private void ShowReportDialog(List<IActionResult> results, string title = "")
        {
            try
            {
                if (string.IsNullOrEmpty(title))
                {
                    title = GetDefaultTitle(results);
                }

                if (ShowWithDispatcher)
                {
                    // BeginInvoke only queues the dialog, so Report returns before the dialog
                    // appears, and the dialog is built on the UI thread even when Report is called
                    // from another thread.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        BuildDialog(results, title);
                    }));
                }
                else
                {
                    BuildDialog(results, title);
                }
            }
            catch (Exception ex)
            {
                // The exception raised while showing the report is turned into its own result so
                // it can get an error log, whose path is then added to the fallback message.
                ActionResult actionResult = new ActionResult(ex);
                CreateErrorLogs(new List<IActionResult> { actionResult });

                string errorMessage = "An unknown exception occured:\r\n\r\n" +
                    ex.Message +
                    "\r\n\r\nThe exception could not be shown with the ReportDialog.";

                if (!string.IsNullOrEmpty(actionResult.ErrorLogPath))
                {
                    errorMessage += "\nDetails can still be read here:\n" + actionResult.ErrorLogPath;
                }
                else
                {
                    errorMessage += "Error log creation failed...";
                }

                MessageBox.Show(errorMessage, "Error", MessageBoxButton.OK);
            }
        }

        private void BuildDialog(List<IActionResult> results, string title = "")
        {
            ReportDialog reportDialog = new ReportDialog(results, title);
            try
            {
                // Setting the owner can throw, for instance when there is no suitable main window;
                // that failure is ignored and the dialog is shown without an owner.
                reportDialog.Owner = Application.Current.MainWindow;
            }
            catch { }
            reportDialog.ShowDialog();
        }

        #region HELPERS
        private string GetDefaultTitle(List<IActionResult> results)
        {
            IActionResult firstResult = results.FirstOrDefault();
            // Every result is checked for errors, with null entries skipped by the
            // null-conditional call, while the title itself comes from the first result only; for
            // a successful ConnectionTestResult followed by an erroring ActionResult, the
            // ConnectionTestResult's ERROR_REPORT_TITLE is used.
            bool errorsOccurred = results.Any(x => x?.GetResultType() == MessageType.ERROR);

            // A list that starts with a null entry gets an empty title even if later entries are
            // not null.
            if (firstResult == null) return "";                     //No results to report

            else if (firstResult is ConnectionTestResult)
            {
                return errorsOccurred
                    ? (firstResult as ConnectionTestResult).ERROR_REPORT_TITLE
                    : (firstResult as ConnectionTestResult).REPORT_TITLE;        //Respect ConnectionTestResult-specific titles
            }
            else
            {
                return errorsOccurred
                    ? firstResult.ERROR_REPORT_TITLE
                    : firstResult.REPORT_TITLE;                  //Fall back to ActionResult standard titles
            }
        }

        private void CreateErrorLogs(List<IActionResult> results)
        {
            try
            {
                foreach (IActionResult result in results)
                {
                    // Results that already have a log are not logged again; results without an
                    // exception are passed over and get no log.
                    if (result == null || !String.IsNullOrEmpty(result.ErrorLogPath))
                    {
                        continue; // Skip if result is null or error log already exists
                    }
                    else if (result.Exception != null)
                    {
                        result.CreateErrorLog(InstancePath);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, so results after the failing one get no log in that
                // call.
                MessageBox.Show("An unknown exception occured while creating an error log:\n\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }
        #endregion
    }
}
