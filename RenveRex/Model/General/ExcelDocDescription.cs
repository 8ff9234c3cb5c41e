/*
 * Groups a report's display name, file name, resource stream and a string-parameter command into
 * one settable object.
 */
using System.IO;
using RenveRex.Utility;

namespace RenveRex.Model.General
{
    public class ExcelDocDescription
    {
        public string DocumentName { get; set; }
        public string DocumentFileName { get; set; }
        public Stream StreamFromResource { get; set; }
        public DelegateCommand<string> OpenExcelReportCommand { get; set; }
    }
}
