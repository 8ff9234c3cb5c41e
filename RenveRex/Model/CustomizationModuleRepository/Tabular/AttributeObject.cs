/*
 * Models the attributes of a tabular dimension: each one links an Analysis Services DataColumn to
 * a warehouse column description (DwhColumn) and to its owning dimension (Parent). Constructors
 * and Rebuild take the tabular column's data type from the warehouse column's SQL type string, so
 * the warehouse side drives the model. A rename goes through a chain of OnBI4NameChanged
 * overrides: first the base check, then a dimension-level name check, then, in the subclasses,
 * duplicate or property checks. Each failing step records its message and state through
 * RefreshObjectState. BaseAttributeObject is built from a stage column, and CustomAttributeObject
 * holds a user SQL expression and data type.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System;
using DataColumn = Microsoft.AnalysisServices.Tabular.DataColumn;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    /// <summary>
    /// Common attribute type; subclasses differ in how they build DwhColumn and which name checks
    /// they add.
    /// </summary>
    public class AttributeObject : DataColumnObject,
        Core.IMetadata,
        Core.IDimAtt,
        IWizValidator,
        System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Warehouse column behind this attribute; its type string sets DataColumn.DataType in the
        /// constructors and in Rebuild.
        /// </summary>
        public DwhColumnObject DwhColumn { get; set; }

        private bool _useInRelation = false;
        /// <summary>
        /// Cleared without notification when the attribute is removed from its parent collection.
        /// </summary>
        public bool UseInRelation { get { return _useInRelation; } set { _useInRelation = value; OnPropertyChanged(nameof(UseInRelation)); } }

        [JsonIgnore()]
        public TabularDimensionObject Parent { get; set; }

        [JsonIgnore()]
        public string ColumnName { get { return DwhColumn?.StageColumn?.ColumnNameGUI; } }

        [JsonConstructor]
        public AttributeObject() : base() { }

        /// <summary>
        /// Leaves DwhColumn unset, so callers such as BaseAttributeObject must assign it and the
        /// data type afterwards.
        /// </summary>
        public AttributeObject(TabularDimensionObject parent, bool isVisible, CustObjType customizationType)
            : base(customizationType, isVisible)
        {
            if (parent != null)
            {
                Parent = parent;
                InitializeLanguagesFromParentComponentObject(parent);
            }
        }

        public AttributeObject(TabularDimensionObject parent, DwhColumnObject dwhColumn, bool isVisible, CustObjType customizationType)
            : base(customizationType, isVisible)
        {
            if (parent != null)
            {
                Parent = parent;
                InitializeLanguagesFromParentComponentObject(parent);
            }
            DwhColumn = dwhColumn;
            DataColumn.DataType = Utils.ConvertToDataTypeDimColumns(DwhColumn?.ColumnDataType);
            BI4Name = dwhColumn.ColumnName;
        }

        /// <summary>
        /// Wraps an existing DataColumn. Example: a key column with no dwhColumn gets an "int"
        /// warehouse column, and the check below skips because DwhColumn is now set; a non-key
        /// column with no dwhColumn gets "nvarchar(255)"; a supplied dwhColumn is used as is, even
        /// for key columns.
        /// </summary>
        public AttributeObject(TabularDimensionObject parent, Microsoft.AnalysisServices.Tabular.DataColumn dataColumn, DwhColumnObject dwhColumn = null) : base(dataColumn)
        {
            if (parent != null)
            {
                Parent = parent;
                InitializeLanguagesFromParentComponentObject(parent);
            }
            // Key columns are reclassified as key attributes whatever type the base constructor
            // assigned.
            if (dataColumn.IsKey)
            {
                CustomizationType = CustObjType.BI4KeyAttribute;
                if (dwhColumn == null) DwhColumn = new DwhColumnObject(dataColumn.SourceColumn, "int", true, true);
            }
            if (dwhColumn == null) { if (DwhColumn == null) DwhColumn = new DwhColumnObject(dataColumn.SourceColumn, "nvarchar(255)", false, false); }
            else DwhColumn = dwhColumn;
            DataColumn.DataType = Utils.ConvertToDataTypeDimColumns(DwhColumn?.ColumnDataType);
        }

        /// <summary>
        /// The base rebuild runs first, then type and source column are overwritten from DwhColumn,
        /// so warehouse values win over whatever the base restored.
        /// </summary>
        public override void Rebuild()
        {
            base.Rebuild();
            if (DataColumn != null)
            {
                DataColumn.DataType = Utils.ConvertToDataTypeDimColumns(DwhColumn.ColumnDataType);
                DataColumn.SourceColumn = DwhColumn.ColumnName;
            }
        }

        /// <summary>
        /// The dimension-level name check runs only when the base accepts the name and a parent
        /// exists; without a parent the base result alone decides. Success does not reset the state
        /// here; subclasses do that.
        /// </summary>
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                if (Parent != null)
                {
                    string message;
                    if (!TabularValidators.IsAttributeNameValid(Parent, this, out message))
                    {
                        RefreshObjectState(message, CustomizationObjectState.Bad_Invalid);
                        return false;
                    }
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Reads the language through two levels of parents (the dimension and its owner).
        /// </summary>
        public override int GetInstanceDefaultLanguageCode()
        {
            return Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage;
        }

        /// <summary>
        /// Empty hook; CustomAttributeObject supplies a real implementation.
        /// </summary>
        public virtual void SetDefaultDwhColumnName()
        {
        }

        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            base.OnAnalyticalComponentAddedInParentCollection();
        }

        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            base.OnAnalyticalComponentRemovedFromParentCollection();

            // Set through the field, so no PropertyChanged is raised for UseInRelation.
            _useInRelation = false;
        }

        /// <summary>
        /// Attributes not yet in a collection pass regardless of their name state; once added, only
        /// an OK name passes.
        /// </summary>
        internal bool IsDimensionAttributeOkStructured()
        {
            //check if it has been inserted to parent collection
            if (this.IsAddedInParentCollection)
            {
                //check if the Name is good
                if (this.NameState != CustomizationObjectState.OK) return false;
            }
            return true;
        }
    }

    public class BaseAttributeObject : AttributeObject
    {
        [JsonIgnore()]
        public bool IsAddedOnDwh { get; set; }

        /// <summary>
        /// Alias of the stage table the column comes from; null when any link in the chain is
        /// missing.
        /// </summary>
        [JsonIgnore()]
        public string TableName => DwhColumn?.StageColumn?.Parent?.TableAlias;

        [JsonConstructor]
        public BaseAttributeObject() : base() { }

        /// <summary>
        /// The warehouse column name and the attribute name are both generated from the stage
        /// column, and the data type is set here because the base constructor used does not touch
        /// DwhColumn.
        /// </summary>
        public BaseAttributeObject(TabularDimensionObject parent, StageColumnObject stageColumn, bool isVisible = true, bool notNull = false)
            : base(parent, isVisible, CustObjType.BI4BaseAttribute)
        {
            string dimColumnName = Utils.GenerateDimColumnName(stageColumn);
            DwhColumn = new DwhColumnObject(stageColumn, dimColumnName, notNull);
            DataColumn.DataType = Utils.ConvertToDataTypeDimColumns(DwhColumn.ColumnDataType);
            BI4Name = Utils.GenerateDimensionAttributeName(stageColumn);
        }

        public BaseAttributeObject(TabularDimensionObject parent, DwhColumnObject dwhColumn, bool isVisible = true, CustObjType customizationType = CustObjType.BI4BaseAttribute)
            : base(parent, dwhColumn, isVisible, customizationType)
        {
        }

        public BaseAttributeObject(TabularDimensionObject parent, Microsoft.AnalysisServices.Tabular.DataColumn dataColumn, DwhColumnObject dwhColumn = null)
            : base(parent, dataColumn, dwhColumn)
        {
        }

        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();

            //Parche para normalizar el tipo de las columnas descripción cuando se deserializa en una dimensión de tipo múltiples tablas pero el Json se creó de una dimensión basada en una sola tabla.
            if (DwhColumn != null && DwhColumn.StageColumn != null)
            {
                // Only source columns flagged as descriptions are changed for multi-table
                // dimensions; other columns keep their deserialized type, while every other
                // dimension type takes the stage column's type.
                if (Parent.CustomizationType == CustObjType.BI4DimFromMultipleTables)
                {
                    if (DwhColumn.StageColumn.SourceColumn != null && (DwhColumn.StageColumn.SourceColumn as SourceColumn).IsDescription)
                        DwhColumn.ColumnDataType = "nvarchar(255)";
                }
                else DwhColumn.ColumnDataType = DwhColumn.StageColumn.DataType;
            }
        }

        public override void Rebuild()
        {
            base.Rebuild();
        }

        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                // The duplicate check runs only before the attribute joins its parent; once added,
                // only the base chain applies.
                if (!IsAddedInParentCollection && Parent != null)
                {
                    string message;
                    if (!TabularValidators.CanAdd(Parent, this, out message))
                    {
                        RefreshObjectState(message, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }

                    // A name that passes clears any earlier error state.
                    RefreshObjectState("", CustomizationObjectState.OK);
                }
                return true;
            }
            else return false;
        }

        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            base.OnAnalyticalComponentAddedInParentCollection();
        }

        /// <summary>
        /// Base attributes take the stage column's name and key attributes the warehouse column
        /// name; other types keep their current name.
        /// </summary>
        protected internal void GenerateDefaultName()
        {
            if (CustomizationType == CustObjType.BI4BaseAttribute)
            {
                if (DwhColumn != null && DwhColumn.StageColumn != null)
                    BI4Name = DwhColumn.StageColumn.Name;
            }
            else if (CustomizationType == CustObjType.BI4KeyAttribute)
            {
                if (DwhColumn != null)
                    BI4Name = DwhColumn.ColumnName;
            }
        }
    }

    /// <summary>
    /// User-defined attribute whose values come from a SQL expression rather than a stage column.
    /// </summary>
    public class CustomAttributeObject : AttributeObject
    {
        private string _customSqlViewExpression;
        public string CustomSqlViewExpression { get { return _customSqlViewExpression; } set { _customSqlViewExpression = value; OnPropertyChanged("CustomSqlViewExpression"); } }

        private string _customSqlDataType;
        /// <summary>
        /// The value is stored, then pushed into DwhColumn before the change notification, so
        /// listeners see a warehouse column that is already updated.
        /// </summary>
        public string CustomSqlDataType { get { return _customSqlDataType; } set { _customSqlDataType = value; SeDwhDataType(value); OnPropertyChanged("CustomSqlDataType"); } }

        [JsonConstructor]
        public CustomAttributeObject() : base() { }

        /// <summary>
        /// Starts with an unnamed "nvarchar(255)" warehouse column; setting CustomSqlDataType
        /// applies the same type to it again through the setter.
        /// </summary>
        public CustomAttributeObject(TabularDimensionObject parent, bool isVisible = true)
            : base(parent, new DwhColumnObject("", "nvarchar(255)", false, false), isVisible, CustObjType.BI4CustomAttribute)
        {
            CustomSqlDataType = "nvarchar(255)";
            BI4Name = string.Empty;
        }

        public CustomAttributeObject(TabularDimensionObject parent, DwhColumnObject dwhColumn)
            : base(parent, dwhColumn, true, CustObjType.BI4CustomAttribute)
        {
        }

        /// <summary>
        /// Checks run in order: base chain, then required properties (only once added), then
        /// duplicates (only before added). The last two therefore never both apply to the same
        /// call.
        /// </summary>
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                string string_error;
                if (!ValidateProperties(out string_error))
                {
                    RefreshObjectState(string_error, CustomizationObjectState.Bad_Invalid);
                    return false;
                }
                else
                {
                    if (!IsAddedInParentCollection && Parent != null)
                    {
                        if (!TabularValidators.CanAdd(Parent, this, out string_error))
                        {
                            RefreshObjectState(string_error, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }

                        RefreshObjectState("", CustomizationObjectState.OK);
                    }
                    return true;
                }
            }
            else return false;
        }

        /// <summary>
        /// Unadded attributes always pass, so a new attribute can be edited before its SQL fields
        /// are filled. The data type is checked before the expression, so only the first missing
        /// field is reported.
        /// </summary>
        private bool ValidateProperties(out string error)
        {
            if (IsAddedInParentCollection)
            {
                if (string.IsNullOrWhiteSpace(CustomSqlDataType))
                {
                    error = "The 'SQL Data Type' property must be specified.";
                    return false;
                }
                if (string.IsNullOrWhiteSpace(CustomSqlViewExpression))
                {
                    error = "The 'SQL Expression' property must be specified.";
                    return false;
                }
            }
            error = null;
            return true;
        }

        /*
        Con esta sobrecarga del set de la propiedad CustomSqlDataType lo que buscamos es que cuando se establezca el tipo de datos SQL,
        establezcamos también el tipo de datos en el modelo de la instancia ya que esto luego se reconstruye cuando se regenera el esquema
        de la vista SQL 
        */
        private void SeDwhDataType(string dataType)
        {
            if (DwhColumn != null)
                DwhColumn.SetColumnDataType(dataType);
        }

        /// <summary>
        /// Names the warehouse column from the object's generated id; nothing happens when
        /// DwhColumn is null.
        /// </summary>
        public override void SetDefaultDwhColumnName()
        {
            if (DwhColumn != null) DwhColumn.SetColumnName(GenerateNamedObjectId());
        }
    }
}
