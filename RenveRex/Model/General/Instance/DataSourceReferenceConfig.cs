/*
 * Deployment options grouped by target. DeployConfig creates its stage, DWH and analysis sections
 * up front, so they are non-null unless a caller assigns null. DataSourceReferenceDataFilter
 * carries filter data for one data source.
 */
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System.Security.Policy;

namespace RenveRex.Model.General.Instance
{
    public class AnalysisConfig
    {
        public bool KeepRolesAndPermissions { get; set; } = false;
        public AnalysisConfig() { }
        /// <summary>
        /// True exactly when roles and permissions are not to be kept, which is the default.
        /// </summary>
        public bool DropAll()
        {
            return KeepRolesAndPermissions == false;
        }
    }
    public class DataSourceReferenceDataFilter
    {
        public string DataSourceID { get; set; }
        public string ColumnFilterData { get; set; }
        public string OriginalSqlObjectName { get; set; }
    }
    public class DeployConfig
    {
        private StageConfig _Stage = new StageConfig();
        public StageConfig Stage { get => _Stage; set => _Stage = value; }

        private DWHConfig _DWH = new DWHConfig();
        public DWHConfig DWH { get => _DWH; set => _DWH = value; }

        private AnalysisConfig _Analysis = new AnalysisConfig();
        public AnalysisConfig Analysis { get => _Analysis; set => _Analysis = value; }
    }
}
