using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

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
