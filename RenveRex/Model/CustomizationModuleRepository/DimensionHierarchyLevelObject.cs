using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Object that represents a hierarchy level. Its role is to ease the customization process when the user whants to 
    /// add a level to a hierarchy having the ability to instantly apply any changes performed.
    /// </summary>
    public class DimensionHierarchyLevelObject : CustomizationObjectNamedComponentBase,
        ILevelObject
    {
        #region Public Properties
        /// <summary>
        /// Set only by the custom-level constructor; it allows the placeholder name to be replaced
        /// by the source attribute name.
        /// </summary>
        private bool _isNew;
        private DimensionAttributeObject _sourceAttributeObject;
        /// <summary>
        /// Gets or sets the source attribute object of the Hierarchy level.
        /// </summary>
        public DimensionAttributeObject SourceAttributeObject
        {
            get
            {
                return _sourceAttributeObject;
            }
            set
            {
                _sourceAttributeObject = value;
                // Assigning the source attribute also updates the Analysis Services level and the
                // customization type.
                SetAnalyticalSourceAttribute();
                OnPropertyChanged("SourceAttributeObject");
            }
        }

        public DimensionHierarchyObject Parent { get; set; }

        /// <summary>
        /// Level Hide member if. See <see cref="HideIfValue">HideIfValue</see>
        /// </summary>
        public HideIfValue LevelHideMemberIf
        {
            get
            {
                return _levelhideMemberIf;
            }
            set
            {
                _levelhideMemberIf = value;
                SetLevelHideMemberIf();
                OnPropertyChanged("LevelHideMemberIf");
            }
        }

        [JsonIgnore]
        public Level Level
        {
            get
            {
                return AnalyticalObject != null ? AnalyticalObject as Level : null;
            }
        }
        #endregion

        #region Internal Fields

        private HideIfValue _levelhideMemberIf = HideIfValue.Never;

        #endregion


        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        public DimensionHierarchyLevelObject()
        {

            CreateDefaultAnalyticalObject("DimensionHierarchyLevel");
        }

        /// <summary>
        /// Hierarchy Level object constructor for IXRIBEX Custom Hierarchy Level
        /// </summary>
        public DimensionHierarchyLevelObject(DimensionHierarchyObject parentHierarchyObject) : base(CustomizationType.CustomDimHierarchyLevel)
        {
            Parent = parentHierarchyObject;

            int i = parentHierarchyObject.HierarchyLevels.Count + 1;
            CreateDefaultAnalyticalObject("DimensionHierarchyLevel");

            BI4Name = string.Empty;
            // Same naming scheme as hierarchies: "BI4Level" plus a counter from the level count
            // plus one, advanced until NameState is OK.
            while (NameState != CustomizationObjectState.OK)
            {
                BI4Name = "BI4Level" + i;
                i++;
            }

            InitializeLanguagesFromParentComponentObject(parentHierarchyObject);
            _isNew = true;
        }

        /// <summary>
        /// Constructor based on an analysis service existing level object. 
        /// Uses this constructor to gather metadata from analysis services objects defined by the user outside the scope of the addin
        /// </summary>
        /// <param name="level">System.Analysis.Level level object</param>
        public DimensionHierarchyLevelObject(Level level, DimensionHierarchyObject parentHierarchyObject) : base(level)
        {
            Parent = parentHierarchyObject;
            LevelHideMemberIf = level.HideMemberIf;
            // The source attribute is looked up by ID among the grandparent dimension's
            // attributes; if none matches, it stays null. The backing field is set so the Analysis
            // Services level is not rewritten.
            var attObj = Parent.Parent.DimensionAttributes.FirstOrDefault(x => x.AnalyticalObjectId == level.SourceAttributeID);
            if (attObj != null)
                this._sourceAttributeObject = attObj;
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

            SetAnalyticalSourceAttribute();
        }

        /// <summary>
        /// Method called when the IXRIBEX Name for hierarchy level has changed.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            try
            {
                base.OnBI4NameChanged();
            }
            catch (ArgumentException ex)
            {
                RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }

            // As for hierarchies, the duplicate check only applies before the level is added to
            // the hierarchy.
            if (!IsAddedInParentCollection)
            {
                // CanAddLevelToHierarchy may return null or an empty string on success, so both
                // are treated as success.
                var error = Parent.CanAddLevelToHierarchy(Level);
                if (!string.IsNullOrEmpty(error))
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
        /// Test if the level respects all the required conditions for a successful creation.
        /// </summary>
        /// <returns>True if all the requirements are respected. If one of the conditions is not respected, the method returns false</returns>
        public bool IsLevelOkStructured()
        {
            //Source Attribute is required in the DimensionHierarchyLevelObject
            if (IsAddedInParentCollection)
            {
                if (NameState != CustomizationObjectState.OK)
                    return false;

                // A level in the hierarchy must have a source attribute.
                if (SourceAttributeObject == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the level taking into account the changes on all the buffered commands 
        /// </summary>
        public new void Rebuild()
        {
            //refresh description
            if (CustomizationType == CustomizationType.Standard)
                Level.Description = null;
            else
                Level.Description = EnumHelper.GetEnumDescription(CustomizationType);

            RebuildTranslations();
        }

        public override string GenerateDefaultCaptionValue()
        {
            // A level still carrying its placeholder "BI4Level" name gets "(Empty)" as its default
            // caption.
            if (BI4Name.StartsWith("BI4Level"))
                return "(Empty)";
            return BI4Name;
        }

        #endregion

        #region Internal methods


        internal void SetAnalyticalSourceAttribute()
        {
            if (Level != null)
            {
                if (SourceAttributeObject != null)
                {
                    Level.SourceAttribute = SourceAttributeObject.DimensionAttribute;
                    // A level built on a custom attribute is itself custom; on a standard
                    // attribute it is standard.
                    if (SourceAttributeObject.CustomizationType == CustomizationType.CustomDimAttribute
                        || SourceAttributeObject.CustomizationType == CustomizationType.CustomDimAttributeCustom)
                        CustomizationType = CustomizationType.CustomDimHierarchyLevel;
                    else
                        CustomizationType = CustomizationType.Standard;

                    // Only a new level still holding its placeholder name takes the attribute
                    // name, so a name the user typed is kept.
                    if (_isNew && BI4Name!=null && BI4Name.StartsWith("BI4Level"))
                    {
                        BI4Name = SourceAttributeObject.BI4Name;
                        RefreshBI4Name();
                    }
                }
                else
                {
                    // Clearing the source attribute also resets the level to standard.
                    Level.SourceAttribute = null;
                    CustomizationType = CustomizationType.Standard;
                }
            }
        }

        public void OnSourceAttributeObjectChanged()
        {
            if (SourceAttributeObject == null)
                BI4Name = string.Empty;
            else
                BI4Name = SourceAttributeObject.BI4Name;
        }

        private void SetLevelHideMemberIf()
        {
            if (Level != null)
                Level.HideMemberIf = this.LevelHideMemberIf;
        }
        #endregion


        #region Interface

        #endregion // Interface

        internal override void RebuildTranslations()
        {
            if (Level != null && Translations != null)
            {
                Level.Translations.Clear();
                foreach (var tr in Translations)
                {
                    // Empty captions fall back to a default caption, using the data source's
                    // default language when the dimension chain up to it is present.
                    if (tr.Value != null && tr.Value != String.Empty)

                        Level.Translations.Add(tr.Key, tr.Value);
                    else if (Parent != null && Parent.Parent != null && Parent.Parent.Parent != null && Parent.Parent.Parent.CustomizationDataSource != null)
                        Level.Translations.Add(tr.Key, GenerateDefaultCaptionValue(Parent.Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage));
                    else
                        Level.Translations.Add(tr.Key, GenerateDefaultCaptionValue());
                }
            }
        }
    }
}
