using System.Linq;

using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;

using Microsoft.AnalysisServices;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// An attribute of a multidimensional dimension: the AMO attribute and the warehouse column it
    /// reads, its name and custom-rollup columns and, for a custom attribute, its SQL.
    /// </summary>
    public class DimensionAttributeObject : CustomizationObjectNamedComponentBase, IDimAtt
    {
        private string _customSqlViewExpression;
        private string _customSqlDataType;
        private bool _attributeHierarchyVisible = true;

        [JsonIgnore]
        public DimensionAttribute DimensionAttribute => AnalyticalObject as DimensionAttribute;

        public DimensionObject Parent { get; set; }

        public DwhColumnObject DwhColumn { get; set; }

        /// <summary>
        /// Column whose values name the members of the attribute; null when the key names them.
        /// </summary>
        public DwhColumnObject NameColumn { get; set; }

        public DwhColumnObject CustomRollupColumn { get; set; }

        public AttributeUsage Usage { get; set; } = AttributeUsage.Regular;

        /// <summary>
        /// ID of the attribute the members are ordered by, or null.
        /// </summary>
        public string OrderByAttributeID { get; set; }

        [JsonIgnore]
        public AttributeUsage AttributeUsage => Usage;

        /// <summary>
        /// True while the AMO attribute is in the dimension's attributes.
        /// </summary>
        [JsonIgnore]
        public override bool IsAddedInParentCollection => IsAddedOnDimension;

        /// <summary>
        /// False keeps a locked attribute of a standard dimension in it.
        /// </summary>
        public bool CanBeRemovedFromDimension { get; set; } = true;

        public bool IsAddedOnDimension { get; set; }

        public bool AttributeHierarchyVisible
        {
            get => _attributeHierarchyVisible;
            set { _attributeHierarchyVisible = value; if (DimensionAttribute != null) DimensionAttribute.AttributeHierarchyVisible = value; OnPropertyChanged(nameof(AttributeHierarchyVisible)); }
        }

        public string CustomSqlViewExpression { get => _customSqlViewExpression; set { _customSqlViewExpression = value; OnPropertyChanged(nameof(CustomSqlViewExpression)); } }

        /// <summary>
        /// Setting the SQL type also sets the type of the warehouse column; an attribute without one
        /// is saved without it, so its reload keeps the column's saved type.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string CustomSqlDataType
        {
            get => _customSqlDataType;
            set { _customSqlDataType = value; DwhColumn?.SetColumnDataType(value); OnPropertyChanged(nameof(CustomSqlDataType)); }
        }

        [JsonIgnore]
        public string ColumnName => DwhColumn?.StageColumn?.ColumnNameGUI ?? DwhColumn?.ColumnName;

        [JsonConstructor]
        public DimensionAttributeObject() : base()
        {
            CreateDefaultAnalyticalObject("DimensionAttribute");
        }

        /// <summary>
        /// A custom attribute: its column is an nvarchar(255) the user fills by an SQL expression.
        /// </summary>
        public DimensionAttributeObject(DimensionObject parent, AttributeUsage usage)
            : this(parent, new DwhColumnObject(string.Empty, "nvarchar(255)", false, false), true, usage, CustomizationType.CustomDimAttributeCustom)
        {
            CustomSqlDataType = "nvarchar(255)";
            BI4Name = string.Empty;
        }

        public DimensionAttributeObject(DimensionObject parent, StageColumnObject stageColumn)
            : this(parent, stageColumn, true, false, AttributeUsage.Regular)
        {
        }

        /// <summary>
        /// An attribute read from a stage column, named after it.
        /// </summary>
        public DimensionAttributeObject(DimensionObject parent, StageColumnObject stageColumn, bool isVisible, bool notNull, AttributeUsage usage = AttributeUsage.Regular)
            : this(parent, new DwhColumnObject(stageColumn, Utils.GenerateDimColumnName(stageColumn), notNull), isVisible, usage, CustomizationType.CustomDimAttribute)
        {
            BI4Name = Utils.GenerateDimensionAttributeName(stageColumn);
        }

        public DimensionAttributeObject(DimensionObject parent, DwhColumnObject dwhColumn, bool isVisible, AttributeUsage usage = AttributeUsage.Regular)
            : this(parent, dwhColumn, isVisible, usage, CustomizationType.CustomDimAttribute)
        {
            BI4Name = dwhColumn.ColumnName;
        }

        /// <summary>
        /// The attribute of a deployed (standard) dimension.
        /// </summary>
        public DimensionAttributeObject(DimensionObject parent, DimensionAttribute dimensionAttribute) : base(dimensionAttribute)
        {
            Parent = parent;
            Usage = dimensionAttribute.Usage;
            _attributeHierarchyVisible = dimensionAttribute.AttributeHierarchyVisible;
            IsAddedOnDimension = true;
        }

        private DimensionAttributeObject(DimensionObject parent, DwhColumnObject dwhColumn, bool isVisible, AttributeUsage usage, CustomizationType customizationType)
            : base(customizationType)
        {
            CreateDefaultAnalyticalObject("DimensionAttribute");
            if (parent != null)
            {
                Parent = parent;
                InitializeLanguagesFromParentComponentObject(parent);
            }
            DwhColumn = dwhColumn;
            Usage = usage;
            DimensionAttribute.Usage = usage;
            AttributeHierarchyVisible = isVisible;
        }

        public void SetDefaultDwhColumnName()
        {
            if (DwhColumn != null) DwhColumn.SetColumnName(GenerateNamedObjectId());
        }

        /// <summary>
        /// A bad name counts only once the attribute is in the dimension's collection.
        /// </summary>
        public bool IsDimensionAttributeOkStructured()
        {
            return !IsAddedInParentCollection || NameState == CustomizationObjectState.OK;
        }

        /// <summary>
        /// Binds the AMO attribute to its warehouse columns (key, name, custom rollup) in the
        /// dimension's table, and rebuilds description and translations.
        /// </summary>
        public void RebuildDimensionAttributeObject()
        {
            if (DimensionAttribute == null) return;

            DimensionAttribute.Description = CustomizationType == CustomizationType.Standard ? null : EnumHelper.GetEnumDescription(CustomizationType);
            DimensionAttribute.Usage = Usage;
            DimensionAttribute.AttributeHierarchyVisible = AttributeHierarchyVisible;
            if (OrderByAttributeID != null)
            {
                DimensionAttribute.OrderBy = OrderBy.AttributeKey;
                DimensionAttribute.OrderByAttributeID = OrderByAttributeID;
            }

            var dwh = Parent?.DwhDimensionObject;
            if (dwh != null && DwhColumn != null)
            {
                var tableId = dwh.Schema + "_" + dwh.DWHTableName;
                DimensionAttribute.KeyColumns.Clear();
                DimensionAttribute.KeyColumns.Add(new DataItem(tableId, DwhColumn.ColumnName, Utils.ConvertToOleDbTypeDimColumns(DwhColumn.ColumnDataType)));
                DimensionAttribute.NameColumn = NameColumn != null ? new DataItem(tableId, NameColumn.ColumnName, Utils.ConvertToOleDbTypeDimColumns(NameColumn.ColumnDataType)) : null;
            }

            RebuildTranslations();
        }

        internal override void RebuildTranslations()
        {
            if (DimensionAttribute == null || Translations == null) return;
            DimensionAttribute.Translations.Clear();
            foreach (var trx in Translations.Where(x => !string.IsNullOrEmpty(x.Value)))
                DimensionAttribute.Translations.Add(new AttributeTranslation(trx.Key, trx.Value));
        }
    }
}
