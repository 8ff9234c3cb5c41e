/*
 * Represents one column of a stage table: it wraps an optional source column, keeps the Use,
 * analysis, lock and custom SQL settings, and raises change notifications from its setters.
 * Display and SQL names prefer the stage name of the source column's merged column when one
 * exists. StageColumnItem wraps a column for list display as alias and name.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System.Linq;
using System;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class StageColumnObject : CustomizationObjectBase
    {
        public string _dataType = null;
        private StageColumnObjectType _objectType;
        private bool _use = false;
        private bool _useOnAnalysis = false;
        private string _customSqlViewExpression = null;
        private bool _isLocked = false;

        public SourceObjectBase SourceColumn { get; set; }
        /// <summary>
        /// Zero when there is no source column; Stage compares this value with source column IDs
        /// when locating columns.
        /// </summary>
        [JsonIgnore] public int ID => this.SourceColumn == null ? 0 : this.SourceColumn.ID;
        public string Name { get; set; }
        public string DataType
        {
            get { return _dataType; }
            // Notifies HasDataType, which is derived from this value.
            set { _dataType = value; OnPropertyChanged("HasDataType"); }
        }
        [JsonIgnore] public bool HasDataType => DataType != null && DataType != string.Empty;
        public StageColumnObjectType ObjectType
        {
            get { return _objectType; }
            set { _objectType = value; }
        }
        public bool Use
        {
            get { return _use; }
            set { _use = value; OnPropertyChanged(nameof(Use)); }
        }
        /// <summary>
        /// For Nav sources with a merged column, the merged stage name is shown; otherwise the
        /// column's own Name.
        /// </summary>
        [JsonIgnore] public string ColumnNameGUI => this.SourceColumn != null && this.SourceColumn.SourceType == SourceType.Nav && (this.SourceColumn as SourceColumn).MergedColumn != null ? (this.SourceColumn as SourceColumn).MergedColumn.ColumnNameStage : Name;
        [JsonIgnore] public bool IsUseEnabled
        {
            get
            {
                // Enabled only when the column is not used on analysis, not locked, not
                // framework-locked and not one of the system columns.
                if (!(!UseOnAnalysis && !IsLocked && !IsFrameworkLocked) || IsSystem)
                    return false;
                return true;
            }
        }
        public bool UseOnAnalysis
        {
            get { return _useOnAnalysis; }
            set { _useOnAnalysis = value; OnPropertyChanged(nameof(UseOnAnalysis)); OnPropertyChanged(nameof(IsUseEnabled)); }
        }
        /// <summary>
        /// The three fixed column names that count as system columns.
        /// </summary>
        [JsonIgnore] public bool IsSystem => Name == "CompanyID" || Name == "DataSourceID" || Name == "StageTimestamp";
        public bool IsLocked
        {
            get { return _isLocked; }
            set { _isLocked = value; OnPropertyChanged(nameof(IsLocked)); }
        }
        public bool IsFrameworkLocked { get; set; }
        public string CustomSqlViewExpression
        {
            get { return _customSqlViewExpression; }
            set { _customSqlViewExpression = value; OnPropertyChanged("CustomSqlViewExpression"); }
        }
        public StageTableObject Parent { get; set; }
        /// <summary>
        /// Falls back to _tableName when there is no parent or the parent has no stage table name.
        /// </summary>
        [JsonIgnore] public string StageTableName => Parent != null && Parent.StageTableName != null ? Parent.StageTableName : _tableName;
        [JsonIgnore] public string StageTableTableNameQ => "[" + StageTableName + "]";
        [JsonIgnore] public string StageTableAlias => Parent != null ? Parent.TableAlias : string.Empty;
        [JsonIgnore] public string StageTableAliasQ => Parent != null ? Parent.TableAliasQ() : string.Empty;

        private string _tableName = string.Empty;

        [JsonConstructor]
        public StageColumnObject() { }

        public StageColumnObject(string name)
        {
            this.Name = name;
        }

        public StageColumnObject(SourceColumn sourceColumn)
        {
            this.SourceColumn = sourceColumn;
            this.Name = sourceColumn.Name;
        }

        public StageColumnObject(SourceFrameworkColumn sourceColumn, DwhObjectType? parentObjectType = null)
        {
            this.SourceColumn = sourceColumn;
            this.Name = sourceColumn.Name;
            this.DataType = sourceColumn.DataType;
            // Only for a Fact parent is the object type set: a data type containing "decimal" or
            // "numeric" in any case, such as "Decimal(18,2)", makes a Measure, and anything else,
            // such as "int", makes a Dimension.
            if (parentObjectType != null && parentObjectType == DwhObjectType.Fact) 
                this.ObjectType = sourceColumn.DataType != null && (sourceColumn.DataType.ToLowerInvariant().Contains("decimal") || sourceColumn.DataType.ToLowerInvariant().Contains("numeric")) ? 
                    StageColumnObjectType.Measure : StageColumnObjectType.Dimension;
        }

        public StageColumnObject(string name, string type, bool use, bool isSystem)
        {
            this.Name = name;
            this.DataType = type;
            this.Use = use;
        }

        public string NameQ() 
        {
            return "[" + this.Name + "]";
        }

        public string StageNameQ()
        {
            // Uses the merged column's stage name only when the source is exactly a SourceColumn;
            // otherwise the bracketed Name is returned.
            if (this.SourceColumn != null && this.SourceColumn.GetType() == typeof(SourceColumn)) 
            {
                if ((this.SourceColumn as SourceColumn).MergedColumn != null)
                    return "[" + (this.SourceColumn as SourceColumn).MergedColumn.ColumnNameStage + "]";
            }
            
            return NameQ();
        }

        internal bool HasCustomSqlExpression()
        {
            // Whitespace-only expressions count as none.
            return !string.IsNullOrWhiteSpace(CustomSqlViewExpression);
        }

        public override string ToString()
        {
            return ColumnNameGUI;
        }
    }

    public class StageColumnItem
    {
        public string DisplayMember = string.Empty;
        public StageColumnObject ValueMember = null;

        public StageColumnItem(StageColumnObject sc)
        {
            this.ValueMember = sc;
        }

        /// <summary>
        /// Yields "alias - name" when the column has a parent, for example "S - Amount", and just
        /// the name otherwise.
        /// </summary>
        public override string ToString()
        {
            string outString = string.Empty;
            if (this.ValueMember.Parent != null)
                outString += this.ValueMember.Parent.TableAlias + " - ";

            outString += this.ValueMember.Name;

            return outString;
        }
    }
}
