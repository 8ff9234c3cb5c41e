using System.Collections.Generic;
using System.Linq;

using RenveRex.Model.Enums;
using RenveRex.Utility;

using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    /// <summary>
    /// The fact table of a measure group (multidimensional or tabular): its stage, the columns the
    /// measures and dimension links give it, and the create, truncate and load scripts built from
    /// them.
    /// </summary>
    public class FactObjectCore : DatawarehouseObjectBase
    {
        [JsonIgnore]
        public IMeasureGroupObject Parent { get; set; }

        /// <summary>
        /// The data source of the owning measure group.
        /// </summary>
        [JsonIgnore]
        protected DataSource4Customization DataSource => Parent?.CustomizationDataSource;

        public bool UseCompanyID { get; set; } = true;

        public bool UseIncremental { get; set; }

        public bool UseColumnStoreIndexOnTempTable { get; set; }

        /// <summary>
        /// The stage table the global (Nav) dimensions are joined to.
        /// </summary>
        public StageTableObject TableForJoiningGlobalDimensions { get; set; }

        [JsonIgnore]
        public List<DwhColumnObject> DwhGlobalDimColumns { get; set; } = new List<DwhColumnObject>();

        [JsonIgnore]
        public List<ViewColumn> DwhGlobalDimInsertSelectColumns { get; set; } = new List<ViewColumn>();

        /// <summary>
        /// Stage tables whose source table no longer exists, found when the fact is loaded.
        /// </summary>
        [JsonIgnore]
        public List<StageTableObject> RemovedSourceTables { get; set; } = new List<StageTableObject>();

        [JsonIgnore]
        public DwhFactScripts FactScripts { get; set; }

        [JsonConstructor]
        public FactObjectCore() : base(DwhObjectType.Fact) { }

        public FactObjectCore(IMeasureGroupObject parent) : base(DwhObjectType.Fact)
        {
            Parent = parent;
        }

        /// <summary>
        /// Links the stored stage tables to the current source; the fact classes relink each
        /// table to its source table.
        /// </summary>
        internal virtual bool SetStageTableObjectsAfterDeserialization()
        {
            RemovedSourceTables.Clear();
            return true;
        }

        /// <summary>
        /// Rebuilds the columns from the measures and dimension links, the stage indexes, and the
        /// scripts that create, truncate and load the table.
        /// </summary>
        public void RebuildFact()
        {
            ClearAllDwhColumns();
            BuildColumns(DataSource?.Instance?.DecimalPrecisionFact);
            Stage.Rebuild(Utils.GenerateWizardStageIndexMainPrefix(Parent));
            FactScripts = new DwhFactScripts(DWHTableName, this);
        }

        public override void ClearAllDwhColumns()
        {
            base.ClearAllDwhColumns();
            DwhGlobalDimColumns.Clear();
            DwhGlobalDimInsertSelectColumns.Clear();
        }

        public bool IsOkStructured()
        {
            return Stage != null && Stage.IsOkStructured();
        }

        /// <summary>
        /// Stage tables the global dimensions can be joined to: tables with a dimension set
        /// (DimensionSetID, from Nav 2013 on) or, before that, with an entry number.
        /// </summary>
        public List<ISqlTable> GetAvailableTablesForJoiningGlobalDims(double dataSourceVersion)
        {
            var joinColumn = dataSourceVersion >= 7 ? "DimensionSetID" : "EntryNo";
            return Stage.Tables.Where(t => t is StageTableObject table && table.Columns != null && table.Columns.Any(c => c.Name.LettersOnly(false, true) == joinColumn)).ToList();
        }

        public string GetLoadProcedureNameQ()
        {
            return Schema + ".[Load" + DWHTableName + "]";
        }

        public string GetTruncateProcedureNameQ()
        {
            return Schema + ".[Truncate" + DWHTableName + "]";
        }
    }
}
