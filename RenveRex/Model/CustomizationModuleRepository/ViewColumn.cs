using System.Collections.Generic;
using System.Linq;

using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;

using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// One column of a generated select list (a warehouse view, the temp view of a fact load or the
    /// select of an insert): what it reads and the name it is given. Expression is the select item,
    /// e.g. "[Sales].[Amount] AS [Amount]".
    /// </summary>
    public class ViewColumn
    {
        private string _customExpression;

        public DwhObjectType DwhObjectType { get; set; }

        /// <summary>
        /// Stage column read by the column; null for a column read from a view, a dimension or an
        /// expression.
        /// </summary>
        public StageColumnObject StageColumn { get; set; }

        public string ColumnName { get; set; }

        public string SourceColumnName { get; set; }

        public string TableAlias { get; set; }

        public string DataType { get; set; }

        public bool UseInPlaceholdedSection { get; set; }

        /// <summary>
        /// A dimension key read through a left join: a missing dimension row gives the unknown key
        /// instead of NULL.
        /// </summary>
        public bool IsDimensionKey { get; set; }

        public bool UseOriginAlias { get; set; } = true;

        public bool IsMandatory { get; set; } = true;

        public bool IsNull { get; set; }

        public bool NullIf { get; set; }

        public bool OppositeSign { get; set; }

        public bool ZeroAsNull { get; set; }

        [JsonIgnore]
        public bool IsCustom => _customExpression != null;

        [JsonIgnore]
        public string ColumnNameQ => ColumnName != null ? "[" + ColumnName + "]" : null;

        [JsonIgnore]
        public string SourceColumnNameQ => StageColumn != null ? StageColumn.StageNameQ() : (SourceColumnName != null ? "[" + SourceColumnName + "]" : null);

        [JsonIgnore]
        public string TableAliasQ => GenerateTableAliasQ();

        /// <summary>
        /// The select item: the source reference (or the custom expression) and the column alias.
        /// </summary>
        [JsonIgnore]
        public string Expression
        {
            get
            {
                string source = _customExpression;

                if (source == null) source = SourceReference();

                if (NullIf) source = "NULLIF(" + source + ", '')";
                if (IsNull) source = "ISNULL(" + source + ", '')";
                if (ZeroAsNull) source = "NULLIF(" + source + ", 0)";
                if (OppositeSign) source = "-1 * (" + source + ")";
                if (IsDimensionKey) source = "ISNULL(" + source + ", " + UnknownKey() + ")";

                return source + " AS " + ColumnNameQ;
            }
        }

        [JsonConstructor]
        public ViewColumn() { }

        /// <summary>
        /// A column given by an expression, set with CreateCustomExpression.
        /// </summary>
        public ViewColumn(string columnName)
        {
            ColumnName = columnName;
        }

        /// <summary>
        /// The first of the given expressions that is not NULL, e.g. the value of a global dimension
        /// read from either of its help tables.
        /// </summary>
        public ViewColumn(string columnName, string[] coalesceExpressions)
        {
            ColumnName = columnName;
            var parts = coalesceExpressions.Where(x => !string.IsNullOrEmpty(x)).ToList();
            _customExpression = parts.Count == 1 ? parts[0] : "COALESCE(" + string.Join(", ", parts) + ")";
        }

        /// <summary>
        /// A column read from a table or view by name: tableAlias.[sourceColumnName] AS [columnName].
        /// </summary>
        public ViewColumn(DwhObjectType objectType, string columnName, string sourceColumnName, string tableAlias, bool isDimensionKey = false, string dataType = null)
        {
            DwhObjectType = objectType;
            ColumnName = columnName;
            SourceColumnName = sourceColumnName;
            TableAlias = tableAlias;
            IsDimensionKey = isDimensionKey;
            DataType = dataType;
        }

        /// <summary>
        /// A stage column under its own name (spaces removed).
        /// </summary>
        public ViewColumn(StageColumnObject stageColumn, DwhObjectType objectType, bool useInPlaceholdedSection)
            : this(stageColumn, objectType, stageColumn.Name.Replace(" ", "").Trim(), useInPlaceholdedSection)
        {
        }

        public ViewColumn(StageColumnObject stageColumn, DwhObjectType objectType, string columnName, bool useInPlaceholdedSection = false, bool useOriginAlias = true, bool isMandatory = true)
        {
            StageColumn = stageColumn;
            DwhObjectType = objectType;
            ColumnName = columnName;
            DataType = stageColumn?.DataType;
            UseInPlaceholdedSection = useInPlaceholdedSection;
            UseOriginAlias = useOriginAlias;
            IsMandatory = isMandatory;
        }

        /// <summary>
        /// A stage column read through an expression; a null expression reads the column itself.
        /// </summary>
        public ViewColumn(StageColumnObject stageColumn, DwhObjectType objectType, string columnName, string expression, bool useInPlaceholdedSection)
            : this(stageColumn, objectType, columnName, useInPlaceholdedSection)
        {
            if (expression != null) CreateCustomExpression(expression);
        }

        /// <summary>
        /// The stage column of a measure, or its custom SQL, with its sign and zero rules.
        /// </summary>
        public ViewColumn(IMeasureObject measure, string columnName)
            : this(measure.StageColumn, DwhObjectType.Fact, columnName)
        {
            if (measure.CustomSqlViewExpression != null) CreateCustomExpression(measure.CustomSqlViewExpression);
            OppositeSign = measure.OppositeSign;
            ZeroAsNull = measure.ZeroAsNull;
        }

        public void CreateCustomExpression(string expression)
        {
            _customExpression = expression;
        }

        /// <summary>
        /// A text attribute of a dimension: an empty or missing value reads 'N/A'.
        /// </summary>
        public void CreateViewExpressionForVarcharDimensionColumn()
        {
            CreateCustomExpression("ISNULL(NULLIF(" + SourceReference() + ", ''), 'N/A')");
        }

        /// <summary>
        /// A number attribute of a dimension: a missing value reads 0.
        /// </summary>
        public void CreateViewExpressionForIntDimensionColumn()
        {
            CreateCustomExpression("ISNULL(" + SourceReference() + ", 0)");
        }

        /// <summary>
        /// An option field read as its caption (CASE over the option values); as a key of the
        /// dimension index it keeps the raw value.
        /// </summary>
        public void CreateViewExpressionForOptionField(bool isCaptionForIndex)
        {
            CreateCaptionExpression((StageColumn?.SourceColumn as SourceColumn)?.OptionFieldValues, isCaptionForIndex);
        }

        /// <summary>
        /// An enum field read as the captions of its enum values; as an index key, the raw value.
        /// </summary>
        public void CreateViewExpressionForEnumField(bool isIndexColumn)
        {
            CreateCaptionExpression((StageColumn?.SourceColumn as SourceColumn)?.Enum?.EnumValues, isIndexColumn);
        }

        /// <summary>
        /// A date and time read as its date, the key of the date dimension.
        /// </summary>
        public void CreateDefaultDateTimeExpression()
        {
            CreateCustomExpression("CAST(" + SourceReference() + " AS date)");
        }

        private void CreateCaptionExpression(IEnumerable<SourceObjectBase> values, bool rawValue)
        {
            var source = SourceReference();
            if (rawValue || values == null || !values.Any())
            {
                CreateCustomExpression(source);
                return;
            }
            var expression = "CASE " + source;
            foreach (var value in values)
                expression += " WHEN " + value.ID + " THEN '" + value.Name?.Replace("'", "''") + "'";
            CreateCustomExpression(expression + " ELSE CAST(" + source + " AS nvarchar(255)) END");
        }

        /// <summary>
        /// The column read, as the right side of an assignment or a PARTITION BY.
        /// </summary>
        public string DefaultExpressionRightSide()
        {
            return SourceReference();
        }

        public string GenerateSourceColumnNameQ()
        {
            return SourceColumnNameQ;
        }

        private string SourceReference()
        {
            var aliasQ = UseOriginAlias ? GenerateTableAliasQ() : string.Empty;
            return (string.IsNullOrEmpty(aliasQ) ? string.Empty : aliasQ + ".") + SourceColumnNameQ;
        }

        public void SetIsNullAndNullIfForView(bool isNull, bool nullIf)
        {
            IsNull = isNull;
            NullIf = nullIf;
        }

        /// <summary>
        /// The alias of the table read, in brackets: the given alias, else the stage table's.
        /// </summary>
        public string GenerateTableAliasQ()
        {
            if (!string.IsNullOrEmpty(TableAlias))
                return TableAlias.StartsWith("[") ? TableAlias : "[" + TableAlias + "]";
            return StageColumn?.Parent != null ? StageColumn.Parent.TableAliasQ() : string.Empty;
        }

        public string GenerateColumnNameQ()
        {
            return ColumnNameQ;
        }

        /// <summary>
        /// Key of the unknown member: -1 for a number, 'N/A' for a text.
        /// </summary>
        private string UnknownKey()
        {
            var type = (DataType ?? string.Empty).ToLowerInvariant();
            return type.Contains("char") ? "'N/A'" : "-1";
        }

        public override string ToString()
        {
            return ColumnName;
        }
    }
}
