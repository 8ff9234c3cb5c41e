using Microsoft.AnalysisServices;
using RenveRex.Data.Module;
using System.Collections.Generic;

namespace RenveRex.Model
{
    /// <summary>
    /// The analysis object (cube or dimension) a module deploys, with the warehouse views its
    /// data source view reads.
    /// </summary>
    public class AnalyticalModule
    {
        public ModuleCore Module { get; set; }
        public ProcessableMajorObject AnalyticalObject { get; set; }
        public List<string> AnalyticalDsvTableName { get; set; } = new List<string>();

        /// <summary>
        /// The object's XMLA after translation.
        /// </summary>
        public string TranslatedXml { get; set; }
    }
}
