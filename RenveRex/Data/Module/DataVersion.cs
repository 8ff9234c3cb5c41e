using RenveRex.Model.General.Interface;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Data.Module
{
    /// <summary>
    /// The versions the module scripts are chosen for: source (ERP) version, analysis server and
    /// SQL server type and version, and the product version.
    /// </summary>
    public class DataVersion : IDataVersion
    {
        public string AnalysisType { get; set; } = string.Empty;
        public string AnalysisVersion { get; set; } = string.Empty;
        public string RenveRexVersion { get; set; } = string.Empty;

        /// <summary>
        /// Version of the source; "*" stands for every version in AllDataSourceVersions.
        /// </summary>
        public string DataSourceVersion { get; set; } = string.Empty;
        public List<string> AllDataSourceVersions { get; set; } = new List<string>();

        public string SqlType { get; set; } = string.Empty;
        public string SqlVersion { get; set; } = string.Empty;

        /// <summary>
        /// Module objects are written for one source version; a model built for a given source
        /// version needs its translations applied.
        /// </summary>
        public bool TranslateNeeded()
        {
            return !string.IsNullOrEmpty(DataSourceVersion) && DataSourceVersion != "*";
        }

        public DataVersion Clone()
        {
            DataVersion clone = (DataVersion)MemberwiseClone();
            clone.AllDataSourceVersions = AllDataSourceVersions?.ToList();
            return clone;
        }
    }
}
