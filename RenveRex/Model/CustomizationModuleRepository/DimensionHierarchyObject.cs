using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Object that represents a dimension hierarchy. It gives the user the possibility of working with Dimensions hierarchies
    /// in a very simply way. It takes into account the instant changes that are asked by the user, while saving them in a buffer.
    /// The instant changes can be processed in less time than Analysis Services will. This object has many basic implementation 
    /// related with dimension hierarchies for Analysis services
    /// </summary>
    public class DimensionHierarchyObject : CustomizationObjectNamedComponentBase, IHierarchyObject
    {
        #region Public Properties

        private ObservableCollection<DimensionHierarchyLevelObject> _hierarchyLevels;
        /// <summary>
        /// HierarchyLevels collection contains all the levels added to the hierarchy. (it is taken into account the IXRIBEX Customization Type)
        /// All the addition and removing of the levels to the hierarchy is handled thrue AddHierarchyLevelObject and RemoveHierarchyLevelObject.
        /// </summary>
        public ObservableCollection<DimensionHierarchyLevelObject> HierarchyLevels
        {
            get
            {
                return _hierarchyLevels;
            }
            set
            {
                _hierarchyLevels = value;
                OnPropertyChanged("HierarchyLevels");
            }
        }

        public DimensionObject Parent { get; set; }
        [JsonIgnore]
        public Hierarchy Hierarchy
        {
            get
            {
                return AnalyticalObject != null ? AnalyticalObject as Hierarchy : null;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        [JsonConstructor]
        public DimensionHierarchyObject()
        {
            CreateDefaultAnalyticalObject("DimensionHierarchy");
        }

        /// <summary>
        /// DimensionObject constructor With IXRIBEX customization type. Is required to give the dimension parent objec
        /// </summary>
        /// <param name="parentDimension">Parent dimension</param>
        public DimensionHierarchyObject(DimensionObject parentDimension) : base(CustomizationType.CustomDimHierarchy)
        {
            Parent = parentDimension;

            // The counter starts at the count plus one so the first candidate name usually does
            // not clash with hierarchies already in the dimension.
            int i = parentDimension.DimensionHierarchies.Count + 1;
            HierarchyLevels = new ObservableCollection<DimensionHierarchyLevelObject>();
            CreateDefaultAnalyticalObject("DimensionHierarchy");

            BI4Name = string.Empty;
            // BI4Name is cleared first so NameState is re-evaluated; the loop then tries
            // "BI4Hierarchy" plus a counter starting one past the current hierarchy count until a
            // name is accepted. With 2 existing hierarchies it tries "BI4Hierarchy3", then
            // "BI4Hierarchy4", and so on.
            while (NameState != CustomizationObjectState.OK)
            {
                BI4Name = "BI4Hierarchy" + i;
                i++;
            }

            InitializeLanguagesFromParentComponentObject(parentDimension);
        }

        /// <summary>
        /// DimensionObject Contructor with Analysis services Hierarchy. Is required to give the dimension parent object
        /// </summary>
        /// <param name="hierarchy">Analysis Services Hierarchy object</param>
        /// <param name="parentDimension">Parent Dimension object</param>
        public DimensionHierarchyObject(Hierarchy hierarchy, DimensionObject parentDimension) : base(hierarchy)
        {
            Parent = parentDimension;
            HierarchyLevels = new ObservableCollection<DimensionHierarchyLevelObject>();
            // Levels already present in the Analysis Services hierarchy are wrapped as level
            // objects, except those marked as custom, which come back through deserialization
            // instead.
            ReloadLevelObjectsFromAnalysisHierarchy();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sets the additional properties of object after deserialization.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();
            RefreshBI4Name();

            // An index loop is used instead of foreach because levels that cannot be re-added are
            // removed from the collection while iterating.
            int lIndex = 0;
            while (lIndex < HierarchyLevels.Count)
            {
                var level = HierarchyLevels[lIndex];
                // Only custom levels are re-attached to the Analysis Services hierarchy; standard
                // levels are already part of it.
                if (level.CustomizationType == CustomizationType.CustomDimHierarchyLevel)
                {
                    level.SetPropertiesAfterJsonDeserialization();

                    string errorMessage;
                    // A custom level whose Analysis Services level is rejected, for example for a
                    // duplicate name or ID, is dropped from HierarchyLevels so the two collections
                    // stay consistent.
                    if (Hierarchy.Levels.CanAdd(level.Level, out errorMessage))
                        Hierarchy.Levels.Add(level.Level);
                    else
                    {
                        HierarchyLevels.RemoveAt(lIndex);
                        // The index is not advanced after a removal, because the next level has
                        // shifted into the current position.
                        continue;
                    }
                }
                lIndex++;
            }
        }

        /// <summary>
        /// Method called when the IXRIBEX Name for the hierarchy has changed.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            try
            {
                base.OnBI4NameChanged();
            }
            catch (ArgumentException ex)
            {
                // An invalid name is recorded as the object state rather than thrown, so the
                // caller can keep editing.
                RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }

            // The parent check only runs before the hierarchy is added; once it is in the
            // dimension, its own entry would be reported as a duplicate.
            if (!IsAddedInParentCollection)
            {
                var error = Parent.CanAddDimensionHierarchyToDimension(Hierarchy);
                if (error != null)
                {
                    RefreshObjectState(error, CustomizationObjectState.Bad_Invalid);
                }
                else
                {
                    RefreshObjectState("", CustomizationObjectState.OK);
                }
            }
        }

        /// <summary>
        /// Test if the hierarchy respects all the required conditions for a successful creation. 
        /// </summary>
        /// <returns>True if the dimension hierarchy respects all the requirements. If one of the conditions is not respected, the method returns false</returns>
        public bool IsHierarchyOkStructured()
        {
            // A hierarchy not yet added to its dimension counts as well structured; checks apply
            // only once it is part of the parent collection.
            if (IsAddedInParentCollection)
            {
                if (NameState != CustomizationObjectState.OK)
                    return false;

                // Only custom levels are checked; standard levels come from the existing cube
                // definition.
                foreach (var level in HierarchyLevels.Where(l => l.CustomizationType == CustomizationType.CustomDimHierarchyLevel))
                {
                    if (!level.IsLevelOkStructured()) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the hierarchy taking into account the changes on all the buffered commands from the Hierarchy and hierarchy levels
        /// </summary>
        public new void Rebuild()
        {
            // The description marks the customization kind, so levels and hierarchies reloaded
            // later can be told apart; standard hierarchies carry no description.
            if (CustomizationType == CustomizationType.Standard)
                Hierarchy.Description = null;
            else
                Hierarchy.Description = EnumHelper.GetEnumDescription(CustomizationType);

            // Levels are rebuilt before translations because the default hierarchy captions are
            // built from level names and attribute translations.
            foreach (var level in HierarchyLevels)
            {
                level.Rebuild();
            }

            RebuildTranslations();
        }


        internal override void RebuildTranslations()
        {
            if (Hierarchy != null && Translations != null)
            {
                // Translations are cleared and fully re-added so that languages deleted from
                // Translations do not remain on the Analysis Services hierarchy.
                Hierarchy.Translations.Clear();
                foreach (var tr in Translations)
                {
                    if (!string.IsNullOrEmpty(tr.Value))
                        Hierarchy.Translations.Add(tr.Key, tr.Value);
                    else
                    {
                        // An empty caption is replaced by a generated one so that every language
                        // always gets a non-empty-by-design entry.
                        var genVal = GenerateHierarchyDefaultCaptionValue(tr.Key);
                        Hierarchy.Translations.Add(tr.Key, genVal);
                    }

                }
            }
        }

        /// <summary>
        /// Method that generates the default caption values for translations (only with Levels from Dimension Attributes in the <see cref="DimensionCustomizationDataSource">Customization Context</see>).
        /// </summary>
        /// <param name="lang">Culture Code for the translation to be refreshed.</param>
        /// <returns></returns>
        private string GenerateHierarchyDefaultCaptionValue(int lang)
        {
            string retVal = "";
            foreach (var level in HierarchyLevels)
            {
                string defaultName = string.Empty;
                if (level.SourceAttributeObject != null)
                {
                    string attVal = "";
                    if (level.SourceAttributeObject.Translations.TryGetValue(lang, out attVal))
                    {
                        if (!string.IsNullOrEmpty(attVal))
                            defaultName = attVal;
                        else
                            defaultName = level.SourceAttributeObject.GenerateDefaultCaptionValue();
                    }
                    else
                        defaultName = level.SourceAttributeObject.BI4Name;
                }
                else defaultName = level.BI4Name;
                if (!string.IsNullOrEmpty(defaultName))
                {
                    if (!string.IsNullOrEmpty(retVal))
                        retVal += " - ";
                    retVal += defaultName;
                }
            }

            return retVal;
        }

        /// <summary>
        /// New languages are propagated to every level so level and hierarchy translations keep the
        /// same set of languages.
        /// </summary>
        public override void AddNewLanguage(int code)
        {
            base.AddNewLanguage(code);
            if (HierarchyLevels != null)
            {
                foreach (var level in HierarchyLevels)
                    level.AddNewLanguage(code);
            }
        }

        /// <summary>
        /// Deleted languages are likewise removed from every level.
        /// </summary>
        public override void DeleteLanguage(int code)
        {
            base.DeleteLanguage(code);
            if (HierarchyLevels != null)
            {
                foreach (var level in HierarchyLevels)
                    level.DeleteLanguage(code);
            }
        }
        #endregion

        #region Internal methods


        /// <summary>
        /// Tests if the specified Level can be added to the Levels collection of the Hierarchy.
        /// (Example errors: duplicated NAME, duplicated ID)
        /// </summary>
        /// <param name="level">Analysis Services Level</param>
        /// <returns>The error message, empty if the Level can be added to the Hierarchy</returns>
        public string CanAddLevelToHierarchy(Level level)
        {
            // An empty string means the level can be added; a missing hierarchy returns a message
            // instead of throwing.
            string errorMssg = string.Empty;
            if (Hierarchy != null)
                Hierarchy.Levels.CanAdd(level, out errorMssg);
            else
                return "Analytical object for Hierarchy is missing";

            return errorMssg;
        }

        /// <summary>
        /// Adds a DimensionHierarchyLevelObject to the hierarchy
        /// </summary>
        /// <param name="levelObj">DimensionHierarchyLevelObject to be added.</param>
        public void AddHierarchyLevelObject(ILevelObject levelObj)
        {
            // A cast failure gives null here and the following member access throws, so only
            // DimensionHierarchyLevelObject instances are accepted.
            var levelObject = levelObj as DimensionHierarchyLevelObject;

            // A missing Analysis Services hierarchy marks this object bad and throws with its
            // error text.
            if (Hierarchy == null)
            {
                RefreshObjectState("Analytical object for Hierarchy is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                throw new ArgumentException(this.Error);
            }

            if (levelObject.Level != null)
            {
                // A level already in the Analysis Services collection is not added twice, but may
                // still be added to HierarchyLevels below.
                if (!Hierarchy.Levels.Contains(levelObject.AnalyticalObjectId))
                {
                    try
                    {
                        Hierarchy.Levels.Add(levelObject.Level);
                        levelObject.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex)
                    {
                        // A failed add marks the level as duplicated instead of throwing, and the
                        // level is still added to HierarchyLevels.
                        levelObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
            else
            {
                levelObject.RefreshObjectState("Analytical object for Hierarchy Level is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                throw new ArgumentException(levelObject.Error);
            }

            // The wrapper list is kept free of duplicate analytical IDs.
            if (!HierarchyLevels.Any(x => x.AnalyticalObjectId == levelObject.AnalyticalObjectId))
                HierarchyLevels.Add(levelObject);

            // Adding a level can change whether the hierarchy is standard, custom or combined.
            RefreshHierarchyCustomizationType();
        }

        /// <summary>
        /// Adds a DimensionHierarchyLevelObject to the hierarchy
        /// </summary>
        /// <param name="levelObject">DimensionHierarchyLevelObject to be added.</param>
        /// <param name="index">Position at which the level is inserted.</param>
        public void AddHierarchyLevelObjectInsertAtIndex(DimensionHierarchyLevelObject levelObject, int index)
        {
            if (Hierarchy == null)
            {
                RefreshObjectState("Analytical object for Hierarchy is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                throw new ArgumentException(this.Error);
            }

            if (levelObject.Level != null)
            {
                if (!Hierarchy.Levels.Contains(levelObject.AnalyticalObjectId))
                {
                    try
                    {
                        // The same index is used for both collections, so they stay in the same
                        // order only while they already match position for position.
                        Hierarchy.Levels.Insert(index, levelObject.Level);
                        levelObject.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex)
                    {
                        levelObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
            else
            {
                levelObject.RefreshObjectState("Analytical object for Hierarchy Level is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                throw new ArgumentException(levelObject.Error);
            }

            if (!HierarchyLevels.Any(x => x.AnalyticalObjectId == levelObject.AnalyticalObjectId))
                HierarchyLevels.Insert(index, levelObject);

            RefreshHierarchyCustomizationType();
        }
        /// <summary>
        /// Removes a DimensionHierarchyLevelObject to the hierarchy
        /// </summary>
        /// <param name="levelObj">DimensionHierarchyLevelObject to be removed.</param>
        public void RemoveHierarchyLevelObject(ILevelObject levelObj)
        {
            var levelObject = levelObj as DimensionHierarchyLevelObject;

            if (Hierarchy != null && levelObject.Level != null)
            {
                // Removal from Analysis Services happens only when the level is present; the
                // wrapper is removed from HierarchyLevels regardless.
                if (Hierarchy.Levels.Contains(levelObject.Level.ID))
                {
                    Hierarchy.Levels.Remove(levelObject.Level);
                    levelObject.OnAnalyticalComponentRemovedFromParentCollection();
                }
            }

            if (HierarchyLevels.Contains(levelObject)) HierarchyLevels.Remove(levelObject);

            RefreshHierarchyCustomizationType();
        }

        #endregion

        /// <summary>
        /// No standard levels, including an empty hierarchy, makes it custom; standard levels mixed
        /// with custom ones make it combined; otherwise it stays standard.
        /// </summary>
        internal void RefreshHierarchyCustomizationType()
        {
            if (!HierarchyLevels.Any(x => x.CustomizationType == CustomizationType.Standard))
                CustomizationType = CustomizationType.CustomDimHierarchy;
            else
            {
                if (HierarchyLevels.Any(x => x.CustomizationType == CustomizationType.CustomDimHierarchyLevel))
                    CustomizationType = CustomizationType.CombinedDimHierarchy;
                else
                    CustomizationType = CustomizationType.Standard;
            }
        }

        private void ReloadLevelObjectsFromAnalysisHierarchy()
        {
            if (Hierarchy != null)
            {
                HierarchyLevels.Clear();
                foreach (Level level in Hierarchy.Levels)
                {
                    // Custom levels are identified by the description written in Rebuild and are
                    // skipped, since they are restored from the saved customization.
                    if (level.Description == EnumHelper.GetEnumDescription(CustomizationType.CustomDimHierarchyLevel))
                        continue;
                    HierarchyLevels.Add(new DimensionHierarchyLevelObject(level, this));
                }
            }
        }

        #region Public Interface

        #endregion // Interface
    }
}
