// Stand-in for Microsoft.Office.Interop.Excel, which no package registry serves here. Excel itself (the
// host that opens workbooks and refreshes pivot caches) is not rebuilt: a workbook opened here holds
// no pivot caches or query tables, and saving it leaves the file as it is.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlMacintosh = 1, xlWindows = 2, xlMSDOS = 3 }

    public enum XlPivotTableSourceType { xlExternal = 2 }

    public class Application
    {
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();
        public IEnumerable Sheets { get { return new List<Worksheet>(); } }
        public void Quit() { Workbooks.Clear(); }
    }

    public class Workbooks : IEnumerable
    {
        private readonly List<Workbook> open = new List<Workbook>();

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            var workbook = new Workbook();
            open.Add(workbook);
            return workbook;
        }

        internal void Clear() { open.Clear(); }
        public IEnumerator GetEnumerator() { return open.GetEnumerator(); }
    }

    public class Workbook
    {
        public IEnumerable PivotCaches() { return new List<PivotCache>(); }
        public void Save() { }
    }

    public class Worksheet
    {
        public IEnumerable QueryTables { get { return new List<QueryTable>(); } }
    }

    public class PivotCache
    {
        public XlPivotTableSourceType SourceType { get; set; }
        public WorkbookConnection WorkbookConnection { get; set; }
        public object Connection { get; set; }
    }

    public class WorkbookConnection
    {
        public string _Default { get; set; }
    }

    public class QueryTable
    {
    }
}
