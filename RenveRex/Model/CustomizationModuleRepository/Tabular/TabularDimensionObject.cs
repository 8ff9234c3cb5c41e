/*
 * Models one dimension of a tabular analytical model together with its data-warehouse counterpart.
 * It keeps base, custom and calculated attributes and hierarchies in step with two places: the DWH
 * column list of DwhDimensionObject and the columns and hierarchies of the Tabular Table. The
 * constructors pick a single-table or multiple-tables DWH representation from the customization
 * type. They then run a type-specific initialization: rename, create the key attribute, add
 * company and data-source attributes, and build the DWH index. Attribute add and remove paths
 * follow the stage column's Use and UseOnAnalysis flags and handle the DWH part before the
 * analytical part. Rebuild, RebuildPbiXmla and ApplyToModel each finish with RefreshDimensionState
 * and throw when the dimension is not well structured.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    /// <summary>
    /// A TableObject whose inherited Table is the Tabular table that receives attribute columns and
    /// hierarchies. DwhDimensionObject holds the matching warehouse definition.
    /// </summary>
    public class TabularDimensionObject : TableObject, IDimensionObject
    {
        /// <summary>
        /// Assigned by the parameterized constructors and by ChangeDimensionType. Several methods
        /// cast it with "as" to DwhDimensionSingleTable or DwhDimensionMultipleTables and use the
        /// result directly, so its concrete type must match the customization-type path that calls
        /// them.
        /// </summary>
        public DwhDimensionObjectBase DwhDimensionObject { get; set; }

        /// <summary>
        /// Being in this list does not mean the attribute is in the DWH or the Table. IsAddedOnDwh
        /// and IsAddedInParentCollection track those two parts separately, and validation only
        /// counts attributes that are in the parent collection.
        /// </summary>
        public List<BaseAttributeObject> BaseAttributes { get; set; }
        /// <summary>
        /// Entries are kept unique by BI4Name when added through AddCustomDimensionAttributeObject.
        /// </summary>
        public List<CustomAttributeObject> CustomAttributes { get; set; }
        /// <summary>
        /// Initialized inline, so this list exists even after the parameterless JSON constructor.
        /// The other three lists are created only by the parameterized constructors, which is why
        /// many methods check them for null.
        /// </summary>
        public List<CalculatedAttributeObject> CalculatedAttributes { get; set; } = new List<CalculatedAttributeObject>();
        public List<HierarchyObject> Hierarchies { get; set; }


        /// <summary>
        /// Not serialized, so Parent is null after deserialization until it is assigned.
        /// OnBI4NameChanged skips the duplicate check when it is null.
        /// GetInstanceDefaultLanguageCode and GetDecimalPrecisionFromInstance dereference it, and
        /// so do the language methods once the object is in its parent collection.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public CustomizationTabularDatabase Parent { get; set; }

        //json .net requires a default constructor for serialization, even if private
        [Newtonsoft.Json.JsonConstructor]
        public TabularDimensionObject()
        {
        }

        /// <summary>
        /// Creates the base, custom and hierarchy lists but leaves Parent and DwhDimensionObject
        /// unset. The overloads below chain through here and then fill those in.
        /// </summary>
        public TabularDimensionObject(CustObjType customizationType, List<int> availableLanguages) : base(customizationType, availableLanguages)
        {            
            BaseAttributes = new List<BaseAttributeObject>();
            CustomAttributes = new List<CustomAttributeObject>();
            Hierarchies = new List<HierarchyObject>();
        }

        /// <summary>
        /// Only BI4DimFromMultipleTables gets the multiple-tables DWH representation; every other
        /// type gets a single table. With setEmptyName true, BI4Name is overwritten with an empty
        /// string after the base constructor has run.
        /// </summary>
        public TabularDimensionObject(CustomizationTabularDatabase parent, CustObjType customizationType, List<int> availableLanguages, bool setEmptyName = false) : this(customizationType, availableLanguages)
        {
            Parent = parent;

            if (customizationType == CustObjType.BI4DimFromMultipleTables)
                DwhDimensionObject = new DwhDimensionMultipleTables(this);
            else
                DwhDimensionObject = new DwhDimensionSingleTable(this);

            if (setEmptyName)
                BI4Name = string.Empty;
        }

        /// <summary>
        /// Chains to the parent overload first, so DwhDimensionObject already exists when the
        /// switch runs. Each handled case renames the dimension and then initializes it from the
        /// stage column. Other types, such as BI4DimFromTable, get only the base setup, and
        /// stageColumn is not used.
        /// </summary>
        public TabularDimensionObject(CustomizationTabularDatabase parent, CustObjType customizationType, List<int> availableLanguages, StageColumnObject stageColumn) : this(parent, customizationType, availableLanguages, false)
        {
            switch (customizationType)
            {
                case CustObjType.BI4DimFromField:
                    {
                        // The name comes from a generator in Utils. ChangeDimensionName also
                        // derives the DWH table name from it.
                        ChangeDimensionName(Utils.GenerateIDForDimensionsFromField(stageColumn));
                        InitializeDimensionFromField(stageColumn);
                    }
                    break;
                case CustObjType.BI4DimFromOtherColumn:
                    {
                        // InitDimFromOtherColumn later sets BI4Name to stageColumn.Name. The DWH
                        // table name therefore keeps the generated name, while the visible name
                        // comes from the stage column.
                        ChangeDimensionName(Utils.GenerateNameForCubeDimensionFromOtherColumn(stageColumn));
                        InitDimFromOtherColumn(stageColumn);
                    }
                    break;
                case CustObjType.BI4DimFromOptionField:
                    {
                        // Option-field dimensions are named after their source column. The
                        // initializer then builds a value attribute and a "Desc" attribute.
                        ChangeDimensionName(stageColumn.SourceColumn.Name);
                        InitializeDimensionFromOptionField(stageColumn);
                    }
                    break;
                case CustObjType.BI4DimFromMultipleTables:
                    {
                        // The chained constructor already made DwhDimensionObject a
                        // DwhDimensionMultipleTables for this type, which
                        // InitializeDimensionFromTablesUnion relies on.
                        ChangeDimensionName(stageColumn.SourceColumn.Name);
                        InitializeDimensionFromTablesUnion(stageColumn);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the object from an existing Tabular table and always uses a single-table DWH
        /// representation. An empty dwhTableName makes InitializeDimensionFromAnalyticalTable
        /// derive the DWH name from GenerateNamedObjectId.
        /// </summary>
        public TabularDimensionObject(CustomizationTabularDatabase parent, Table table, string dwhTableName = "") : base(table)
        {
            BaseAttributes = new List<BaseAttributeObject>();
            CustomAttributes = new List<CustomAttributeObject>();
            Hierarchies = new List<HierarchyObject>();

            Parent = parent;
            DwhDimensionObject = new DwhDimensionSingleTable(this, dwhTableName);

            InitializeDimensionFromAnalyticalTable(table, dwhTableName);
        }

        #region Common

        /// <summary>
        /// Only dimensions built from a table can be managed. Every other customization type
        /// returns false.
        /// </summary>
        public bool CanManageDimension()
        {
            return CustomizationType == CustObjType.BI4DimFromTable;
        }
        #endregion

        #region Naming, Validation

        /// <summary>
        /// The added flag is cleared before RefreshBI4Name, so the refresh runs with the object
        /// already treated as outside its parent's collection.
        /// </summary>
        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            _isAddedInParentCollection = false;
            RefreshBI4Name();
        }

        /// <summary>
        /// Returns false whenever the base rejects the name. For an object that is not yet in the
        /// collection and has a Parent, TabularValidators.CanAdd decides: on failure the state
        /// becomes Bad_Duplicated with the validator's message and the method returns false; on
        /// success the state is reset to OK. Objects already added, or without a Parent, skip the
        /// check and return true.
        /// </summary>
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged() == true)
            {
                if (!IsAddedInParentCollection)
                {
                    if (Parent != null)
                    {
                        string msg;
                        if (!TabularValidators.CanAdd(Parent, this, out msg))
                        {
                            RefreshObjectState(msg, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }
                        else
                            RefreshObjectState(string.Empty, CustomizationObjectState.OK);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. Only the missing-key and multiple-key
        /// cases write a message into the object state; the other failures just return false and
        /// leave the state as it was. BI4DimFromOtherColumn dimensions hold only a calculated
        /// attribute and are always reported as valid.
        /// </summary>
        public bool RefreshDimensionState()//public for Testing purpose
        {
            if (CustomizationType == CustObjType.BI4DimFromOtherColumn)
            {
                return true;
            }

            // An invalid name fails the dimension before any attribute is looked at.
            RefreshBI4Name();

            if (NameState != CustomizationObjectState.OK)
            {
                return false;
            }

            // Only base and custom attributes are checked here. Calculated attributes take no part
            // in the structure check.
            List<AttributeObject> attributes = new List<AttributeObject>();

            if (BaseAttributes != null)
                attributes.AddRange(BaseAttributes);
            if (CustomAttributes != null)
                attributes.AddRange(CustomAttributes);

            // A dimension with no base or custom attributes fails without a state message.
            if (attributes.Count == 0)
            {
                return false;
            }
            // Keys are counted by CustomizationType, and only among attributes in the parent
            // collection. For example, two added BI4KeyAttribute attributes give a count of 2, and
            // the dimension becomes Bad_Invalid.
            IEnumerable<AttributeObject> keyAttributes = attributes.Where(x => x.IsAddedInParentCollection && x.CustomizationType == CustObjType.BI4KeyAttribute);

            if (keyAttributes == null || keyAttributes.Count() == 0)
            {
                var msg = string.Format("Key attribute is not specified on dimension {0}.", BI4Name);
                RefreshObjectState(msg, CustomizationObjectState.Bad_Invalid);
                return false;
            }

            if (keyAttributes != null && keyAttributes.Count() > 1)
            {
                var msg = string.Format("To many key attributes specified on dimension {0}. Only one is allowed.", BI4Name);
                RefreshObjectState(msg, CustomizationObjectState.Bad_Invalid);
                return false;
            }

            // Every base and custom attribute must be well structured, including those not
            // currently in the parent collection.
            foreach (var att in attributes)
            {
                if (!att.IsDimensionAttributeOkStructured())
                    return false;
            }

            if (Hierarchies != null)
            {
                foreach (var h in Hierarchies)
                {
                    // A hierarchy with no levels is enough to fail the whole dimension.
                    if (h.HierarchyLevels.Count == 0)
                        return false;

                    if (!h.IsHierarchyOkStructured())
                        return false;
                }
            }

            // The state is reset to OK only when every check above has passed.
            RefreshObjectState(string.Empty, CustomizationObjectState.OK);
            return true;
        }

        /// <summary>
        /// The DWH table name gets the LettersOnly form, and the primary key is renamed to follow
        /// it. The key attribute then regenerates its default name, and BI4Name is assigned last.
        /// BaseAttributes must already exist, because it is searched without a null check.
        /// </summary>
        public void ChangeDimensionName(string newDimName)
        {
            DwhDimensionObject.SetDwhTableName(newDimName.LettersOnly());
            DwhDimensionObject.RenamePrimaryKey();
            // base attribute - primary key?
            BaseAttributeObject keyDimAttObject = BaseAttributes.FirstOrDefault(x => x.CustomizationType == CustObjType.BI4KeyAttribute);
            if (keyDimAttObject != null)
                keyDimAttObject.GenerateDefaultName();

            BI4Name = newDimName;
        }

        #endregion


        #region Rebuilding
        /// <summary>
        /// Order matters: the DWH dimension is rebuilt first, then each child, then the base table,
        /// and validation comes last. An invalid result throws WizardException ERROR_W32. The child
        /// loops have no null checks, so all four lists must exist.
        /// </summary>
        public override void Rebuild()
        {
            DwhDimensionObject.RebuildDwhDimension();

            foreach (BaseAttributeObject baseAttrObj in BaseAttributes)
                baseAttrObj.Rebuild();

            foreach (CustomAttributeObject customAttrObj in CustomAttributes)
                customAttrObj.Rebuild();

            foreach (var calcObj in CalculatedAttributes)
                calcObj.Rebuild();

            foreach (HierarchyObject hierObj in Hierarchies)
                hierObj.Rebuild();

            base.Rebuild();

            if (!RefreshDimensionState())
            {
                var msg = string.Format("Dimension {0} is not structured ok. Please check attributes and hierarchies configuration.", BI4Name);
                throw new WizardException("ERROR_W32", msg, null, "TabularDimensionObject.Rebuild");
            }
        }

        /// <summary>
        /// Same sequence as Rebuild, except the base step is RebuildPbiXmla. The children still use
        /// their plain Rebuild.
        /// </summary>
        public override void RebuildPbiXmla()
        {
            DwhDimensionObject.RebuildDwhDimension();

            foreach (BaseAttributeObject baseAttrObj in BaseAttributes)
                baseAttrObj.Rebuild();

            foreach (CustomAttributeObject customAttrObj in CustomAttributes)
                customAttrObj.Rebuild();

            foreach (var calcObj in CalculatedAttributes)
                calcObj.Rebuild();

            foreach (HierarchyObject hierObj in Hierarchies)
                hierObj.Rebuild();

            base.RebuildPbiXmla();

            if (!RefreshDimensionState())
            {
                var msg = string.Format("Dimension {0} is not structured ok. Please check attributes and hierarchies configuration.", BI4Name);
                throw new WizardException("ERROR_W32", msg, null, "TabularDimensionObject.RebuildPbiXmla");
            }
        }

        /// <summary>
        /// The rebuild is optional, but validation always runs. With rebuildDim false, a badly
        /// structured dimension still throws, here as a plain Exception. A dimension with related
        /// model tables is copied into each of them. Without related tables, only table-based and
        /// framework company or instance dimensions get a standalone table; any other dimension is
        /// left out of the model.
        /// </summary>
        public void ApplyToModel(Microsoft.AnalysisServices.Tabular.Model model, bool rebuildDim, bool isPbiXmla)
        {
            if (rebuildDim)
            {
                if (isPbiXmla)
                    RebuildPbiXmla();
                else
                    Rebuild();
            }

            if (!RefreshDimensionState())
            {
                throw new System.Exception($"Dimension object '{BI4Name}' is not structured well. Please check its configuration.");
            }

            // Related tables are found by TabularUtils from the model and this dimension. Null and
            // empty results are handled the same way.
            var relatedTables = TabularUtils.GetAllRelatedModelTables(model, this);
            if (relatedTables != null && relatedTables.Any())
            {
                ApplyToRelatedTablesOnModel(model, relatedTables, isPbiXmla);
            }
            else
            {
                //DimFromTable dimenzije mora da se kreiraju cak i ako nisu nigde koriscene u tabelama cinjenica.
                //Isto vazi i za Framework BI4Company.
                //Dakle, za dimenzije mora da se kreira tabela,
                //dok za hijerarhije na toj dimenziji to NE mora (videti gornji deo metode u slucaju postojanja.)
                if (Table.Description == Enums.Enums.EnumDesc(CustObjType.BI4DimFromTable) || Table.Description == Enums.Enums.EnumDesc(CustObjType.FrameworkDimCompany)
                    || Table.Description == Enums.Enums.EnumDesc(CustObjType.FrameworkDimInstance))
                {
                    ApplyUnrelatedDimFromTableToModel(model, isPbiXmla);
                }
            }
        }

        /// <summary>
        /// For every related table: copy this dimension's Table into it, rebuild its partitions for
        /// the chosen target, then copy this object's translations onto it.
        /// </summary>
        private void ApplyToRelatedTablesOnModel(Microsoft.AnalysisServices.Tabular.Model model, IEnumerable<Table> relatedTables, bool isPbiXmla)
        {
            foreach (Table relatedTable in relatedTables)
            {
                TabularUtils.CopyToTableDim(Table, relatedTable, model);
                TabularUtils.RebuildPartitions(relatedTable, model, isPbiXmla);
                TabularUtils.CopyTranslationsCultureObjectTranslations(this, relatedTable);
            }
        }

        /// <summary>
        /// Looks for an existing model table named Table.Name that carries the unused-on-facts
        /// CustType annotation. If none is found, a clone of Table named BI4Name is added. The
        /// copy, description, annotations and partitions are then written every time, so a found
        /// table is updated in place rather than duplicated.
        /// </summary>
        private void ApplyUnrelatedDimFromTableToModel(Microsoft.AnalysisServices.Tabular.Model model, bool isPbiXmla)
        {
            var customizedObject = model.Tables.FirstOrDefault(x => x.Name == Table.Name &&
                                                                    TabularUtils.HasAnnotationWithValue(x.Annotations, BI4AnnotationType.CustType,
                                                                                                        Enums.Enums.EnumDesc(CustObjType.BI4CubeDimFromTableUnusedOnFacts)));
            if (customizedObject == null)
            {
                customizedObject = Table.Clone();
                customizedObject.Name = BI4Name;
                TabularUtils.AddTable(model, customizedObject);
            }

            //prekopiraj i postojecu
            TabularUtils.CopyToTableDim(Table, customizedObject, model);
            // The description holds the unused-on-facts type description and the named object id,
            // separated by "|". The DimensionName annotation stores the same id.
            customizedObject.Description = $"{Enums.Enums.EnumDesc(CustObjType.BI4CubeDimFromTableUnusedOnFacts)}|{GenerateNamedObjectId()}";
            TabularUtils.SetAnnotation(customizedObject.Annotations, BI4AnnotationType.CustType, Enums.Enums.EnumDesc(CustObjType.BI4CubeDimFromTableUnusedOnFacts));
            TabularUtils.SetAnnotation(customizedObject.Annotations, BI4AnnotationType.DimensionName, GenerateNamedObjectId());
            TabularUtils.RebuildPartitions(customizedObject, model, isPbiXmla);
        }

        #endregion

        #region Generating, Changing attributes

        /// <summary>
        /// Only BI4DimFromTable generates attributes here. The other listed types, and any unlisted
        /// type, do nothing.
        /// </summary>
        public void GenerateBaseDimensionAttributes()
        {
            switch (CustomizationType)
            {
                case CustObjType.BI4DimFromField:
                    break;
                case CustObjType.BI4DimFromOtherColumn:
                    break;
                case CustObjType.BI4DimFromOptionField:
                    //(data je u atributima. ne treba posebno ovde)
                    break;
                case CustObjType.BI4DimFromTable:
                    GenerateBaseAttributesFromTable();
                    break;
            }
        }

        /// <summary>
        /// Requires Parent and its data source to be set.
        /// </summary>
        public override int GetInstanceDefaultLanguageCode()
        {
            return Parent.CustomizationDataSource.InstanceDefaultLanguage;
        }
        /// <summary>
        /// Propagates the new language to base attributes, custom attributes and hierarchies. When
        /// the object is in its parent collection, it also reaches the related cube dimensions in
        /// every cube, matched by BI4Name.
        /// </summary>
        public override void AddNewLanguage(int code)
        {
            base.AddNewLanguage(code);
            base.AddNewLanguage(code);

            if (BaseAttributes != null)
            {
                foreach (var baseAttObj in BaseAttributes)
                    baseAttObj.AddNewLanguage(code);
            }

            if (CustomAttributes != null)
            {
                foreach (var custAttObj in CustomAttributes)
                    custAttObj.AddNewLanguage(code);
            }

            if (Hierarchies != null)
            {
                foreach (var hierObj in Hierarchies)
                    hierObj.AddNewLanguage(code);
            }

            if (IsAddedInParentCollection)
                Parent.ModelObject.AddNewLanguageOnAllRelatedCubeDimensionsAcrossCubes(BI4Name, code);
        }

        /// <summary>
        /// Mirror of AddNewLanguage, removing the language code from the same children and the
        /// related cube dimensions.
        /// </summary>
        public override void DeleteLanguage(int code)
        {
            base.DeleteLanguage(code);

            if (BaseAttributes != null)
            {
                foreach (var baseAttObj in BaseAttributes)
                    baseAttObj.DeleteLanguage(code);
            }

            if (CustomAttributes != null)
            {
                foreach (var custAttObj in CustomAttributes)
                    custAttObj.DeleteLanguage(code);
            }

            if (Hierarchies != null)
            {
                foreach (var hierObj in Hierarchies)
                    hierObj.DeleteLanguage(code);
            }

            if (IsAddedInParentCollection)
                Parent.ModelObject.DeleteLanguageOnAllRelatedCubeDimensionsAcrossCubes(BI4Name, code);
        }

        #region Dimension Tables
        /// <summary>
        /// Valid only for single-table DWH dimensions, because the cast result is used without a
        /// check.
        /// </summary>
        public void AddDimensionTable(SourceObjectBase sourceTable, StageTableObject selectedStageTable)
        {
            var dwhDimTable = (DwhDimensionObject as DwhDimensionSingleTable);
            dwhDimTable.AddDwhDimTable(sourceTable, selectedStageTable);
        }
        /// <summary>
        /// After the DWH table is removed, base attributes whose stage columns are no longer used
        /// are purged or taken off the Tabular table.
        /// </summary>
        public void RemoveDimensionTable(StageTableObject stageTable)
        {
            var dwhDimTable = (DwhDimensionObject as DwhDimensionSingleTable);
            dwhDimTable.RemoveDwhDimTable(stageTable);

            RemoveUnusuedBaseDimensionAttributeObjects();
        }
        #endregion



        #region Attributes

        #region Key Attribute

        /// <summary>
        /// Creates a key attribute only when the DWH dimension already has a primary key column,
        /// and adds it to both the DWH and the Tabular table. Otherwise it returns null. The
        /// initializers in this class ignore the returned value.
        /// </summary>
        protected virtual AttributeObject InitKeyAttribute()
        {
            BaseAttributeObject dimAttObject = null;
            if (DwhDimensionObject != null && DwhDimensionObject.TablePrimaryKey != null)
            {
                dimAttObject = new BaseAttributeObject(this, DwhDimensionObject.TablePrimaryKey, false, CustObjType.BI4KeyAttribute);

                AddBaseAttributeOnDwhAndTabular(dimAttObject);
            }
            return dimAttObject;
        }

        /// <summary>
        /// Used when building from an analytical table. It looks up the DWH column whose name
        /// equals the data column's SourceColumn and makes it the primary key; no match leaves the
        /// key null. The attribute wraps the existing data column and is then explicitly marked as
        /// added to its parent collection.
        /// </summary>
        private void InitKeyAttribute(DataColumn dataColumn)
        {
            var dwhKeyColumnObject = DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName == dataColumn.SourceColumn);
            DwhDimensionObject.TablePrimaryKey = dwhKeyColumnObject;

            BaseAttributeObject tableDimPrimaryKeyObject = new BaseAttributeObject(this, dataColumn, dwhKeyColumnObject);
            AddBaseAttributeOnDwhAndTabular(tableDimPrimaryKeyObject);
            tableDimPrimaryKeyObject.OnAnalyticalComponentAddedInParentCollection();
        }

        /// <summary>
        /// GetKeyAtt returns null instead of throwing, so a missing key is checked here and
        /// gives an empty string, like the WizardException catch.
        /// </summary>
        internal string GetKeyAttDwhName()
        {
            try
            {
                var keyAttObj = GetKeyAtt();
                if (keyAttObj == null)
                    return string.Empty;
                // Only WizardException is turned into an empty string; any other exception
                // propagates to the caller.
                return keyAttObj.DwhColumn.ColumnName;
            }
            catch (WizardException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the DWH column name of the first added attribute called attName, with base
        /// attributes taking precedence over custom ones. A WizardException gives an empty string.
        /// </summary>
        internal string GetAttDwhName(string attName)
        {
            try
            {
                var attObj = GetAtt(attName);
                return attObj.DwhColumn.ColumnName;
            }
            catch (WizardException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup as GetKeyAttDwhName, but returns the DWH column's data type.
        /// </summary>
        internal string GetKeyAttDwhColType()
        {
            try
            {
                var keyAttObj = GetKeyAtt();
                if (keyAttObj == null)
                    return string.Empty;
                return keyAttObj.DwhColumn.ColumnDataType;
            }
            catch (WizardException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Here the key is found through DataColumn.IsKey, not through the customization type used
        /// in RefreshDimensionState. The result is null when no key or more than one key exists:
        /// one added base key plus one added custom key gives a count of 2 and returns null.
        /// </summary>
        public AttributeObject GetKeyAtt()
        {
            List<AttributeObject> attObj = new List<AttributeObject>();
            if (BaseAttributes != null)
                attObj.AddRange(BaseAttributes.Where(x => x.IsAddedInParentCollection && x.DataColumn.IsKey));

            if (CustomAttributes != null)
                attObj.AddRange(CustomAttributes.Where(x => x.IsAddedInParentCollection && x.DataColumn.IsKey));

            if (attObj.Count == 0 || attObj.Count > 1)
            {
                return null;
            }
            return attObj.FirstOrDefault();
        }

        /// <summary>
        /// Precedence: the first added base attribute marked UseInRelation, then the first such
        /// custom attribute, and finally the single key attribute from GetKeyAtt.
        /// </summary>
        public AttributeObject GetUseInRelationAtt()
        {
            AttributeObject attObj = null;
            if (BaseAttributes != null)
            {
                attObj = BaseAttributes.FirstOrDefault(x => x.IsAddedInParentCollection && x.UseInRelation);
                if (attObj != null)
                    return attObj;
            }

            if (CustomAttributes != null)
            {
                attObj = CustomAttributes.FirstOrDefault(x => x.IsAddedInParentCollection && x.UseInRelation);
                if (attObj != null)
                    return attObj;
            }

            return GetKeyAtt();
        }
        #endregion

        /// <summary>
        /// Drops the attribute's DWH column and marks its stage column unused, clearing its custom
        /// SQL expression. IsAddedOnDwh is reset only when the runtime type is exactly
        /// BaseAttributeObject, because the type test is an equality check rather than "is".
        /// </summary>
        private void RemoveAttributeDwhPart(AttributeObject dimAttObject)
        {
            if (dimAttObject.DwhColumn != null)
            {
                if (DwhDimensionObject.DwhColumns.Contains(dimAttObject.DwhColumn))
                    DwhDimensionObject.DwhColumns.Remove(dimAttObject.DwhColumn);

                if (dimAttObject.DwhColumn.StageColumn != null)
                {
                    dimAttObject.DwhColumn.StageColumn.Use = false;
                    dimAttObject.DwhColumn.StageColumn.CustomSqlViewExpression = null;
                }
            }
            if (dimAttObject.GetType() == typeof(BaseAttributeObject))
                ((BaseAttributeObject)dimAttObject).IsAddedOnDwh = false;
        }

        /// <summary>
        /// Sort-by references to the attribute are cleared first, so no remaining attribute points
        /// at a removed column. The column is removed from Table only when a column with the
        /// attribute's BI4Name exists. Hierarchy levels that reference the attribute are removed
        /// even when Table is null.
        /// </summary>
        private void RemoveAttributeAnalyticalPart(AttributeObject dimAttObject)
        {
            //sortiranje - ciscenje reference na sort by
            var baseAttObjSortBy = BaseAttributes.Where(x => x.SortByColumn == dimAttObject).ToList();
            foreach (var item in baseAttObjSortBy)
                item.SortByColumn = null;

            var custAttObjSortBy = CustomAttributes.Where(x => x.SortByColumn == dimAttObject).ToList();
            foreach (var item in custAttObjSortBy)
                item.SortByColumn = null;

            //analytical object
            if (Table != null)
            {
                if (dimAttObject.DataColumn != null)
                {
                    if (Table.Columns.Contains(dimAttObject.BI4Name))
                        Table.Columns.Remove(dimAttObject.DataColumn);
                }
                dimAttObject.OnAnalyticalComponentRemovedFromParentCollection();
            }

            //remove hierarchy levels with referenced attribute
            RemoveHierarchyLevelsWithReferencedAttribute(dimAttObject);
        }

        /// <summary>
        /// The DWH part goes first, then the analytical part, which also cleans up sort-by links
        /// and hierarchy levels.
        /// </summary>
        internal void RemoveAttributeDwhAndAnalyticalPart(AttributeObject dimAttObject)
        {
            RemoveAttributeDwhPart(dimAttObject);
            RemoveAttributeAnalyticalPart(dimAttObject);
        }

        /// <summary>
        /// Returns null when no added attribute has that name. A base attribute wins over a custom
        /// one with the same name.
        /// </summary>
        internal AttributeObject GetAtt(string attName)
        {
            List<AttributeObject> allAtt = new List<AttributeObject>();
            if (BaseAttributes != null)
                allAtt.AddRange(BaseAttributes.Where(x => x.IsAddedInParentCollection && x.BI4Name == attName));
            if (CustomAttributes != null)
                allAtt.AddRange(CustomAttributes.Where(x => x.IsAddedInParentCollection && x.BI4Name == attName));
            return allAtt.FirstOrDefault();
        }

        #region Base Attributes

        /// <summary>
        /// Decision by the stage column's flags. Use false adds nothing; Use true with
        /// UseOnAnalysis false adds the DWH part only; both true add the Tabular part, plus the DWH
        /// part if the attribute is not already on the DWH. Attributes without a DWH column or
        /// stage column are ignored entirely.
        /// </summary>
        public void AddBaseAttribute(BaseAttributeObject dimAttObject, bool isReloadingJson = false)
        {
            if (dimAttObject.DwhColumn != null && dimAttObject.DwhColumn.StageColumn != null)
            {
                if (dimAttObject.DwhColumn.StageColumn.Use)
                {
                    if (dimAttObject.DwhColumn.StageColumn.UseOnAnalysis)
                    {
                        if (dimAttObject.IsAddedOnDwh)
                            AddBaseAttributeOnTabular(dimAttObject, isReloadingJson);
                        else
                            AddBaseAttributeOnDwhAndTabular(dimAttObject, isReloadingJson);
                    }
                    else
                        AddBaseAttributeOnDwh(dimAttObject);
                }
            }
        }

        /// <summary>
        /// Idempotent: neither the DWH column nor the attribute is added twice, and the attribute
        /// is then flagged as present on the DWH.
        /// </summary>
        private void AddBaseAttributeOnDwh(BaseAttributeObject dimAttObject)
        {
            if (dimAttObject.DwhColumn != null)
                if (!DwhDimensionObject.DwhColumns.Contains(dimAttObject.DwhColumn))
                    DwhDimensionObject.DwhColumns.Add(dimAttObject.DwhColumn);

            if (!BaseAttributes.Contains(dimAttObject))
                BaseAttributes.Add(dimAttObject);

            dimAttObject.IsAddedOnDwh = true;
        }

        /// <summary>
        /// If Table already has a column with this BI4Name, nothing happens and no error is raised.
        /// Exceptions from the Tabular add mark the attribute Bad_Duplicated. The default name is
        /// generated after adding, except when reloading from JSON, so stored names are kept. A
        /// missing Table marks the whole dimension Bad_MissingAnalysisObject.
        /// </summary>
        private void AddBaseAttributeOnTabular(BaseAttributeObject dimAttObject, bool isReloadingJson = false)
        {
            if (Table != null)
            {
                if (dimAttObject.DataColumn != null)
                {
                    try
                    {
                        if (!Table.Columns.Contains(dimAttObject.BI4Name))
                        {
                            Table.Columns.Add(dimAttObject.DataColumn);
                            dimAttObject.OnAnalyticalComponentAddedInParentCollection();
                            if (!isReloadingJson)
                                dimAttObject.GenerateDefaultName();
                        }
                    }
                    catch (Exception ex)
                    {
                        dimAttObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
            else
            {
                RefreshObjectState(@"Analytical object for Dimension table is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }
        }

        /// <summary>
        /// The DWH part goes first, so IsAddedOnDwh is already set when the Tabular column is
        /// added.
        /// </summary>
        internal void AddBaseAttributeOnDwhAndTabular(BaseAttributeObject dimAttObject, bool isReloadingJson = false)
        {
            AddBaseAttributeOnDwh(dimAttObject);
            AddBaseAttributeOnTabular(dimAttObject, isReloadingJson);
        }

        /// <summary>
        /// Acts only when UseOnAnalysis is already false, so callers clear the flags before
        /// calling. If Use is also false the attribute is deleted completely; otherwise only its
        /// Tabular column goes. While UseOnAnalysis is still true, the call does nothing.
        /// </summary>
        public void RemoveBaseAttributeObject(BaseAttributeObject dimAttObject)
        {
            if (dimAttObject.DwhColumn != null && dimAttObject.DwhColumn.StageColumn != null)
            {
                if (!dimAttObject.DwhColumn.StageColumn.UseOnAnalysis)
                {
                    if (!dimAttObject.DwhColumn.StageColumn.Use)
                    {
                        DeleteBaseAttribute(dimAttObject);
                    }
                    else
                        RemoveAttributeAnalyticalPart(dimAttObject);
                }
            }
        }

        /// <summary>
        /// Iterates backwards because DeleteBaseAttribute removes entries from BaseAttributes
        /// during the loop. An unused stage column means full deletion; a column used only on the
        /// DWH loses its Tabular part if it is currently added.
        /// </summary>
        private void RemoveUnusuedBaseDimensionAttributeObjects()
        {
            for (int i = BaseAttributes.Count - 1; i >= 0; i--)
            {
                BaseAttributeObject dimAttObject = BaseAttributes[i];
                if (dimAttObject.DwhColumn != null && dimAttObject.DwhColumn.StageColumn != null)
                {
                    if (!dimAttObject.DwhColumn.StageColumn.Use)
                    {
                        DeleteBaseAttribute(dimAttObject);
                    }
                    else if (dimAttObject.DwhColumn.StageColumn.Use && !dimAttObject.DwhColumn.StageColumn.UseOnAnalysis && dimAttObject.IsAddedInParentCollection)
                        RemoveAttributeAnalyticalPart(dimAttObject);
                }
            }
        }

        /// <summary>
        /// Removes the attribute from the DWH and analytical parts, from the DWH index key columns,
        /// and, for single-table-core dimensions, from the stage. The attribute leaves
        /// BaseAttributes last.
        /// </summary>
        internal void DeleteBaseAttribute(BaseAttributeObject dimAttObject)
        {
            RemoveAttributeDwhAndAnalyticalPart(dimAttObject);
            if (DwhDimensionObject.DimensionIndex != null && DwhDimensionObject.DimensionIndex.KeyColumns != null &&
                DwhDimensionObject.DimensionIndex.KeyColumns.Contains(dimAttObject.DwhColumn))
                DwhDimensionObject.DimensionIndex.KeyColumns.Remove(dimAttObject.DwhColumn);
            if (DwhDimensionObject is DwhDimensionSingleTableCore && dimAttObject.DwhColumn != null && dimAttObject.DwhColumn.StageColumn != null)
            {
                ((DwhDimensionSingleTableCore)DwhDimensionObject).Stage.RemoveStageColumn(dimAttObject.DwhColumn.StageColumn);
            }

            if (BaseAttributes.Contains(dimAttObject))
                BaseAttributes.Remove(dimAttObject);
        }

        /// <summary>
        /// First purges attributes whose stage columns are unused, then walks the stage tables of
        /// the single-table DWH dimension. Each used stage column that has a source column reuses
        /// the attribute already bound to it, or gets a new one. Every attribute goes through
        /// AddBaseAttribute, so its flags decide where it lands.
        /// </summary>
        private void GenerateBaseAttributesFromTable()
        {
            //Delete Unused First
            RemoveUnusuedBaseDimensionAttributeObjects();

            var dwhDimSingleTableObj = (DwhDimensionObject as DwhDimensionSingleTable);
            var stage = dwhDimSingleTableObj.Stage;
            var stageMainTables = stage.Tables;

            //then Add
            foreach (var stageTableObject in stageMainTables)
            {
                if (stageTableObject.IsMainTable)
                {
                    // The CompanyID attribute of a main table is only re-added when one already
                    // exists; it is not created here.
                    var stageCompanyIdColumnObject = stageTableObject.Columns.FirstOrDefault(x => x.Name == "CompanyID");
                    if (stageCompanyIdColumnObject != null)
                    {
                        var baseDimAttObject = BaseAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.Equals(stageCompanyIdColumnObject));
                        if (baseDimAttObject != null)
                            AddBaseAttribute(baseDimAttObject);
                    }
                }
                foreach (var stageColumnObject in stageTableObject.Columns.Where(x => x.SourceColumn != null && x.Use))
                {
                    var baseDimAttObject = BaseAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.Equals(stageColumnObject));
                    if (baseDimAttObject == null)
                        baseDimAttObject = new BaseAttributeObject(this, stageColumnObject);

                    AddBaseAttribute(baseDimAttObject);
                }
            }
        }

        #endregion

        #region Custom Attributes

        /// <summary>
        /// Adds the DWH column, the Tabular column and the list entry, each skipped if already
        /// present, and then marks the attribute added. Unlike base attributes, no stage Use flags
        /// are consulted. A Tabular exception marks the attribute Bad_Duplicated.
        /// </summary>
        public void AddCustomDimensionAttributeObject(IDimAtt dimAtt)
        {
            var dimAttObject = dimAtt as CustomAttributeObject;
            if (Table != null)
            {
                if (dimAttObject.DataColumn != null)
                {
                    try
                    {
                        if (dimAttObject.DwhColumn != null)
                            if (!DwhDimensionObject.DwhColumns.Contains(dimAttObject.DwhColumn))
                                DwhDimensionObject.DwhColumns.Add(dimAttObject.DwhColumn);

                        if (!Table.Columns.Contains(dimAttObject.BI4Name))
                            Table.Columns.Add(dimAttObject.DataColumn);

                        if (!CustomAttributes.Any(x => x.BI4Name == dimAttObject.BI4Name))
                            CustomAttributes.Add(dimAttObject);

                        dimAttObject.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex)
                    {
                        dimAttObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
            else
            {
                RefreshObjectState(@"Analytical object for Dimension table is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }
        }

        /// <summary>
        /// Clears sort-by links to the attribute and removes its DWH and analytical parts before
        /// dropping it from CustomAttributes.
        /// </summary>
        public void RemoveCustomDimensionAttributeObject(IDimAtt dimAtt)
        {
            var dimAttObject = dimAtt as CustomAttributeObject;

            //sortiranje - ciscenje reference na sort by
            var baseAttObjSortBy = BaseAttributes.Where(x => x.SortByColumn == dimAttObject).ToList();
            foreach (var item in baseAttObjSortBy)
                item.SortByColumn = null;

            var custAttObjSortBy = CustomAttributes.Where(x => x.SortByColumn == dimAttObject).ToList();
            foreach (var item in custAttObjSortBy)
                item.SortByColumn = null;

            RemoveAttributeDwhAndAnalyticalPart(dimAttObject);

            if (CustomAttributes.Contains(dimAttObject))
                CustomAttributes.Remove(dimAttObject);
        }
        #endregion

        #region Calculated Attributes

        /// <summary>
        /// Calculated attributes have no DWH part. The list entry is added only together with a new
        /// Tabular column, so a name that already exists in Table means the attribute is neither
        /// added nor flagged.
        /// </summary>
        private void AddCalculatedAttributeObject(CalculatedAttributeObject calcAttObject)
        {
            if (Table != null)
            {
                if (calcAttObject.CalculatedTableColumn != null)
                {
                    try
                    {
                        if (!Table.Columns.Contains(calcAttObject.BI4Name))
                        {
                            Table.Columns.Add(calcAttObject.CalculatedTableColumn);
                            CalculatedAttributes.Add(calcAttObject);
                            calcAttObject.OnAnalyticalComponentAddedInParentCollection();
                        }
                    }
                    catch (Exception ex)
                    {
                        calcAttObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
            else
            {
                RefreshObjectState(@"Analytical object for Dimension table is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }
        }

        /// <summary>
        /// Works by column name. The list entry and the added flag are removed only when Table
        /// actually contained that column.
        /// </summary>
        private void RemoveCalculatedAttributeObject(CalculatedAttributeObject calcAttObject)
        {
            if (Table != null)
            {
                if (calcAttObject.CalculatedTableColumn != null)
                {
                    if (Table.Columns.Contains(calcAttObject.CalculatedTableColumn.Name))
                    {
                        Table.Columns.Remove(calcAttObject.CalculatedTableColumn.Name);
                        CalculatedAttributes.Remove(calcAttObject);
                        calcAttObject.OnAnalyticalComponentRemovedFromParentCollection();
                    }
                }
            }
        }
        #endregion

        #endregion        

        #region Hierarchies

        /// <summary>
        /// The Tabular hierarchy is matched by BI4Name and the list by BI4Name, so each is added at
        /// most once. The object is then flagged as added.
        /// </summary>
        public void AddDimensionHierarchyObject(IHierarchyObject dimHierarchy)
        {
            var hierarchyObj = dimHierarchy as HierarchyObject;
            if (Table != null)
            {
                if (hierarchyObj.Hierarchy != null)
                {
                    try
                    {
                        if (!Table.Hierarchies.Contains(hierarchyObj.BI4Name))
                            Table.Hierarchies.Add(hierarchyObj.Hierarchy);

                        if (!Hierarchies.Any(x => x.BI4Name == hierarchyObj.BI4Name))
                            Hierarchies.Add(hierarchyObj);

                        hierarchyObj.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex)
                    {
                        hierarchyObj.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
            else
            {
                RefreshObjectState(@"Analytical object for Dimension table is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }
        }

        /// <summary>
        /// deserializacijom, razdvajanje dodavanja metapodataka Hierarchy i LevelObject
        /// </summary>
        /// <param name="hierarchyObj"></param>
        public void AddDimensionHierarchyObjectOnDeserialization(HierarchyObject hierarchyObj)
        {
            if (Table != null)
            {
                if (hierarchyObj.Hierarchy != null)
                {
                    try
                    {
                        if (!Table.Hierarchies.Contains(hierarchyObj.BI4Name))
                            Table.Hierarchies.Add(hierarchyObj.Hierarchy);

                        hierarchyObj.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex)
                    {
                        hierarchyObj.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                    }

                    // Levels are re-attached even when adding the hierarchy threw. This path does
                    // not add to the Hierarchies list.
                    foreach (var levObj in hierarchyObj.HierarchyLevels)
                        hierarchyObj.AddHierarchyLevelObjectOnDeserialization(levObj);
                }
            }
            else
            {
                RefreshObjectState(@"Analytical object for Dimension table is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }
        }

        /// <summary>
        /// The Tabular hierarchy is removed only when Table holds one with that name. The added
        /// flag is cleared unconditionally.
        /// </summary>
        public void RemoveDimensionHierarchyObject(IHierarchyObject dimHierarchy)
        {
            var hierarchyObj = dimHierarchy as HierarchyObject;
            if (Table != null && hierarchyObj.Hierarchy != null)
            {
                if (Table.Hierarchies.Contains(hierarchyObj.Hierarchy.Name))
                    Table.Hierarchies.Remove(hierarchyObj.Hierarchy);
            }
            if (Hierarchies.Contains(hierarchyObj))
                Hierarchies.Remove(hierarchyObj);
            hierarchyObj.OnAnalyticalComponentRemovedFromParentCollection();
        }

        /// <summary>
        /// Levels are matched by reference to the attribute. Walking backwards keeps indices valid
        /// while levels are removed.
        /// </summary>
        private void RemoveHierarchyLevelsWithReferencedAttribute(AttributeObject dimAttObject)
        {
            if (Hierarchies != null)
                foreach (var hierObj in Hierarchies)
                {
                    for (int i = hierObj.HierarchyLevels.Count - 1; i >= 0; i--)
                    {
                        var levObj = hierObj.HierarchyLevels[i];
                        if (levObj.SourceAttributeObject != null && levObj.SourceAttributeObject == dimAttObject)
                            hierObj.RemoveHierarchyLevelObject(levObj);
                    }
                }
        }

        #endregion

        #endregion

        #region DwhDimensionObject casting

        /// <summary>
        /// Only the multiple-tables and from-table types replace the DWH object, discarding its
        /// previous configuration. Other types change CustomizationType but keep the existing DWH
        /// object.
        /// </summary>
        public void ChangeDimensionType(CustObjType customizationType)
        {
            CustomizationType = customizationType;
            if (customizationType == CustObjType.BI4DimFromMultipleTables)
                DwhDimensionObject = new DwhDimensionMultipleTables(this);
            else if (customizationType == CustObjType.BI4DimFromTable)
                DwhDimensionObject = new DwhDimensionSingleTable(this);
        }
        #endregion

        #region Common
        /// <summary>
        /// The stage column is flagged for both DWH and analysis, so AddBaseAttribute adds the
        /// attribute to both parts. Spaces are stripped from the DWH column name, so "Order Status"
        /// becomes "OrderStatus". The index is built last, on that attribute's DWH column, after
        /// the company and data-source attributes are added.
        /// </summary>
        internal void InitializeDimensionFromField(StageColumnObject stageColumn)
        {
            var stageColumnObject = (DwhDimensionObject as DwhDimensionSingleTable).InitDwhDimensionFromField(stageColumn);
            InitKeyAttribute();

            BaseAttributeObject baseDimAttObject = null;
            if (stageColumnObject != null)
            {
                stageColumnObject.Use = true;
                stageColumnObject.UseOnAnalysis = true;
                baseDimAttObject = new BaseAttributeObject(this, stageColumnObject);
                baseDimAttObject.DwhColumn.SetColumnName(stageColumnObject.Name.Replace(" ", ""));
                AddBaseAttribute(baseDimAttObject);

                if (stageColumnObject.SourceColumn != null && stageColumnObject.SourceColumn.Translations != null)
                {
                    EditTranslations(stageColumnObject.SourceColumn.Translations);
                }
            }

            InitCompanyDataSourceIdAttributes();

            if (baseDimAttObject != null)
                (DwhDimensionObject as DwhDimensionSingleTable).InitDimIndexForDimensionFromField(baseDimAttObject.DwhColumn);
        }

        /// <summary>
        /// Creates no DWH part and no key attribute. The dimension consists of one calculated
        /// attribute, and BI4Name becomes the stage column name.
        /// </summary>
        internal void InitDimFromOtherColumn(StageColumnObject stageColumn)
        {
            stageColumn.Use = true;
            stageColumn.UseOnAnalysis = true;
            var calcAttObject = new CalculatedAttributeObject(this, stageColumn);
            AddCalculatedAttributeObject(calcAttObject);
            BI4Name = stageColumn.Name;
        }

        /// <summary>
        /// The option DWH column is created from the stage column. Its description attribute gets a
        /// DWH column named with a "Desc" suffix, so a column named Status gives StatusDesc, typed
        /// nvarchar(255). The DWH index is built on the option column.
        /// </summary>
        internal void InitializeDimensionFromOptionField(StageColumnObject stageColumn)
        {
            var stageColumnObject = (DwhDimensionObject as DwhDimensionSingleTable).InitDwhDimensionFromOptionField(stageColumn);
            InitKeyAttribute();

            DwhColumnObject dwhDimAttObj = null;
            if (stageColumnObject != null)
            {
                stageColumnObject.Use = true;
                dwhDimAttObj = DwhDimensionObject.CreateDwhOptionFieldColumn(stageColumnObject);
                BaseAttributeObject dimAttObject = new BaseAttributeObject(this, dwhDimAttObj);
                AddBaseAttribute(dimAttObject);

                DwhColumnObject dimDescDwhObject = new DwhColumnObject(dwhDimAttObj.ColumnName + "Desc", "nvarchar(255)", false, false);
                CustomAttributeObject dimDescAttObject = new CustomAttributeObject(this, dimDescDwhObject)
                {
                    CustomSqlDataType = "nvarchar(255)",
                    CustomSqlViewExpression = "x"
                };
                AddCustomDimensionAttributeObject(dimDescAttObject);

                if (stageColumnObject.SourceColumn != null && stageColumnObject.SourceColumn.Translations != null)
                {
                    EditTranslations(stageColumnObject.SourceColumn.Translations);
                }
            }

            if (dwhDimAttObj != null)
                (DwhDimensionObject as DwhDimensionSingleTable).InitDimIndexForDimenisonFromOptionField(dwhDimAttObj);
        }

        /// <summary>
        /// The key attribute is created before the union is initialized, and the company and
        /// data-source attributes after it. SourceColumn must be non-null, as it is used without a
        /// check.
        /// </summary>
        private void InitializeDimensionFromTablesUnion(StageColumnObject stageColumn)
        {
            InitKeyAttribute();

            (DwhDimensionObject as DwhDimensionMultipleTables).InitializeDimFromTablesUnion(stageColumn.SourceColumn as SourceColumn);

            InitCompanyDataSourceIdAttributes();

            if (stageColumn.SourceColumn.Translations != null)
            {
                EditTranslations(stageColumn.SourceColumn.Translations);
            }
        }

        #endregion

        #region DimensionTable

        /// <summary>
        /// Returns the stage table to the caller. Every source primary-key column found in the
        /// stage is locked and flagged for DWH and analysis, then added as a base attribute on both
        /// parts. The DWH index is built from the main table's primary key, and source-table
        /// translations are applied last.
        /// </summary>
        public StageTableObject InitializeDimensionFromTable(SourceTable sourceTable)
        {
            var dwhDimSingleTable = (DwhDimensionObject as DwhDimensionSingleTable);
            var stageTableObject = dwhDimSingleTable.InitDwhDimensionFromTable(sourceTable);
            InitKeyAttribute();

            InitCompanyDataSourceIdAttributes();

            if ((stageTableObject.SourceTable as SourceTable).PrimaryKey != null)
            {
                var sourcePrimaryKeys = (stageTableObject.SourceTable as SourceTable).PrimaryKey.KeyColumns;

                foreach (var sourcePrimaryColumn in sourcePrimaryKeys)
                {
                    var stageColObj = stageTableObject.Columns.FirstOrDefault(c => c.SourceColumn != null && c.SourceColumn == sourcePrimaryColumn);
                    if (stageColObj != null)
                    {
                        stageColObj.IsLocked = true;
                        stageColObj.Use = true;
                        stageColObj.UseOnAnalysis = true;
                        var pkDimAttObject = new BaseAttributeObject(this, stageColObj, true);
                        AddBaseAttribute(pkDimAttObject);
                    }
                }
            }
            dwhDimSingleTable.InitDimIndexFromMainTableSourcePrimaryKey();

            if (sourceTable.Translations != null)
            {
                EditTranslations(sourceTable.Translations);                
            }
            return stageTableObject;
        }
        /// <summary>
        /// Framework variant: primary-key stage columns are flagged Use only and added on the DWH
        /// only, with no Tabular column. Nothing is returned and no translations are applied.
        /// </summary>
        public void InitializeDimensionFromTable(SourceFrameworkTable sourceTable)
        {
            var dwhDimSingleTable = (DwhDimensionObject as DwhDimensionSingleTable);
            var stageTableObject = dwhDimSingleTable.InitDwhDimensionFromTable(sourceTable);
            InitKeyAttribute();

            InitCompanyDataSourceIdAttributes();

            if (stageTableObject.SourceTable.GetType() == typeof(SourceFrameworkTable) && (stageTableObject.SourceTable as SourceFrameworkTable).PrimaryKey != null)
            {
                var sourcePrimaryKeys = (stageTableObject.SourceTable as SourceFrameworkTable).PrimaryKey.KeyColumns;

                foreach (var sourcePrimaryColumn in sourcePrimaryKeys)
                {
                    var stageColObj = stageTableObject.Columns.FirstOrDefault(c => c.SourceColumn != null && c.SourceColumn == sourcePrimaryColumn);
                    if (stageColObj != null)
                    {
                        stageColObj.IsLocked = true;
                        stageColObj.Use = true;
                        var pkDimAttObject = new BaseAttributeObject(this, stageColObj, true);
                        AddBaseAttributeOnDwh(pkDimAttObject);
                    }
                }
            }
            dwhDimSingleTable.InitDimIndexFromMainTableSourcePrimaryKey();
        }

        #endregion

        #region Analytical

        /// <summary>
        /// An empty dwhTableName falls back to GenerateNamedObjectId. The key attribute is built
        /// from the first column marked IsKey.
        /// </summary>
        private void InitializeDimensionFromAnalyticalTable(Table table, string dwhTableName = "")
        {
            if (string.IsNullOrEmpty(dwhTableName))
                dwhTableName = GenerateNamedObjectId();

            AnalyticalMetadataObject = table;
            BI4Name = table.Name;
            DwhDimensionObject.SetDwhTableName(dwhTableName);


            var keyDataColumn = table.Columns.FirstOrDefault(x => x.IsKey) as DataColumn;
            InitKeyAttribute(keyDataColumn);

            // special care for Instance Date Dimension
            if (table.Name == "Date")
            {
                // A table named Date also gets a DateID attribute, and the DWH primary key is
                // switched to the DateID column.
                keyDataColumn = table.Columns.FirstOrDefault(x => x.Name == "DateID") as DataColumn;
                var dwhKeyColumnObject = DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName == "DateID");
                BaseAttributeObject tableDimPrimaryKeyObject = new BaseAttributeObject(this, keyDataColumn, dwhKeyColumnObject);
                AddBaseAttributeOnDwhAndTabular(tableDimPrimaryKeyObject);
                tableDimPrimaryKeyObject.OnAnalyticalComponentAddedInParentCollection();
                DwhDimensionObject.TablePrimaryKey = dwhKeyColumnObject;
            }
        }

        /// <summary>
        /// Resets the DWH object, the base, custom and hierarchy lists and the analytical object,
        /// then rebuilds everything from the given table with a fresh single-table DWH.
        /// CalculatedAttributes is not cleared.
        /// </summary>
        protected internal void OverrideDimensionObject(Table table)
        {
            DwhDimensionObject = null;
            BaseAttributes.Clear();
            CustomAttributes.Clear();
            Hierarchies.Clear();
            AnalyticalMetadataObject = null;

            DwhDimensionObject = new DwhDimensionSingleTable(this);
            InitializeDimensionFromAnalyticalTable(table);
        }


        #endregion

        #region Common
        /// <summary>
        /// With BI4Name Customer this gives [dim].[Customer].
        /// </summary>
        protected internal override string GetDwhFullTableName()
        {
            return $"[dim].[{GenerateNamedObjectId()}]";
        }
        /// <summary>
        /// Each column is added only when the DWH object returns one. Its stage column, if any, is
        /// flagged for DWH and analysis. A column without a stage column is passed to
        /// AddBaseAttribute, which ignores it.
        /// </summary>
        protected virtual void InitCompanyDataSourceIdAttributes()
        {
            var companyDwhDimCol = DwhDimensionObject.AddCompanyToDwhColumns();
            if (companyDwhDimCol != null)
            {
                if (companyDwhDimCol.StageColumn != null)
                {
                    companyDwhDimCol.StageColumn.Use = true;
                    companyDwhDimCol.StageColumn.UseOnAnalysis = true;
                }
                AddBaseAttribute(new BaseAttributeObject(this, companyDwhDimCol));
            }
            var dataSourceDwhDimCol = DwhDimensionObject.AddDataSourceToDwhColumns();
            if (dataSourceDwhDimCol != null)
            {
                if (dataSourceDwhDimCol.StageColumn != null)
                {
                    dataSourceDwhDimCol.StageColumn.Use = true;
                    dataSourceDwhDimCol.StageColumn.UseOnAnalysis = true;
                }
                AddBaseAttribute(new BaseAttributeObject(this, dataSourceDwhDimCol));
            }
        }

        /// <summary>
        /// Requires Parent and its data source instance to be set.
        /// </summary>
        public string GetDecimalPrecisionFromInstance()
        {
            return Parent.CustomizationDataSource.Instance.DecimalPrecisionStage;
        }

        /// <summary>
        /// A null BI4Name yields an empty id; otherwise the id is the LettersOnly form of BI4Name.
        /// </summary>
        public override string GenerateNamedObjectId()
        {
            return BI4Name != null ? BI4Name.LettersOnly() : string.Empty;
        }
        #endregion

    }
}
