/*
 * Base model for a data-warehouse dimension table that belongs to a parent dimension object. It
 * shares the inherited column list, keeps a surrogate primary key column and an index whose key
 * columns are tracked alongside their stage columns. Adding a key column marks its stage column
 * used and locked; removing one only unlocks it. The table-name constructor either reloads columns
 * through a virtual hook or creates the primary key. Most save, rebuild and lookup members are
 * empty virtual hooks with neutral results that derived dimensions override.
 */
using RenveRex.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class DwhDimensionObjectBase : DatawarehouseObjectBase
    {
        /// <summary>
        /// JsonProperty Order fixes the member order of this object in the JSON output.
        /// </summary>
        [JsonProperty(Order = 1)]
        public IDimensionObject Parent { get; set; }

        /// <summary>
        /// Exposes the inherited DwhColumns list under its own JSON name; setting it replaces the
        /// base list rather than copying into it.
        /// </summary>
        [JsonProperty(Order = 2)]
        public List<DwhColumnObject> DimDwhColumns
        {
            get { return DwhColumns; }
            set { DwhColumns = value; }
        }

        [JsonProperty(Order = 3)]
        public DwhColumnObject TablePrimaryKey { get; set; }

        [JsonProperty(Order = 4)]
        public Index<DwhColumnObject> DimensionIndex { get; set; }

        [JsonIgnore]
        public DwhDimensionScripts DimensionScripts { get; set; }

        [JsonIgnore]
        public List<StageTableObject> RemovedSourceTables { get; set; }

        /// <summary>
        /// Initialized inline, so ClearAllDwhColumns can call Clear on it even after JSON
        /// deserialization, which ignores this member.
        /// </summary>
        [JsonIgnore]
        public List<ViewColumn> LoadUpdateColumns { get; set; } = new List<ViewColumn>();

        /// <summary>
        /// Used by JSON deserialization; it calls the base default constructor, not the one that
        /// passes DwhObjectType.Dim.
        /// </summary>
        [JsonConstructor]
        public DwhDimensionObjectBase() : base() { }

        public DwhDimensionObjectBase(IDimensionObject parentDimensionObject) : base(DwhObjectType.Dim)
        {
            this.Parent = parentDimensionObject;       
        }

        /// <summary>
        /// DWHTableName is set first because both branches depend on it. For example, "Customer"
        /// without reload yields an int key column "CustomerDimPKID" at index 0.
        /// </summary>
        public DwhDimensionObjectBase(IDimensionObject parentDimensionObject, string tableName, bool reloadDwhColumns) : base(DwhObjectType.Dim)
        {
            this.Parent = parentDimensionObject;
            this.DWHTableName = tableName;
            if (reloadDwhColumns)
                ReloadColumnsFromDeployedDwhDimension(tableName);
            else
                InitAndInsertPrimaryKey();
        }

        public virtual bool SetStageTableObjectsAfterDeserialization() { return true; }

        public virtual void RebuildDwhDimension() { }


        /// <summary>
        /// Clears the base columns first, then the load-update columns kept only by this class.
        /// </summary>
        public override void ClearAllDwhColumns()
        {
            base.ClearAllDwhColumns();
            this.LoadUpdateColumns.Clear();
        }

        public virtual void SaveDwhDimension(string dimScriptsFolder, string dimTacFolder, string fileName) { }

        public virtual void SaveDwhDimension(string dimScriptsFolder, string fileName) { }

        public DwhColumnObject CreateDwhOptionFieldColumn(StageColumnObject stageColumn)
        {
            // Only spaces are removed: "Posting Group" becomes "PostingGroup"; other characters
            // stay as they are.
            var col = stageColumn.Name.Replace(" ", "");
            return new DwhColumnObject(stageColumn, col, false);
        }

        public virtual DwhColumnObject AddCompanyToDwhColumns() { return null; }

        public virtual DwhColumnObject AddDataSourceToDwhColumns() { return null; }

        internal void InitAndInsertPrimaryKey()
        {
            // Inserted at index 0 so the key is always the first column, ahead of any columns
            // already in the list.
            this.TablePrimaryKey = new DwhColumnObject(DWHTableName + "DimPKID", "int", true, true);
            this.DwhColumns.Insert(0, this.TablePrimaryKey);
        }
        
        /// <summary>
        /// Reuses a column whose name matches exactly, forcing NotNull on it. Otherwise it creates
        /// a key object without adding it to DwhColumns.
        /// </summary>
        internal void InitPrimaryKeyForExistingStdDimension(string columnName, string columnType)
        {
            //primary key is already in columns under original name as StdColumn
            var existingPK = DwhColumns.FirstOrDefault(x => x.ColumnName == columnName);
            if (existingPK != null)
            {
                TablePrimaryKey = existingPK;
                TablePrimaryKey.NotNull = true;
            }
            else
                this.TablePrimaryKey = new DwhColumnObject(columnName, columnType, true, true);
        }

        /// <summary>
        /// Derives the name from the current DWHTableName, so it brings the key in line after a
        /// table rename. TablePrimaryKey must already be set.
        /// </summary>
        public void RenamePrimaryKey()
        {
            var _DimPKID = this.DWHTableName + "DimPKID";
            this.TablePrimaryKey.SetColumnName(_DimPKID);
        }

        /// <summary>
        /// DimensionIndex must be set. A column without a stage column is added to the index with
        /// no locking.
        /// </summary>
        internal void AddColumnToDimIndexKeyColumns(DwhColumnObject dwhColumn)
        {
            this.DimensionIndex.AddKeyColumn(dwhColumn);
            if (dwhColumn.StageColumn != null)
            {
                dwhColumn.StageColumn.Use = true;
                dwhColumn.StageColumn.IsLocked = true;
            }
        }

        /// <summary>
        /// Looks only among system stage columns for the exact names CompanyID and DataSourceID.
        /// Each one found is added to the index; a missing one is skipped silently.
        /// </summary>
        public virtual void AddCompanyIdDataSourceIdToDimensionIndexKeyColumns()
        {
            var col = this.DwhColumns.Where(x => x.StageColumn != null && x.StageColumn.IsSystem).FirstOrDefault(c => c.ColumnName == "CompanyID");
            if (col != null)
            {
                if (col.StageColumn != null)
                {
                    col.StageColumn.Use = true;
                    col.StageColumn.IsLocked = true;
                }
                DimensionIndex.AddKeyColumn(col);
            }

            var col2 = this.DwhColumns.Where(x => x.StageColumn != null && x.StageColumn.IsSystem).FirstOrDefault(c => c.ColumnName == "DataSourceID");
            if (col2 != null)
            {
                if (col2.StageColumn != null)
                {
                    col2.StageColumn.Use = true;
                    col2.StageColumn.IsLocked = true;
                }
                DimensionIndex.AddKeyColumn(col2);
            }
        }

        /// <summary>
        /// Unlocks the stage column but leaves Use as it was, so the column stays selected after
        /// leaving the index.
        /// </summary>
        internal void RemoveColumnFromDimIndexKeyColumns(DwhColumnObject dwhColumn)
        {
            this.DimensionIndex.RemoveKeyColumn(dwhColumn);
            if (dwhColumn.StageColumn != null)
                dwhColumn.StageColumn.IsLocked = false;
        }

        /// <summary>
        /// Returns null rather than an empty sequence, so callers of the base must handle null.
        /// </summary>
        public virtual IEnumerable<SourceObjectBase> GetIndexColumns()
        {
            return null;
        }

        /// <summary>
        /// Empty here, so the reload branch of the constructor leaves no primary key unless a
        /// derived class overrides it. The override runs before the derived constructor body.
        /// </summary>
        protected virtual void ReloadColumnsFromDeployedDwhDimension(string tableName) { }
    }
}
