/*
 * Wraps a tabular Hierarchy analytical object together with an ordered, observable list of
 * LevelObject wrappers, and keeps the two in step when levels are added, removed or reordered. A
 * new hierarchy gets a generated BI4Name, and name changes are checked against the parent
 * dimension before the state is set. After JSON loading, SetPropertiesAfterJsonDeserialization
 * must run so each level gets this hierarchy as Parent. Language add and delete calls are passed
 * down to every level. The default caption is built from the level captions.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class HierarchyObject : CustomizationNamedMetadataObject, IHierarchyObject
    {
        /// <summary>
        /// Plain backing field with no change notification. It stays null after the parameterless
        /// constructor unless JSON supplies it, which is why the language methods check for null.
        /// </summary>
        private ObservableCollection<LevelObject> _levelObjects;

        public ObservableCollection<LevelObject> HierarchyLevels
        {
            get
            {
                return this._levelObjects;
            }
            set
            {
                this._levelObjects = value;
            }
        }

        [JsonIgnore]
        public TabularDimensionObject Parent { get; set; }
        [JsonIgnore]
        public Hierarchy Hierarchy
        {
            get { return AnalyticalMetadataObject as Hierarchy; }
        }

        [JsonConstructor]
        public HierarchyObject() : base()
        {
            // Used by JSON; HierarchyLevels is filled by the deserializer, and Parent links are
            // restored later in SetPropertiesAfterJsonDeserialization.
            CreateDefaultAnalyticalObject("Hierarchy");
        }

        public HierarchyObject(TabularDimensionObject parent) : base(CustObjType.BI4Hierarchy)
        {
            this.HierarchyLevels = new ObservableCollection<LevelObject>();
            if (parent != null)
            {               
                this.Parent = parent;
                this.InitializeLanguagesFromParentComponentObject(parent);          
            }
            // The name starts empty. The loop keeps trying BI4HierarchyN with rising N until
            // NameState reads 0. The start is the sibling count plus one, so with 2 existing
            // hierarchies the first try is BI4Hierarchy3. If the empty name already leaves
            // NameState at 0, no name is generated.
            this.BI4Name = string.Empty;
            int newNameIndex = (parent != null ? parent.Hierarchies.Count : 0) + 1;
            while(NameState != 0)
            {
                this.BI4Name = "BI4Hierarchy" + newNameIndex;
                newNameIndex++;
            }
        }
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();
            // Parent is JsonIgnore, so each level's back-reference is rebuilt here before the
            // level reconnects its own source column.
            foreach (LevelObject level in HierarchyLevels)
            {
                level.Parent = this;
                level.SetPropertiesAfterJsonDeserialization();
            }
        }
        #region Object behaviours methods
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                //Validators
                //Object Add
                if (this.Parent != null)
                {
                    // The duplicate check applies only before insertion. Once added, the name is
                    // checked only for validity.
                    if (!this.IsAddedInParentCollection)
                    {                    
                        if (!TabularValidators.CanAdd(Parent, this, out string erreurMsg))
                        {                        
                            base.RefreshObjectState(erreurMsg, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }
                    }
                    if(TabularValidators.IsHierarchyNameValid(Parent, this, out string ErrorMsg2))
                    {
                        base.RefreshObjectState("", CustomizationObjectState.OK);
                    }
                    else
                    {
                        base.RefreshObjectState(ErrorMsg2, CustomizationObjectState.Bad_Invalid);
                        return false;
                    }
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Objects not yet in their parent collection count as well-formed. Added ones need an OK
        /// name and every level well-formed.
        /// </summary>
        internal bool IsHierarchyOkStructured()
        {
            if (this.IsAddedInParentCollection)
            {
                if (this.NameState != CustomizationObjectState.OK) return false;
                foreach (LevelObject levelObj in HierarchyLevels)
                {
                    if (!levelObj.IsLevelOkStructured()) return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Sets each Level.Ordinal to its index in HierarchyLevels. After reordering the list, this
        /// must run or the analytical levels keep their old order.
        /// </summary>
        public override void Rebuild()
        {
            for(int i=0; i<HierarchyLevels.Count; i++)
            {
                LevelObject level = HierarchyLevels[i];
                level.Rebuild(i);
            }
        }
        #region Multi-Language methods
        /// <summary>
        /// Joins the level captions with " - ", so levels captioned Year and Month give "Year -
        /// Month". A level with a source attribute uses that attribute's non-empty translation for
        /// langCode, or else the attribute's generated default. A level without one uses its
        /// BI4Name. Empty captions are skipped, so no double separators appear.
        /// </summary>
        protected internal override string GenerateDefaultCaptionValue(int langCode)
        {
            string hierarchyCaption = "";
            foreach (LevelObject levelObj in HierarchyLevels)
            {
                string levelCaption = string.Empty;
                if (levelObj.SourceAttributeObject != null)
                {
                    string value2 = "";
                    if (levelObj.SourceAttributeObject.Translations.TryGetValue(langCode, out value2))
                    {
                        if (!string.IsNullOrEmpty(value2)) levelCaption = value2;
                    }
                    if (string.IsNullOrEmpty(levelCaption))
                    { 
                        levelCaption = levelObj.SourceAttributeObject.GenerateDefaultCaptionValue(langCode);
                    }
                }
                else
                    levelCaption = levelObj.BI4Name;
                if (!string.IsNullOrEmpty(levelCaption))
                {
                    if (!string.IsNullOrEmpty(hierarchyCaption)) hierarchyCaption += " - ";
                    hierarchyCaption += levelCaption;
                }
                
            }
            return hierarchyCaption;
        }
        public override void AddNewLanguage(int code)
        {
            base.AddNewLanguage(code);
            if (this.HierarchyLevels != null)
            {
                foreach (LevelObject levelObj in this.HierarchyLevels)
                    levelObj.AddNewLanguage(code);
            }          
        }
        public override void DeleteLanguage(int code)
        {
            base.DeleteLanguage(code);
            if (this.HierarchyLevels != null)
            {
                foreach (LevelObject levelObj in this.HierarchyLevels)
                    levelObj.DeleteLanguage(code);
            }            
        }
        /// <summary>
        /// Walks hierarchy to dimension to the dimension's Parent, so both links must be set.
        /// </summary>
        public override int GetInstanceDefaultLanguageCode()
        {
            return this.Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage;
        }
        #endregion
        #region AMO related methods
        /// <summary>
        /// Does nothing when the level has no analytical Level. The AMO level is added only if no
        /// level of that name exists, and the wrapper only if no wrapper shares its BI4Name. The
        /// notification runs in either case. Any exception from the AMO collection marks the level
        /// Bad_Duplicated instead of propagating.
        /// </summary>
        public void AddHierarchyLevelObject(ILevelObject levelObj)
        {
            LevelObject newLevelObj = levelObj as LevelObject;
            if (this.Hierarchy != null)
            {

                if (newLevelObj.Level != null)
                {
                    try
                    {
                        if (!this.Hierarchy.Levels.Contains(levelObj.BI4Name)) this.Hierarchy.Levels.Add(newLevelObj.Level);
                        if (!this.HierarchyLevels.Any(x => x.BI4Name == levelObj.BI4Name))
                            this.HierarchyLevels.Add(newLevelObj);
                        newLevelObj.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex) { levelObj.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated); }
                }
            }
            else
            {
                this.RefreshObjectState("Analytical object for Hierarchy is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }

        }
        #endregion
        /// <summary>
        /// Same as AddHierarchyLevelObject but leaves HierarchyLevels alone, since the deserialized
        /// list already holds the wrapper.
        /// </summary>
        public void AddHierarchyLevelObjectOnDeserialization(LevelObject levelObject)
        {
            if (this.Hierarchy != null)
            {
                if (levelObject.Level != null)
                {
                    try
                    {
                        if (!this.Hierarchy.Levels.Contains(levelObject.BI4Name)) this.Hierarchy.Levels.Add(levelObject.Level);
                        levelObject.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex) { levelObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated); }
                }
            }
            else
            {
                this.RefreshObjectState("Analytical object for Hierarchy is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }
        }
        /// <summary>
        /// Detaches from the AMO hierarchy only when both analytical objects exist. The wrapper
        /// list and the removal notification are handled regardless.
        /// </summary>
        public void RemoveHierarchyLevelObject(ILevelObject levelObj)
        {
            LevelObject objToRemove = levelObj as LevelObject;
            if (this.Hierarchy != null && objToRemove.Level != null)
            {
                if (this.Hierarchy.Levels.Contains(objToRemove.Level.Name)) this.Hierarchy.Levels.Remove(objToRemove.Level);
            }
            if (this.HierarchyLevels.Contains(objToRemove))
                this.HierarchyLevels.Remove(objToRemove);
            objToRemove.OnAnalyticalComponentRemovedFromParentCollection();
        }
        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            // Swaps in a clone of the Hierarchy before the base handler runs, so the wrapper keeps
            // its own copy of the metadata after removal.
            if (this.Hierarchy != null) this.AnalyticalMetadataObject = this.Hierarchy.Clone();

            base.OnAnalyticalComponentRemovedFromParentCollection();
        }
        #endregion
    }
}
