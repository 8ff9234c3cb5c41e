using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    /// <summary>
    /// A warehouse dimension built from one stage (a field, an option field or a table with its
    /// related tables): one view block whose stage and view columns are the dimension's own.
    /// </summary>
    public class DwhDimensionSingleTableCore : DwhDimensionObjectBase
    {
        private bool _useColumnStoreIndex = false;
        private bool _isDistinct = false;

        [JsonIgnore]
        public DwhViewBlockObject ViewBlock { get; } = new DwhViewBlockObject();

        /// <summary>
        /// Stage columns the user chose as the dimension's key instead of the source key.
        /// </summary>
        public List<StageColumnObject> CustomIndexColumns { get; set; } = new List<StageColumnObject>();

        [JsonIgnore]
        public bool HasCustomIndexColumns => CustomIndexColumns != null && CustomIndexColumns.Any();

        public bool UseColumnStoreIndex { get => _useColumnStoreIndex; set { _useColumnStoreIndex = value; OnPropertyChanged(nameof(UseColumnStoreIndex)); } }

        public bool IsDistinct { get => _isDistinct; set { _isDistinct = value; OnPropertyChanged(nameof(IsDistinct)); } }

        [JsonConstructor]
        public DwhDimensionSingleTableCore() : base() { ShareViewBlock(); }

        public DwhDimensionSingleTableCore(IDimensionObject parentDimensionObject) : base(parentDimensionObject)
        {
            ShareViewBlock();
            DimensionIndex = new Index<DwhColumnObject>(false);
        }

        public DwhDimensionSingleTableCore(IDimensionObject parentDimensionObject, string tableName, bool reloadDwhColumns)
            : base(parentDimensionObject, tableName, reloadDwhColumns)
        {
            ShareViewBlock();
            if (DimensionIndex == null) DimensionIndex = new Index<DwhColumnObject>(false);
        }

        /// <summary>
        /// The view block reads the dimension's stage and fills its view columns.
        /// </summary>
        private void ShareViewBlock()
        {
            ViewBlock.Stage = Stage;
            ViewBlock.DwhViewColumns = DwhViewColumns;
        }

        internal void RebuildDwhDimensionFromField()
        {
            RebuildColumns();
        }

        internal void RebuildDwhDimensionFromOptionField()
        {
            RebuildColumns();
        }

        internal void RebuildDwhDimensionFromTable()
        {
            RebuildColumns();
        }

        /// <summary>
        /// Columns, view, update and insert columns are built again from the attributes, then the
        /// stage indexes from the new view columns.
        /// </summary>
        private void RebuildColumns()
        {
            ClearAllDwhColumns();
            ShareViewBlock();
            BuildColumnsFromRelatedTable();
            Stage.Rebuild(DwhViewColumns, Utils.GenerateWizardStageIndexMainPrefix(Parent));
        }

        protected virtual void BuildColumnsFromRelatedTable() { }

        /// <summary>
        /// The field's source table joins the stage with the field alone (and the CompanyID and
        /// DataSourceID columns); the new stage column is returned.
        /// </summary>
        internal StageColumnObject InitDwhDimensionFromField(StageColumnObject stageColumn)
        {
            if (stageColumn.SourceColumn is SourceFrameworkColumn frameworkColumn)
                return Stage.AddTableToStage(frameworkColumn, DwhObjectType, Parent.GetDecimalPrecisionFromInstance());
            return Stage.AddTableToStage((SourceColumn)stageColumn.SourceColumn, DwhObjectType, true, true, Parent.GetDecimalPrecisionFromInstance());
        }

        /// <summary>
        /// Like a field, but without the CompanyID and DataSourceID columns: option values are the
        /// same in every company.
        /// </summary>
        internal StageColumnObject InitDwhDimensionFromOptionField(StageColumnObject stageColumn)
        {
            return Stage.AddTableToStage((SourceColumn)stageColumn.SourceColumn, DwhObjectType, false, false, Parent.GetDecimalPrecisionFromInstance());
        }

        internal void InitDimIndexForDimensionFromField(DwhColumnObject dwhColumn)
        {
            InitDimIndexForDimenisonFromOptionField(dwhColumn);
            AddCompanyIdDataSourceIdToDimensionIndexKeyColumns();
        }

        internal void InitDimIndexForDimenisonFromOptionField(DwhColumnObject dwhColumn)
        {
            DimensionIndex = new Index<DwhColumnObject>(false);
            AddColumnToDimIndexKeyColumns(dwhColumn);
        }

        /// <summary>
        /// The first table of a dimension is always its main table, and it cannot be removed.
        /// </summary>
        internal StageTableObject InitDwhDimensionFromTable(SourceTable sourceTable)
        {
            var stageMainTable = Stage.AddTableToStage(sourceTable, DwhObjectType, Parent.GetDecimalPrecisionFromInstance());
            stageMainTable.IsLocked = true;
            return stageMainTable;
        }

        internal StageTableObject InitDwhDimensionFromTable(SourceFrameworkTable sourceTable)
        {
            var stageMainTable = Stage.AddTableToStage(sourceTable, DwhObjectType, Parent.GetDecimalPrecisionFromInstance());
            stageMainTable.IsLocked = true;
            return stageMainTable;
        }

        /// <summary>
        /// The index keys are the warehouse columns of the main table's source primary key
        /// columns, then CompanyID and DataSourceID; with no source primary key it stays empty.
        /// </summary>
        internal void InitDimIndexFromMainTableSourcePrimaryKey()
        {
            DimensionIndex = new Index<DwhColumnObject>(false);
            var mainTable = Stage.MainTable;
            IEnumerable<SourceObjectBase> pkColumns = (mainTable?.SourceTable as SourceTable)?.PrimaryKey?.KeyColumns
                ?? (IEnumerable<SourceObjectBase>)(mainTable?.SourceTable as SourceFrameworkTable)?.PrimaryKey?.KeyColumns;
            if (pkColumns == null) return;

            foreach (var pkColumn in pkColumns)
            {
                var dwhColumn = DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn == pkColumn && mainTable.Columns.Contains(x.StageColumn));
                if (dwhColumn != null) AddColumnToDimIndexKeyColumns(dwhColumn);
            }
            AddCompanyIdDataSourceIdToDimensionIndexKeyColumns();
        }

        /// <summary>
        /// The first table initializes the whole dimension through its parent and must have a
        /// primary key; a later table joins the stage, related to the selected table when their
        /// sources are related.
        /// </summary>
        internal void AddDwhDimTable(SourceObjectBase sourceTable, StageTableObject selectedStageTable)
        {
            var sourceNavTable = sourceTable as SourceTable;
            var sourceFrameworkTable = sourceTable as SourceFrameworkTable;
            if (Stage.MainTable == null)
            {
                if (sourceNavTable?.PrimaryKey?.KeyColumns.Any() == true)
                    Parent.InitializeDimensionFromTable(sourceNavTable);
                else if (sourceFrameworkTable?.PrimaryKey?.KeyColumns.Any() == true)
                    Parent.InitializeDimensionFromTable(sourceFrameworkTable);
                else
                    throw new WizardException("ERROR_W52", "Source table without primary key defined cannot be added as primary table on dimension.", null, "SelectDimensionTableViewModel.AddTableToFact");
            }
            else if (sourceNavTable != null)
            {
                var stageTable = Stage.AddTableToStage(sourceNavTable, DwhObjectType, Parent.GetDecimalPrecisionFromInstance());
                if (selectedStageTable?.SourceTable is SourceTable)
                    stageTable.AddRelatedTableWithConditions(selectedStageTable);
            }
            else if (sourceFrameworkTable != null)
                Stage.AddTableToStage(sourceFrameworkTable, DwhObjectType, Parent.GetDecimalPrecisionFromInstance());
        }

        /// <summary>
        /// The main table's CompanyID (DataSourceID) stage column as a warehouse column of the
        /// dimension, added once; null when the main table has none and cannot take one.
        /// </summary>
        public override DwhColumnObject AddCompanyToDwhColumns() => AddMainTableSystemColumnToDwhColumns((Stage.MainTable as StageTableObject)?.AddCompanyIdColumn());

        public override DwhColumnObject AddDataSourceToDwhColumns() => AddMainTableSystemColumnToDwhColumns((Stage.MainTable as StageTableObject)?.AddDataSourceIdColumn());

        private DwhColumnObject AddMainTableSystemColumnToDwhColumns(StageColumnObject stageColumn)
        {
            if (stageColumn == null) return null;
            var dwhColumn = DwhColumns.FirstOrDefault(x => x.StageColumn == stageColumn);
            if (dwhColumn == null) DwhColumns.Add(dwhColumn = new DwhColumnObject(stageColumn, true));
            return dwhColumn;
        }

        /// <summary>
        /// The dimension's TAC file (the stage columns its view reads), then its table, view and
        /// load scripts.
        /// </summary>
        public override void SaveDwhDimension(string dimScriptsFolder, string dimTacFolder, string fileName)
        {
            Stage.ExportTAC(DwhViewColumns, System.IO.Path.Combine(dimTacFolder, fileName + ".tac"));

            DimensionScripts = new DwhDimensionScripts(fileName, this);
            DimensionScripts.GenerateAndSaveScripts(dimScriptsFolder);
        }

        /// <summary>
        /// Locks (and uses) the stage columns the dimension's key is made of: the custom index
        /// columns when there are any, else the dimension index's; every other column is unlocked.
        /// </summary>
        public void ResetLockedColumns()
        {
            var keyColumns = HasCustomIndexColumns ? CustomIndexColumns
                : DimensionIndex?.KeyColumns.Where(x => x.StageColumn != null).Select(x => x.StageColumn).ToList() ?? new List<StageColumnObject>();
            foreach (var column in Stage.Tables.OfType<StageTableObject>().SelectMany(x => x.Columns))
            {
                column.IsLocked = keyColumns.Contains(column);
                if (column.IsLocked) column.Use = true;
            }
        }

        /// <summary>
        /// The table leaves the stage with its relations and the custom index columns it held.
        /// </summary>
        internal void RemoveDwhDimTable(StageTableObject stageTable)
        {
            Stage.RemoveTable(stageTable);
            Stage.RemoveTableFromRelations(stageTable);
            CustomIndexColumns?.RemoveAll(x => stageTable.Columns.Contains(x));
        }

        /// <summary>
        /// The index on the dimension's key: the custom index columns (system columns last) when
        /// there are any, else the dimension index; an empty string when there is no key.
        /// </summary>
        public string GenerateCreateIndex()
        {
            var keyColumns = HasCustomIndexColumns
                ? CustomIndexColumns.OrderBy(x => x.IsSystem).Select(c => DwhColumns.FirstOrDefault(x => x.StageColumn == c)).Where(x => x != null).ToList()
                : DimensionIndex?.KeyColumns;
            if (keyColumns == null || keyColumns.Count == 0) return string.Empty;
            return $"CREATE INDEX [{GenerateIndexName()}] ON {GetTableFullNameQ()} (" + string.Join(", ", keyColumns.Select(x => x.ColumnNameQ)) + ")";
        }

        /// <summary>
        /// "CCI_dim_Customer" for a columnstore index, "IX_dim_Customer" otherwise.
        /// </summary>
        public string GenerateIndexName()
        {
            return (UseColumnStoreIndex ? "CCI_" : "IX_") + $"{Schema}_{DWHTableName}";
        }
    }
}
