/*
 * Wraps one Analysis Services cube dimension that a measure group customization puts on a cube,
 * pairing a DimensionObject with a CubeDimension held as the analytical object. Selecting sets
 * Deploy and copies languages from the DimensionObject. When the name is valid, it also swaps in
 * the cube's existing dimension with the same ID and registers the item with the parent
 * MeasureGroupObject. Deselecting goes back to a fresh default CubeDimension and clears the
 * translations. Rebuild writes the translations onto the CubeDimension and recreates the measure
 * group's granularity attribute, bound to a fact column named after the cube dimension ID.
 * DimensionObject is JsonIgnore'd, so after loading it is re-attached by
 * SetDimensionObjectAfterJsonDeserialization and the languages are aligned by
 * CheckLanguagesAfterJsonDeserialization.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenveRex.Model.CustomizationModuleRepository
  {
    /// <summary>
    /// Subclasses change behaviour through the virtual select, deselect, rebuild, description and
    /// DimensionObject creation members.
    /// </summary>
    public class DimensionActionItemBase : CustomizationObjectNamedComponentBase, ICubeDimBase
    {
        #region fields
        private DimensionObject _dimensionObject;
        /// <summary>
        /// Holds the ID read from JSON, and is returned only while no DimensionObject is attached.
        /// </summary>
        private string _dimensionObjectAnalyticalID;
        private bool _deploy;
        
        /// <summary>
        /// Starts null and is reset to null by RefreshRolePlayingDimensionsInfo; only subclasses
        /// can set it, through the protected setter.
        /// </summary>
        private string _rolePlayingDimensionsInfo= null;
        #endregion

        #region properties
        [JsonIgnore]
        internal DataSource4Customization DataSource4Customization
        {
            get
            {
                // Walks Parent, ParentCubeObject, its Parent and CustomizationDataSource, and
                // yields null if any link is missing, so callers need only one null check.
                return Parent == null || Parent.ParentCubeObject == null || Parent.ParentCubeObject.Parent == null || Parent.ParentCubeObject.Parent.CustomizationDataSource == null ?
                    null : Parent.ParentCubeObject.Parent.CustomizationDataSource;
            }
        }

        [JsonIgnore]
        public CubeDimension CubeDimension
        {
            // Null whenever the analytical object is not a CubeDimension; both constructors create
            // a default one under this name.
            get { return AnalyticalObject as CubeDimension; }
        }

        [JsonIgnore]
        public DimensionObject DimensionObject
        {
            get { return _dimensionObject; }
            set
            {
                _dimensionObject = value;
                OnPropertyChanged(nameof(DimensionObject));
            }
        }

        [JsonIgnore]
        public string RolePlayingDimensionsInfo
        {
            get { return _rolePlayingDimensionsInfo; }
            protected set
            {
                _rolePlayingDimensionsInfo = value;
            }
        }

        public FactDimRelation FactDimensionRelation { get; set; }

        public MeasureGroupObject Parent { get; set; } 

        public string DimensionObjectAnalyticalID
        {
            // Prefers the attached DimensionObject's ID, so the serialized value follows that
            // dimension; the setter only changes the fallback and has no visible effect once a
            // DimensionObject is set.
            get { return DimensionObject != null ? DimensionObject.AnalyticalObjectId : _dimensionObjectAnalyticalID; }
            set { _dimensionObjectAnalyticalID = value; }
        }

        public bool Deploy
        {
            get { return _deploy; }
            set 
            { 
                // Only raises PropertyChanged; the selection side effects run through Select,
                // Deselect or OnDeployValueChanged.
                _deploy = value;
                OnPropertyChanged(nameof(Deploy));
            }
        }

        [JsonIgnore]
        public string ColumnOnFactName
        {
            // Fact key column name is the cube dimension ID plus "ID", so ID "Customer" gives
            // "CustomerID"; null without a CubeDimension.
            get { return CubeDimension != null ? CubeDimension.ID + "ID" : null; }
        }

        [JsonIgnore]
        public virtual string DimensionActionDescription
        {
            // Subclasses override this; the base item describes itself as empty.
            get { return string.Empty; }
        }
        #endregion

        #region constructors
        [JsonConstructor]
        public DimensionActionItemBase():base()
        {
          // Json.NET fills the public members such as Parent and FactDimensionRelation afterwards;
          // this constructor only creates the default CubeDimension.
          CreateDefaultAnalyticalObject(nameof(CubeDimension));
        }

        public DimensionActionItemBase(MeasureGroupObject parent, CustomizationType customizationType)
          :base(customizationType)
        {
            FactDimensionRelation = new FactDimRelation();

            Parent = parent;
            CreateDefaultAnalyticalObject(nameof(CubeDimension));
        }
        #endregion

        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();
        }

        public virtual void RemoveDimensionActionItem()
        {
          // Drops distinct count measure groups whose source is this item, so that none keeps
          // referring to it.
          RemoveDistinctCountMeasureGroupsWithRelatedSource();
        }

        public virtual void Rebuild()
        {
            // Captions are rewritten before the measure group attributes are rebuilt.
            RebuildTranslations();
            RebuildMeasureGroupAttributes();
        }

        #region rebuild
        public virtual void RebuildMeasureGroupAttributes()
        {
            // Finds the measure group dimension by this item's analytical object ID; if the
            // measure group does not hold it yet, nothing is rebuilt.
            MeasureGroupDimension mgDimension = Parent.MeasureGroup.Dimensions.Find(AnalyticalObjectId);

            if (mgDimension != null)
            {
                (mgDimension as RegularMeasureGroupDimension).Attributes.Clear();

                // Only the key attribute is added back as a granularity attribute, so after the
                // Clear above all other attributes stay absent.
                foreach (CubeAttribute cubeAtt in CubeDimension.Attributes)
                {
                    DimensionAttribute dimAtt = cubeAtt.Attribute;

                    if(dimAtt.Usage == AttributeUsage.Key)
                    {
                        MeasureGroupAttribute attribute = (mgDimension as RegularMeasureGroupDimension).Attributes.Add(dimAtt.ID);
                        attribute.Type = MeasureGroupAttributeType.Granularity;
                        // Binds the key to the fact table ID, which is schema and DWH table name
                        // joined by an underscore (schema "dbo" and table "Sales" give
                        // "dbo_Sales"). The column is ColumnOnFactName, with the dimension key's
                        // DWH type converted to an OLE DB type.
                        attribute.KeyColumns.Add(new DataItem(Parent.FactObject.Schema + "_" + Parent.FactObject.DWHTableName, ColumnOnFactName, Utils.ConvertToOleDbTypeFactColumns(DimensionObject.GetKeyAttDwhColType())));
                    }
                }
            }
        }
        #endregion

        #region get DwhObject and View column objects
        public virtual DwhColumnObject GenerateDwhColumnOnFact()
        {
            // The fact column that stores the dimension key, named ColumnOnFactName and typed like
            // the DimensionObject's key attribute.
            return new DwhColumnObject(ColumnOnFactName, DimensionObject.GetKeyAttDwhColType(), false, true);
        }

        public virtual ViewColumn GenerateInsertSelectColumnOnFact(string alias = "")
        {
            // Maps the fact column to the dimension key's DWH name and the bracketed BI4Name, e.g.
            // "[Customer]", with the key attribute's DWH type.
            return new ViewColumn(DwhObjectType.Fact, ColumnOnFactName, DimensionObject.GetKeyAttDwhName(), "[" + BI4Name + "]", true, DimensionObject.GetKeyAttDwhColType());
        }

        public virtual ViewColumn GenerateViewColumnOnFact(StageColumnObject stageColumn)
        {
          // The view column name comes from the stage column itself; a custom SQL expression on
          // the stage column replaces the plain column reference.
          string viewColumnName = Utils.GenerateFactViewColumnName(stageColumn);

          var viewColumn = new ViewColumn(stageColumn, DwhObjectType.Fact, viewColumnName, false);
          if (stageColumn.CustomSqlViewExpression != null)
              viewColumn.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
          return viewColumn;
        }   

        #endregion
        #region validation
        /// <summary>
        /// Name validation runs in two stages: reserved-word and base checks first, then a
        /// duplicate check for items not yet added.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            try
            {
                switch (BI4Name.Trim().ToLowerInvariant())
                {
                    case "company":
                        // "company", trimmed and compared case-insensitively, is allowed only for
                        // a DimensionActionItemCustom whose fact object has UseCompanyID
                        // explicitly false. A missing Parent or FactObject makes the
                        // null-conditional yield null rather than false, so the name stays
                        // reserved.
                        if (!(this is DimensionActionItemCustom) || Parent?.FactObject?.UseCompanyID != false)
                        {
                            throw (new ArgumentException("'company' is one of the reserved words."));
                        }
                        break;
                }

                base.OnBI4NameChanged();
            }
            catch (ArgumentException ae)
            {
                // An ArgumentException from either the reserved-word check or base validation
                // marks the name Bad_Invalid and skips the duplicate check.
                RefreshObjectState(ae.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }
            // Items not yet in the parent collection are checked against the measure group; a
            // non-null message marks the name Bad_Duplicated.
            if(!IsAddedInParentCollection)
            {
                string message = Parent.CanAddMeasureGroupDimensionToMeasureGroup(CubeDimension);
                if (message != null)
                {
                    RefreshObjectState(message, CustomizationObjectState.Bad_Duplicated);
                }
            }
        }
        #endregion

        #region translations
        /// <summary>
        /// Resets translations and copies the language set and captions from the DimensionObject;
        /// without one, the item is left with no translations.
        /// </summary>
        protected virtual void InitializeLanguagesOnCubeDimensionSelected()
        {
            ClearTranslations();

            if (DimensionObject != null)
            {
                InitializeLanguagesFromParentComponentObject(DimensionObject);
                EditTranslations(DimensionObject.Translations);
            }
        }

        /// <summary>
        /// Runs the same steps as InitializeLanguagesOnCubeDimensionSelected, but is public, so
        /// callers can regenerate default captions.
        /// </summary>
        public virtual void GenerateDefaultTranslations()
        {
            ClearTranslations();

            if (DimensionObject != null)
            {
                InitializeLanguagesFromParentComponentObject(DimensionObject);
                EditTranslations(DimensionObject.Translations);
            }
        }

        /// <summary>
        /// Rewrites the CubeDimension captions from this item's translations; nothing happens when
        /// either the CubeDimension or the translations are null.
        /// </summary>
        internal override void RebuildTranslations()
        {
          if (CubeDimension != null && this.Translations != null)
          {
            CubeDimension.Translations.Clear();
            // Strips digits and hyphens, so ID "Financial Dimension 3" becomes "Financial
            // Dimension ", which matches FinancialDimension once the spaces are removed.
            string dimIdWithoutNumbers = DimensionObject != null ? Regex.Replace(DimensionObject.ID, @"[\d-]", string.Empty) : null;
            if (dimIdWithoutNumbers != null && dimIdWithoutNumbers.Replace(" ", "").Equals("FinancialDimension"))
            {
              CompanyObject existingGlobalFinancials = null;
              if (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.Parent != null && Parent.ParentCubeObject.Parent.CustomizationDataSource != null && Parent.ParentCubeObject.Parent.CustomizationDataSource.Instance != null && Parent.ParentCubeObject.Parent.CustomizationDataSource.Instance.GlobalFinancialDimensions != null)
              {
                // Looks for a global entry whose Code is "Global" plus the ID without spaces, e.g.
                // "GlobalFinancialDimension3".
                existingGlobalFinancials = Parent.ParentCubeObject.Parent.CustomizationDataSource.Instance.GlobalFinancialDimensions.FirstOrDefault(x => x.Code == "Global" + DimensionObject.ID.Replace(" ", ""));
              }

              // For financial dimensions every language gets the same caption: the global entry's
              // Name if one was found, else BI4Name. The per-language values are ignored.
              foreach (KeyValuePair<int, string> kp in this.Translations)
              {
                if (existingGlobalFinancials != default(CompanyObject))
                  CubeDimension.Translations.Add(kp.Key, existingGlobalFinancials.Name);
                else
                  CubeDimension.Translations.Add(kp.Key, BI4Name);
              }
            }
            else
            {
              foreach (KeyValuePair<int, string> kp in this.Translations)
              {
                // Non-empty captions are used as they are; null or empty ones get a generated
                // default, in the instance default language when the data source chain is
                // reachable.
                if (kp.Value != null && kp.Value != string.Empty)
                  CubeDimension.Translations.Add(kp.Key, kp.Value);
                else
                {
                  if (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.Parent != null && Parent.ParentCubeObject.Parent.CustomizationDataSource != null)
                    CubeDimension.Translations.Add(kp.Key, GenerateDefaultCaptionValue(Parent.ParentCubeObject.Parent.CustomizationDataSource.InstanceDefaultLanguage));
                  else
                    CubeDimension.Translations.Add(kp.Key, GenerateDefaultCaptionValue());
                }
              }
            }
          }
        }

        /// <summary>
        /// Copies the other item's language set and captions, including null or empty ones, after
        /// clearing this item's translations.
        /// </summary>
        public void SetLanguagesFromDimensionAction(DimensionActionItemBase dimAction)
        {
            ClearTranslations();

            if(dimAction.Translations!=null)
            {
                foreach (KeyValuePair<int, string> kp in dimAction.Translations)
                {
                    AddNewLanguage(kp.Key);
                    EditTranslation(kp.Key, kp.Value);
                }
            }
        }

        protected void SetLanguagesFromCubeDimension(CubeDimension cubeDimension)
        {
            // Clears the collection directly instead of calling ClearTranslations, then rebuilds
            // it from each AMO translation's Language and Caption.
            Translations.Clear();

            if(cubeDimension.Translations!=null)
            {
                foreach (Translation translation in cubeDimension.Translations)
                {
                    AddNewLanguage(translation.Language);
                    EditTranslation(translation.Language, translation.Caption);
                }
            }
        }

        /// <summary>
        /// Keeps this item's languages in step with its DimensionObject's. Languages missing there
        /// are removed first, walking backwards because entries are removed by key. Then its
        /// languages are added here where CanAddLanguage allows.
        /// </summary>
        internal void CheckLanguagesAfterJsonDeserialization()
        {
            if(DimensionObject!=null && DimensionObject.Translations != null && this.Translations!=null)
            {
                //lahko da je objekt pridobljen iz baze in ima manjo translations collection če so bili jeziki odstranjeni v modelu
                for (int i = Translations.Count - 1; i >= 0; --i)
                {
                    int langId = Translations.ElementAt(i).Key;
                    if (!DimensionObject.Translations.Keys.Contains(langId))
                        Translations.Remove(langId);
                }

                foreach (int langId in DimensionObject.Translations.Keys)
                {
                    if (CanAddLanguage(langId))
                        AddNewLanguage(langId);
                }
            }
        }
        #endregion

        #region select, deselect
        public void Select()
        {
            // Deploy is set before the virtual hook runs, so overrides already see the new value.
            Deploy = true;
            SelectDimensionActionItem();
        }

        public void Deselect()
        {
            Deploy = false;
            DeselectDimensionActionItem();
        }

        /// <summary>
        /// For when Deploy was changed directly: reads the field and runs the matching hook without
        /// setting Deploy again.
        /// </summary>
        public void OnDeployValueChanged()
        {
            if (!_deploy)
            {
                DeselectDimensionActionItem();
            }
            else
            {
                SelectDimensionActionItem();
            }
        }



        public virtual void SelectDimensionActionItem()
        {
            // Languages are initialized even when the name state later blocks registration.
            InitializeLanguagesOnCubeDimensionSelected();

            // Only a valid name registers the item. The cube's existing dimension with the same ID
            // then replaces the default CubeDimension, so this item works on that cube dimension.
            if (NameState == CustomizationObjectState.OK)
            {
                CubeDimension cDim = Parent.ParentCubeObject.Cube.Dimensions.Find(CubeDimension.ID);

                if (cDim != null)
                {
                    AnalyticalModelComponent = cDim;
                }

                Parent.AddDimensionActionItem(this);
            }
        }

        public virtual void DeselectDimensionActionItem()
        {
            // Removes the dependent distinct count groups, then resets to a new default
            // CubeDimension and refreshes the name, so the item no longer points at the cube's
            // dimension.
            RemoveDistinctCountMeasureGroupsWithRelatedSource();

            CreateDefaultAnalyticalObject(nameof(CubeDimension));
            RefreshBI4Name();
            ClearTranslations();
        }
        #endregion

        public virtual void RefreshRolePlayingDimensionsInfo()
        {
            // Clears the message and notifies listeners; overrides can build it, for example with
            // GenerateRolePlayingDimensionsInfoString.
            RolePlayingDimensionsInfo = null;
            OnPropertyChanged(nameof(RolePlayingDimensionsInfo));
        }

        /// <summary>
        /// Adds each cube dimension name on its own tab-indented line after the header; returns an
        /// empty string without a DimensionObject, even when the list has entries.
        /// </summary>
        protected string GenerateRolePlayingDimensionsInfoString(List<CubeDimension> cubeDimensions)
        {
            string ret = string.Empty;

            if (DimensionObject != null)
            {
                ret = string.Format("Dimension {0} is already used on the cube!", DimensionObject.BI4Name);

                ret += Environment.NewLine + Environment.NewLine + "An existing Cube Dimensions can be used by entering it's name (blank spaces are ignored)" + Environment.NewLine +
                            "or a new Role-Playing Dimension can be created by entering a new name." + Environment.NewLine + Environment.NewLine + "Available Cube Dimensions:";

                foreach (CubeDimension cDim in cubeDimensions)
                {
                    ret += Environment.NewLine + "\t" + cDim.Name;
                }
            }

            return ret;
        }

        #region methods related to DimensionObject
        /// <summary>
        /// Each creation overload does nothing while DataSource4Customization is null, which keeps
        /// any previous DimensionObject. Otherwise it builds one from the analysis database, the
        /// customization type and the available languages.
        /// </summary>
        internal virtual void CreateNewDimensionObject()
        {
            if (DataSource4Customization != null)
                DimensionObject = new DimensionObject(DataSource4Customization.AnalysisDatabaseObject,
                  CustomizationType, DataSource4Customization.AvailableLanguages);
        }

        internal virtual void CreateNewDimensionObject(SourceTable table)
        {
          if (DataSource4Customization != null)
                DimensionObject = new DimensionObject(DataSource4Customization.AnalysisDatabaseObject,
                    CustomizationType, DataSource4Customization.AvailableLanguages, table);
        }

        internal virtual void CreateNewDimensionObject(string id)
        {

        }

        internal virtual void CreateNewDimensionObject(string name, SourceColumn sc)
        {
            if (DataSource4Customization != null)
                DimensionObject = new DimensionObject(DataSource4Customization.AnalysisDatabaseObject,
                    CustomizationType, DataSource4Customization.AvailableLanguages, name, sc);
        }

        internal virtual void CreateNewDimensionObject(string name, SourceFrameworkColumn sc)
        {
            if (DataSource4Customization != null)
                DimensionObject = new DimensionObject(DataSource4Customization.AnalysisDatabaseObject,
                    CustomizationType, DataSource4Customization.AvailableLanguages, name, sc);
        }

        internal virtual void CreateNewDimensionObject(string name, SourcePbiDatamartColumn sc)
        {
            if (DataSource4Customization != null)
                DimensionObject = new DimensionObject(DataSource4Customization.AnalysisDatabaseObject,
                    CustomizationType, DataSource4Customization.AvailableLanguages, name, sc);
        }

        public virtual void SetExistingDimensionObject(DimensionObject existingDimensionObject)
        {
            DimensionObject = existingDimensionObject;
        }

        internal void SetDimensionObjectAfterJsonDeserialization(DimensionObject existingDim)
        {
            // Re-attaches the DimensionObject after loading; for deployed items the cube's
            // dimension with the same ID replaces the default CubeDimension.
            DimensionObject = existingDim;

            if (Deploy)
            {
                if (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.Cube != null)
                {
                    CubeDimension cDim = Parent.ParentCubeObject.Cube.Dimensions.Find(CubeDimension.ID);

                    if (cDim != null)
                        AnalyticalModelComponent = cDim;
                }

            }

            // Runs after the swap, so DimensionID is written onto the cube's existing dimension
            // when one was found.
            if (existingDim != null)
                CubeDimension.DimensionID = existingDim.AnalyticalObjectId;
        }
        #endregion

        #region auxilliary methods
        private void RemoveDistinctCountMeasureGroupsWithRelatedSource()
        {
          if (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.DistinctCountMeasureGroups != null && Parent.ParentCubeObject.DistinctCountMeasureGroups.Count > 0)
          {
            // Copies the matches into a separate list before removing them, so the cube's
            // collection is not changed while it is being enumerated.
            List<DistinctCountMeasureGroupObject> dcObjs = Parent.ParentCubeObject.DistinctCountMeasureGroups.Where(x => x.Source != null && x.Source == this).ToList();
            if (dcObjs != null)
            {
              for (int i = dcObjs.Count - 1; i >= 0; --i)
              {
                DistinctCountMeasureGroupObject dcObj = dcObjs[i];
                Parent.ParentCubeObject.RemoveDistinctCountMeasureGroupObject(dcObj);
              }
            }
          }
        }

        protected string DimensionOnCubeString()
        {
            // Same first line as the role-playing message, without the list of available
            // dimensions.
            return string.Format("Dimension {0} is already used on the cube!", DimensionObject.BI4Name);
        }

        /// <summary>
        /// Builds a summary with one bulleted, tab-indented line per condition in each of the five
        /// relation lists, as RelationColumnName : ColumnName. Without conditions only the header
        /// line is returned, and without a relation an empty string.
        /// </summary>
        public string FactDimRelationInfo()
        {
            string info = string.Empty;

            if (FactDimensionRelation != null)
            {
                info += $"Dimension vs Fact Relation:";

                if (FactDimensionRelation.RelatedFieldRelationships != null)
                {
                    foreach (RelationCondition<StageColumnItem, DwhColumnObject> fieldCon in FactDimensionRelation.RelatedFieldRelationships)
                        info += $"{Environment.NewLine}\t\t● {fieldCon.RelationColumnName} : {fieldCon.ColumnName}";
                }

                if (FactDimensionRelation.RelatedFixedFieldRelationships != null)
                {
                    foreach (RelationCondition<double, DwhColumnObject> fixFieldCon in FactDimensionRelation.RelatedFixedFieldRelationships)
                        info += $"{Environment.NewLine}\t\t● {fixFieldCon.RelationColumnName} : {fixFieldCon.ColumnName}";
                }

                if (FactDimensionRelation.FixedFieldRelationships != null)
                {
                    foreach (RelationCondition<StageColumnItem, double> fieldFixCon in FactDimensionRelation.FixedFieldRelationships)
                        info += $"{Environment.NewLine}\t\t● {fieldFixCon.RelationColumnName} : {fieldFixCon.ColumnName}";
                }

                if (FactDimensionRelation.RelatedStringFieldRelationships != null)
                {
                    foreach (RelationCondition<string, DwhColumnObject> strFieldCon in FactDimensionRelation.RelatedStringFieldRelationships)
                        info += $"{Environment.NewLine}\t\t● {strFieldCon.RelationColumnName} : {strFieldCon.ColumnName}";
                }

                if (FactDimensionRelation.FixedStringFieldRelationships != null)
                {
                    foreach (RelationCondition<StageColumnItem, string> fixFieldCon in FactDimensionRelation.FixedStringFieldRelationships)
                        info += $"{Environment.NewLine}\t\t● {fixFieldCon.RelationColumnName} : {fixFieldCon.ColumnName}";
                }
            }

            return info;
        }

        public string DimensionInfo()
        {
            string info = string.Empty;

            // Gives "Dimension: " plus the DimensionObject's BI4Name and a newline, or an empty
            // string when no DimensionObject is attached.
            if (DimensionObject != null)
                info += "Dimension: " + DimensionObject.BI4Name + Environment.NewLine;

            return info;
        }
        #endregion

    }
}
