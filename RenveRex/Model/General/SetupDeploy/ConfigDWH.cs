using System.Collections.Generic;

namespace RenveRex.Model.General.SetupDeploy
{
    /// <summary>
    /// Deployment settings for the data-warehouse part.
    /// </summary>
    public class ConfigDWH : ConfigBase
    {
        public ConfigDWH()
        {
        }

        /// <summary>
        /// The schemas and the tables whose objects a redeployment keeps when Keep is set.
        /// </summary>
        public List<DBDWHSchemaTables> DBSchemas { get; set; } = new List<DBDWHSchemaTables>();
        public List<DBDWHSchemaTables> DBTables { get; set; } = new List<DBDWHSchemaTables>();
    }
}
