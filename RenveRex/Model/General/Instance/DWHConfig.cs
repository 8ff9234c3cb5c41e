/*
 * Holds data-warehouse schema and table entry lists plus a Keep flag.
 */
using System.Collections.Generic;
using RenveRex.Model.General.SetupDeploy;

namespace RenveRex.Model.General.Instance
{
    public class DWHConfig
    {
        #region fields
        /// <summary>
        /// Both lists start empty, but the setters accept any list, including null.
        /// </summary>
        private List<DBDWHSchemaTables> _DBTables = new List<DBDWHSchemaTables>();
        private List<DBDWHSchemaTables> _DBSchemas = new List<DBDWHSchemaTables>();
        #endregion

        #region ctor
        public DWHConfig()
        {
        }
        #endregion

        #region Properties
        public List<DBDWHSchemaTables> DBTables { get { return _DBTables; } set { _DBTables = value; } }

        public List<DBDWHSchemaTables> DBSchemas { get { return _DBSchemas; } set { _DBSchemas = value; } }

        #endregion

        public bool Keep { get; set; }
    }
}
