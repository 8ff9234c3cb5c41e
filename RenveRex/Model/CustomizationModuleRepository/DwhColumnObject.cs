/*
 * Describes one column of a Dwh table: its name, SQL data type, identity and NOT NULL flags, and
 * the stage columns that feed it. Constructors either start from a bare name and type or copy the
 * name and type from a StageColumnObject. AddStageColumn attaches more stage columns later.
 * GenerateDimCreateTableLineForColumn turns the name, type and flags into one column line of a
 * CREATE TABLE statement. Members marked JsonIgnore are left out of JSON and come back at their
 * defaults or derived values.
 */
using RenveRex.Interface;
using Newtonsoft.Json;
using System.Linq;
using System.Windows;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Class define All columns for Dwh Layer
    /// Group, Wide columns
    /// </summary>
    public class DwhColumnObject : ModelBase<DwhColumnObject>
    {
        private bool _useOnAnalysis = true;
        private bool _useInPlaceholdedSection = false;
        private bool _notNull = false;
        private bool _updateOnProcess = true;

        /// <summary>
        /// Can be null, because the parameterless and (name, type) constructors do not create the
        /// list; readers check for null and AddStageColumn creates the list on demand.
        /// </summary>
        public System.Collections.Generic.List<StageColumnObject> StageColumns { get => _stageColumns; set => _stageColumns = value; }

        private System.Collections.Generic.List<StageColumnObject> _stageColumns;

        [JsonIgnore]
        public StageColumnObject StageColumn
        {
            get
            {
                // Returns the first stage column, or null when the list is null or empty; any
                // further entries are not visible through this property.
                return StageColumns != null ? StageColumns.FirstOrDefault() : null;
            }
        }

        public string ColumnName { get; set; }
        public string ColumnDataType { get; set; }
        public bool NotNull { get => _notNull; set { _notNull = value;  } }
        /// <summary>
        /// Unlike the other flags, UpdateOnProcess raises a property change notification when it is
        /// set.
        /// </summary>
        public bool UpdateOnProcess { get => this._updateOnProcess; set { this._updateOnProcess = value; OnPropertyChanged(nameof(UpdateOnProcess)); } }
        public bool IsIdentity { get; set; }
        public bool UseOnAnalysis { get => _useOnAnalysis; set => _useOnAnalysis = value; }

        public bool IsNull { get; set; } = false;
        public bool NullIf { get; set; } = false;

        /// <summary>
        /// Bracket-quoted name for SQL, e.g. Amount becomes [Amount]; a null ColumnName stays null.
        /// </summary>
        [JsonIgnore]
        public string ColumnNameQ => ColumnName != null ? "[" + ColumnName + "]" : null;

        /// <summary>
        /// Not serialized, so after loading from JSON it is back to false from its field
        /// initializer.
        /// </summary>
        [JsonIgnore]
        public bool UseInPlaceholdedSection { get => _useInPlaceholdedSection; set => _useInPlaceholdedSection = value; }

        [JsonConstructor]
        public DwhColumnObject() { }

        public DwhColumnObject(string columnName, bool notNull = false)
        {
            StageColumns = new System.Collections.Generic.List<StageColumnObject>();
            ColumnName = columnName;
            NotNull = notNull;
        }

        public DwhColumnObject(StageColumnObject stageColumn, bool notNull = false)
        {
            StageColumns = new System.Collections.Generic.List<StageColumnObject>();
            StageColumns.Add(stageColumn);
            // The name drops every space and trims any whitespace left at the edges, e.g. "Order
            // Date" becomes "OrderDate".
            ColumnName = stageColumn.Name.Replace(" ", "").Trim();
            ColumnDataType = stageColumn.DataType;
            NotNull = notNull;
        }

        public DwhColumnObject(StageColumnObject stageColumn, string columnName, bool notNull = false)
        {
            StageColumns = new System.Collections.Generic.List<StageColumnObject>();
            StageColumns.Add(stageColumn);
            ColumnName = columnName;
            ColumnDataType = stageColumn.DataType;
            NotNull = notNull;
        }
        public DwhColumnObject(StageColumnObject stageColumn, string columnName, string columnType, bool notNull = false)
        {
            StageColumns = new System.Collections.Generic.List<StageColumnObject>();
            StageColumns.Add(stageColumn);
            ColumnName = columnName;
            ColumnDataType = columnType;
            NotNull = notNull;
        }

        /// <summary>
        /// Leaves StageColumns null; call AddStageColumn to attach sources.
        /// </summary>
        public DwhColumnObject(string columnName, string columnDataType, bool isIdentity = false, bool notNull = false)
        {
            ColumnName = columnName;
            ColumnDataType = columnDataType;
            IsIdentity = isIdentity;
            NotNull = notNull;
        }

        public void AddStageColumn(StageColumnObject stageColumn)
        {
            if (StageColumns == null)
                StageColumns = new System.Collections.Generic.List<StageColumnObject>();
            StageColumns.Add(stageColumn);
        }

        public void SetColumnName(string name)
        {
            ColumnName = name;
        }

        public void SetColumnDataType(string dataType)
        {
            ColumnDataType = dataType;
        }

        public void SetIsNullAndNullIfForView(bool isNull, bool nullIf)
        {
            IsNull = isNull;
            NullIf = nullIf;
        }

        public string GenerateDimCreateTableLineForColumn()
        {
            // For ColumnName Id, type int and both flags set, this builds "[Id] int IDENTITY(1,1)
            // NOT NULL". With a null ColumnName, concatenation treats null as empty and the line
            // starts with " int".
            var line = ColumnNameQ;

            //real column data type
            line += " " + ColumnDataType;

            //identity
            if (IsIdentity) line += " IDENTITY(1,1)";

            //NOT NULL
            if (NotNull) line += " NOT NULL";

            return line;
        }

        public override string ToString()
        {
            return ColumnName;
        }
    }
}
