// Stand-in for the SSIS task libraries (Microsoft.SqlServer.SQLTask, Microsoft.SqlServer.ASTasks): the task
// objects a package holds. The tasks' work (running SQL, XMLA) belongs to the SSIS engine: not rebuilt.
using System.Collections.Generic;

namespace Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask
{
    public enum ResultSetType { ResultSetType_None = 1, ResultSetType_SingleRow = 2, ResultSetType_Rowset = 3, ResultSetType_XML = 4 }

    public interface IDTSResultBinding
    {
        object ResultName { get; set; }
        string DtsVariableName { get; set; }
    }

    public class ResultBinding : IDTSResultBinding
    {
        public object ResultName { get; set; }
        public string DtsVariableName { get; set; }
    }

    public class ResultSetBindings
    {
        readonly List<IDTSResultBinding> items = new List<IDTSResultBinding>();
        public IDTSResultBinding Add() { var b = new ResultBinding(); items.Add(b); return b; }
        public IDTSResultBinding GetBinding(object index) { return items[(int)index]; }
        public int Count { get { return items.Count; } }
    }

    public class ExecuteSQLTask
    {
        public ResultSetBindings ResultSetBindings { get; } = new ResultSetBindings();
    }
}

namespace Microsoft.DataTransformationServices.Tasks.DTSProcessingTask
{
    public enum DDLSourceType { DirectInput, FileConnection, Variable }

    public class DTSProcessingTask { }

    public class ASExecuteDDLTask { }
}
