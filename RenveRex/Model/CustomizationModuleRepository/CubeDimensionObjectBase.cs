/*
 * Wraps an Analysis Services CubeDimension that belongs to a measure group (Parent) and links it
 * to a DimensionObject and a fact-to-dimension relation. Select and Deselect switch Deploy.
 * Selecting binds the cube's existing dimension and registers the item with the parent.
 * Deselecting removes distinct count measure groups sourced from this item and resets the
 * analytical object to a fresh default. After JSON loading,
 * SetDimensionObjectAfterJsonDeserialization and CheckLanguagesAfterJsonDeserialization re-link
 * the dimension and align languages with it. The DimensionObject's key attribute supplies the fact
 * key column, the insert-select and view columns, the measure group granularity attribute,
 * translations and summary text.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CubeDimensionObjectBase : CustomizationObjectNamedComponentBase, ICubeDimBase
    {
        #region new logic


        /// <summary>
        /// Walks Parent, then ParentCubeObject, then its Parent, down to CustomizationDataSource,
        /// and returns null as soon as any link is missing; the CreateNewDimensionObject overloads
        /// do nothing when this is null.
        /// </summary>
        [JsonIgnore]
        internal DataSource4Customization DataSource4Customization
        {
            get
            {
                if (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.Parent is object && Parent.ParentCubeObject.Parent.CustomizationDataSource is object)
                    return Parent.ParentCubeObject.Parent.CustomizationDataSource;
                return null;
            }
        }

        /// <summary>
        /// CubeDimension:
        /// vazba na data model objekt
        /// </summary>
        [JsonIgnore]
        public CubeDimension CubeDimension
        {
            // Null whenever the analytical object is not a CubeDimension, so callers such as
            // ColumnOnFactName and RebuildTranslations test it before use.
            get { return AnalyticalObject as CubeDimension; }
        }
        #endregion

        #region new logic



        #region DimensionObject
        private DimensionObject _dimensionObject;

        /// <summary>
        /// Dimension-side object this cube dimension refers to; it supplies the key column's DWH
        /// name and type, the analytical id, the languages and the default translations.
        /// </summary>
        [JsonIgnore]
        public DimensionObject DimensionObject
        {
            get { return _dimensionObject; }
            set
            {
                _dimensionObject = value;
                OnPropertyChanged("DimensionObject");
            }
        }
        #endregion

        #region RolePlayingInfo
        private string _rolePlayingDimensionsInfo = null;

        /// <summary>
        /// Starts null, and the refresh in this class only sets it back to null.
        /// </summary>
        [JsonIgnore]
        public string RolePlayingDimensionsInfo
        {
            get { return _rolePlayingDimensionsInfo; }
            set
            {
                _rolePlayingDimensionsInfo = value;
                OnPropertyChanged("RolePlayingDimensionsInfo");
            }
        }
        #endregion

        /// <summary>
        /// Both parameterised constructors create this as an empty relation; the JSON constructor
        /// leaves it to the deserializer. FactDimRelationInfo prints its five relationship lists.
        /// </summary>
        public FactDimRelation FactDimensionRelation { get; set; }

        /// <summary>
        /// MeasureGroupObject Parent for the CubeDimensionObject
        /// </summary>
        public MeasureGroupObject Parent { get; set; }


        string _dimensionObjectAnalyticalID;

        /// <summary>
        /// Once DimensionObject is set, its AnalyticalObjectId is returned and the stored field is
        /// ignored. The field only answers while DimensionObject is null, e.g. after JSON loading
        /// and before SetDimensionObjectAfterJsonDeserialization runs. The property is not
        /// JsonIgnore'd, so it is written to and read from JSON.
        /// </summary>
        public string DimensionObjectAnalyticalID
        {
            get { return this.DimensionObject != null ? this.DimensionObject.AnalyticalObjectId : _dimensionObjectAnalyticalID; }
            set { _dimensionObjectAnalyticalID = value; }
        }

        /// <summary>
        /// nazev sloupce s klicem dimenze na faktu
        /// </summary>
        [JsonIgnore]
        public string ColumnOnFactName
        {
            // The fact key column name is the cube dimension ID with "ID" appended, e.g. ID
            // "Customer" gives "CustomerID"; it is null when there is no CubeDimension.
            get { return CubeDimension is object ? CubeDimension.ID + "ID" : null; }
        }

        /// <summary>
        /// Empty in this class; it is virtual, so derived types can return their own text.
        /// </summary>
        [JsonIgnore]
        public virtual string DimensionActionDescription
        {
            get { return string.Empty; }
        }

        #endregion

        private bool _deploy;
        /// <summary>
        /// Select sets this to true and Deselect sets it to false; after JSON loading it decides
        /// whether the cube's existing dimension is bound again.
        /// </summary>
        public bool Deploy
        {
            get { return _deploy; }
            set
            {
                _deploy = value;
                OnPropertyChanged("Deploy");
            }
        }

        #region constructors

        /// <summary>
        /// Constructor for Deserialization purpose
        /// </summary>
        [JsonConstructor]
        public CubeDimensionObjectBase() { CreateDefaultAnalyticalObject("CubeDimension"); }

        /// <summary>
        /// Used for a new item: empty relation, the given parent, and the base is asked for a
        /// default analytical object of kind "CubeDimension".
        /// </summary>
        public CubeDimensionObjectBase(MeasureGroupObject parent, CustomizationType customizationType)
            : base(customizationType)
        {
            FactDimensionRelation = new FactDimRelation();
            Parent = parent;
            CreateDefaultAnalyticalObject("CubeDimension"); 
        }

        /// <summary>
        /// constructor for a standard item
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="cubeDimension"></param>
        public CubeDimensionObjectBase(MeasureGroupObject parent, CubeDimension cubeDimension)
            : base(cubeDimension)
        {
            // Used for a standard item: the given CubeDimension goes to the base, so no default
            // analytical object is created here.
            FactDimensionRelation = new FactDimRelation();
            Parent = parent;
        }

        #endregion

        /// <summary>
        /// Adds nothing to the base step; DimensionObject is linked later, through
        /// SetDimensionObjectAfterJsonDeserialization.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();
            
        }


        /// <summary>
        /// The order matters: DimensionObject is set first, so DimensionObjectAnalyticalID now
        /// comes from it. When Deploy is true, the cube dimension with the same ID is bound as
        /// AnalyticalModelComponent. Finally CubeDimension.DimensionID points at the dimension's
        /// analytical id. A null existingDim leaves DimensionID as it was.
        /// </summary>
        internal virtual void SetDimensionObjectAfterJsonDeserialization(DimensionObject existingDim)
        {
            this.DimensionObject = existingDim;

            // nastavi COD AnalyticalObject na Cube Objekt
            if (Deploy)
            {
                if (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.Cube is object)
                {
                    // Find gives null when the cube has no dimension with this ID; the current
                    // component is then kept.
                    var x = Parent.ParentCubeObject.Cube.Dimensions.Find(CubeDimension.ID);
                    if (x is object)
                        AnalyticalModelComponent = x;
                }
            }

            //nastavi vazbu na serverovy dimension objekt
            if (existingDim is object)
                CubeDimension.DimensionID = existingDim.AnalyticalObjectId;
        }

        #region remove objects

        /// <summary>
        /// remove from measure group, but not from Server, just on the client side. On Server we have to ProcessFull the CubeObject to rebuild the whole CubeStructre
        /// </summary>
        public virtual void RemoveCubeDimensionObject()
        {
            // Only client-side state is touched here: it drops the distinct count measure groups
            // whose Source is this item.
            RemoveDistinctCountMeasureGroupsWithRelatedSource();
        }



        #endregion


        #region language logic

        /// <summary>
        /// For a StandardGlobalDim whose BI4Name matches this BI4Name ignoring spaces and case
        /// (e.g. "Sales Region" and "salesregion"), the analytical name is taken from the
        /// dimension's ID with spaces removed; any other case gets the base behaviour. An item not
        /// yet in its parent collection is then checked for duplicates.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            try
            {
                // Hard code, aby se shodoval nazev s overrideDimensionem
                if (this.DimensionObject != null && this.DimensionObject.CustomizationType == CustomizationType.StandardGlobalDim && 
                    BI4Name.Replace(" ", "").ToLowerInvariant() == this.DimensionObject.BI4Name.Replace(" ", "").ToLowerInvariant())
                    SetAnalyticalObjectNameOnBI4NameChanged(this.DimensionObject.ID.Replace(" ", ""));
                else
                    base.OnBI4NameChanged();
            }
            catch (ArgumentException ex)
            {
                // An invalid name ends the method here, so the duplicate check never overwrites
                // the Bad_Invalid state.
                RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }

            //pokud uz neni pridany tak pouzije standardni chovani
            if (!IsAddedInParentCollection)
            {
                // A non-null result is the message text, and it is stored with the Bad_Duplicated
                // state; null means the dimension can be added.
                var dupl = Parent.CanAddMeasureGroupDimensionToMeasureGroup(CubeDimension);
                if (dupl != null)
                {
                    RefreshObjectState(dupl, CustomizationObjectState.Bad_Duplicated);
                }
            }
        }

        /// <summary>
        /// Looks up the measure group dimension by this item's AnalyticalObjectId. If it exists,
        /// its attributes are cleared and one is added for each cube attribute, keyed by the
        /// dimension attribute ID. Only the key attribute gets a type and a key column, so
        /// rerunning gives the same result.
        /// </summary>
        public virtual void RebuildMeasureGroupAttributes()
        {
            var measureGroupDim = Parent.MeasureGroup.Dimensions.Find(AnalyticalObjectId);
            if (measureGroupDim is object)
            {
                (measureGroupDim as RegularMeasureGroupDimension).Attributes.Clear();
                foreach (CubeAttribute cubeAttribute in CubeDimension.Attributes)
                {
                    DimensionAttribute dimAttribute = cubeAttribute.Attribute;
                    MeasureGroupAttribute mgAttribute = (measureGroupDim as RegularMeasureGroupDimension).Attributes.Add(dimAttribute.ID);

                    if (dimAttribute.Usage == AttributeUsage.Key)
                    {
                        mgAttribute.Type = MeasureGroupAttributeType.Granularity;
                        // Binds the granularity attribute to the fact column. With schema "dwh",
                        // table "Sales" and cube dimension ID "Customer", the DataItem is
                        // ("dwh_Sales", "CustomerID", OleDb type converted from the dimension
                        // key's DWH type).
                        mgAttribute.KeyColumns.Add(new DataItem(
                                    Parent.FactObject.Schema + "_" + Parent.FactObject.DWHTableName,
                                    ColumnOnFactName,
                                    Utils.ConvertToOleDbTypeFactColumns(this.DimensionObject.GetKeyAttDwhColType())));
                    }
                }
            }
        }

        #endregion

        #region DwhColumnObject operations

        public virtual DwhColumnObject GenerateDwhColumnOnFact()
        {
            // The column name and DWH type come from ColumnOnFactName and the dimension's key
            // attribute, so the fact column matches what RebuildMeasureGroupAttributes binds.
            return new DwhColumnObject(ColumnOnFactName, this.DimensionObject.GetKeyAttDwhColType(), false, true);
        }

        public virtual ViewColumn GenerateInsertSelectColumnOnFact(string alias = "")
        {
            // The fact column ColumnOnFactName is filled from the dimension key attribute's DWH
            // name, labelled with BI4Name and given the key's column type.
            return new ViewColumn(DwhObjectType.Fact, ColumnOnFactName,
                this.DimensionObject.GetKeyAttDwhName(), BI4Name, true, this.DimensionObject.GetKeyAttDwhColType());
        }

        /// <summary>
        /// vrací sloupce s aliasy
        /// </summary>
        public virtual ViewColumn GenerateViewColumnOnFact(StageColumnObject stageColumn)
        {
            // The alias is derived from the stage column by Utils; a custom SQL expression on the
            // stage column, when present, replaces the plain column reference.
            string aliasName = Utils.GenerateFactViewColumnName(stageColumn);
            ViewColumn colObj = new ViewColumn(stageColumn, DwhObjectType.Fact, aliasName, false);
            if (stageColumn.CustomSqlViewExpression != null)
                colObj.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
            return colObj;
        }
        #endregion


        #region Role Play Dimensions
        public virtual void RefreshRolePlayingDimensionsInfo() { RolePlayingDimensionsInfo = null; }
        #endregion

        #region AnalyticalObject

        internal virtual void CreateNewDimensionObject()
        {
            // Every overload that builds a DimensionObject uses the data source's analysis
            // database object, this CustomizationType and the available languages; the table, or
            // the id and stage column, are passed through when given.
            if (this.DataSource4Customization != null)
                this.DimensionObject = new DimensionObject(this.DataSource4Customization.AnalysisDatabaseObject, CustomizationType, this.DataSource4Customization.AvailableLanguages);
        }

        internal virtual void CreateNewDimensionObject(SourceTable table)
        {
            if (this.DataSource4Customization != null)
                this.DimensionObject = new DimensionObject(this.DataSource4Customization.AnalysisDatabaseObject, CustomizationType, this.DataSource4Customization.AvailableLanguages, table);
        }

        /// <summary>
        /// In this class the id-only overload leaves DimensionObject unchanged.
        /// </summary>
        internal virtual void CreateNewDimensionObject(string id)
        {

        }

        internal virtual void CreateNewDimensionObject(string id, StageColumnObject sc)
        {
            if (this.DataSource4Customization != null)
                this.DimensionObject = new DimensionObject(this.DataSource4Customization.AnalysisDatabaseObject, CustomizationType, this.DataSource4Customization.AvailableLanguages, id, sc);
        }

        internal virtual void SetExistingDimensionObject(DimensionObject existingDimensionObject)
        {
            // Plain assignment: unlike SetDimensionObjectAfterJsonDeserialization, it touches
            // neither CubeDimension.DimensionID nor the languages.
            this.DimensionObject = existingDimensionObject;
        }
        #endregion

        #region language logic

        protected virtual void InitializeLanguagesOnCubeDimensionSelected()
        {
            // Clears first, so with no DimensionObject the item ends with no translations;
            // otherwise languages and captions are copied from the dimension.
            ClearTranslations();
            if (DimensionObject != null)
            {
                InitializeLanguagesFromParentComponentObject(DimensionObject);
                EditTranslations(DimensionObject.Translations);
            }
        }

        public virtual void GenerateDefaultTranslations()
        {
            // Same steps as InitializeLanguagesOnCubeDimensionSelected, but public and open to
            // callers outside the selection path.
            ClearTranslations();
            if (DimensionObject != null)
            {
                InitializeLanguagesFromParentComponentObject(DimensionObject);
                EditTranslations(DimensionObject.Translations);
            }
        }

        /// <summary>
        /// updates ali::CubeDimension!!
        /// </summary>
        internal override void RebuildTranslations()
        {
            // Copies this item's captions into CubeDimension.Translations after clearing them. A
            // null or empty caption is replaced by GenerateDefaultCaptionValue for the data
            // source's instance default language when the parent chain reaches a data source, and
            // by the parameterless default otherwise. With no CubeDimension or a null
            // Translations, nothing is changed.
            if (CubeDimension is object)
            {
                if (Translations != null)
                {
                    CubeDimension.Translations.Clear();

                    foreach (var translation in Translations)
                    {
                        if (translation.Value != null && translation.Value != string.Empty)
                        {
                            CubeDimension.Translations.Add(translation.Key, translation.Value);
                        }
                        else
                        {
                            //generovat jazykove mutace z nazvu dimenze
                            if (Parent != null && Parent.ParentCubeObject is object && Parent.ParentCubeObject.Parent is object && Parent.ParentCubeObject.Parent.CustomizationDataSource != null)
                            {
                                CubeDimension.Translations.Add(translation.Key, GenerateDefaultCaptionValue(Parent.ParentCubeObject.Parent.CustomizationDataSource.InstanceDefaultLanguage));
                            }
                            else
                            {
                                CubeDimension.Translations.Add(translation.Key, GenerateDefaultCaptionValue());
                            }
                        }
                    }
                }
            }
        }

        public void SetLanguagesFromDimensionAction(CubeDimensionObjectBase dimAction)
        {
            // Takes languages and captions from another item as they are, empty captions included,
            // after dropping this item's own captions.
            ClearTranslations();
            if (dimAction.Translations != null)
            {
                foreach (var trans in dimAction.Translations)
                {
                    AddNewLanguage(trans.Key);
                    EditTranslation(trans.Key, trans.Value);
                }
            }
        }

        protected void SetLanguagesFromCubeDimension(CubeDimension cubeDimension)
        {
            // Clears the collection directly instead of calling ClearTranslations, then adds each
            // Analysis Services translation's language and caption.
            Translations.Clear();
            if (cubeDimension.Translations != null)
            {
                foreach (Microsoft.AnalysisServices.Translation trans in cubeDimension.Translations)
                {
                    AddNewLanguage(trans.Language);
                    EditTranslation(trans.Language, trans.Caption);
                }
            }
        }

        internal void CheckLanguagesAfterJsonDeserialization()
        {
            // Aligns languages with the DimensionObject. Own {1029, 1033} against dimension {1033,
            // 1031} removes 1029 and adds 1031, if CanAddLanguage allows it; captions already
            // present are kept.
            if (DimensionObject != null && DimensionObject.Translations != null && Translations != null)
            {
                //remove translations that are not in parent collection
                for (int i = Translations.Count - 1; i >= 0; i--)
                {
                    // The loop walks from the last index down, so removing an entry does not move
                    // the entries still to be visited.
                    int langToDel = Translations.ElementAt(i).Key;
                    if (!DimensionObject.Translations.Keys.Contains(langToDel))
                    {
                        Translations.Remove(langToDel);
                    }
                }

                //add languages from parent, that are not in collection of siblings
                foreach (int lang in DimensionObject.Translations.Keys)
                {
                    if (CanAddLanguage(lang))
                    {
                        AddNewLanguage(lang);
                    }
                }
            }
        }

        #endregion



        #region operations with DimensionActionItem

        public void Select()
        {
            // Deploy is set before the selection logic runs; an item whose name state is not OK
            // stays marked for deploy but is not added to the parent.
            Deploy = true;
            SelectDimensionActionItem();
        }

        public void Deselect()
        {
            Deploy = false;
            DeselectDimensionActionItem();
        }

        /// <summary>
        /// Languages are prepared first. Only with NameState OK does it bind the cube's existing
        /// dimension with the same ID (if any) and register with Parent.AddDimensionActionItem.
        /// </summary>
        public virtual void SelectDimensionActionItem()
        {
            InitializeLanguagesOnCubeDimensionSelected();
            if (NameState == CustomizationObjectState.OK)
            {
                
                var x = Parent.ParentCubeObject.Cube.Dimensions.Find(CubeDimension.ID);
                if (x is object)
                    AnalyticalModelComponent = x;
                Parent.AddDimensionActionItem(this);
            }
        }

        public virtual void DeselectDimensionActionItem()
        {
            // Order: distinct count groups that use this item are removed while the current
            // analytical object still exists. A new default object follows, RefreshBI4Name then
            // names it, and the translations are cleared last.
            RemoveDistinctCountMeasureGroupsWithRelatedSource();
            CreateDefaultAnalyticalObject("CubeDimension");
            RefreshBI4Name(); //nastavi se AO.Name - RepopulateNameT
            ClearTranslations();
        }

        public string GenerateDimTableAliasQ()
        {
            // Square-bracket quoting of BI4Name, e.g. "Customer" gives "[Customer]".
            return "[" + BI4Name + "]";
        }
        #endregion

        #region private methods

        private void RemoveDistinctCountMeasureGroupsWithRelatedSource()
        {
            if (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.DistinctCountMeasureGroups != null)
            {
                if (Parent.ParentCubeObject.DistinctCountMeasureGroups.Count > 0)
                {
                    // Matches are copied into a separate list first, so removing them does not
                    // change the cube's collection while it is being enumerated.
                    List<DistinctCountMeasureGroupObject> dcItemsToDel = Parent.ParentCubeObject.DistinctCountMeasureGroups.Where(x => x.Source != null && x.Source == this).ToList();
                    if (dcItemsToDel != null)
                    {
                        for (int i = dcItemsToDel.Count - 1; i >= 0; i--)
                        {
                            DistinctCountMeasureGroupObject temp_dc_Obj = dcItemsToDel[i];
                            Parent.ParentCubeObject.RemoveDistinctCountMeasureGroupObject(temp_dc_Obj);
                        }
                    }
                }
            }
        }
        #endregion

        #region display

        protected string DimensionOnCubeString()
        {
            try
            {
                // Any exception, e.g. when DimensionObject is null, gives an empty string instead
                // of the message.
                return string.Format("Dimension {0} is already used on the cube!",
                                DimensionObject.BI4Name);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public string FactDimRelationInfo()
        {
            // Gives an empty string with no relation, the header alone when every list is null or
            // empty, and otherwise one tab-indented bulleted line "RelationColumnName :
            // ColumnName" for each relationship, in list order.
            string rs = string.Empty;
            if (FactDimensionRelation != null)
            {
                rs += "Dimension vs Fact Relation:";
                if (FactDimensionRelation.RelatedFieldRelationships != null)
                {
                    foreach (var relFldRel in FactDimensionRelation.RelatedFieldRelationships)
                    {
                        rs += Environment.NewLine + "\t\t● " + relFldRel.RelationColumnName + " : " + relFldRel.ColumnName;
                    }
                }
                if (FactDimensionRelation.RelatedFixedFieldRelationships != null)
                {
                    foreach (var relFixfldrel in FactDimensionRelation.RelatedFixedFieldRelationships)
                    {
                        rs += Environment.NewLine + "\t\t● " + relFixfldrel.RelationColumnName + " : " + relFixfldrel.ColumnName;
                    }
                }
                if (FactDimensionRelation.FixedFieldRelationships != null)
                {
                    foreach (var fixfldrel in FactDimensionRelation.FixedFieldRelationships)
                    {
                        rs += Environment.NewLine + "\t\t● " + fixfldrel.RelationColumnName + " : " + fixfldrel.ColumnName;
                    }
                }
                if (FactDimensionRelation.RelatedStringFieldRelationships != null)
                {
                    foreach (var relStringfldrel in FactDimensionRelation.RelatedStringFieldRelationships)
                    {
                        rs += Environment.NewLine + "\t\t● " + relStringfldrel.RelationColumnName + " : " + relStringfldrel.ColumnName;
                    }
                }
                if (FactDimensionRelation.FixedStringFieldRelationships != null)
                {
                    foreach (var fixStringfldrel in FactDimensionRelation.FixedStringFieldRelationships)
                    {
                        rs += Environment.NewLine + "\t\t● " + fixStringfldrel.RelationColumnName + " : " + fixStringfldrel.ColumnName;
                    }
                }
            }
            return rs;
        }

        public string DimensionInfo()
        {
            // Gives "Dimension: " plus the dimension's BI4Name and a newline, or an empty string
            // when no DimensionObject is set.
            string rs = string.Empty;
            if (this.DimensionObject != null)
                rs += "Dimension: " + this.DimensionObject.BI4Name + Environment.NewLine;
            return rs;
        }
        #endregion
    }
}
