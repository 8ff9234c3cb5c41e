/*
 * Base for customization objects that wrap an Analysis Services ModelComponent. It holds the
 * customization type, which raises a change notification, the wrapped component, and a
 * Translations dictionary keyed by language code. Constructors either start empty, seed languages
 * through AddNewLanguage, or adopt an existing component and copy its captions into Translations.
 * CreateDefaultAnalyticalObject turns a type-name string into a new empty AMO object; subclass
 * constructors use it to create their counterpart.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CustomizationObjectModelComponentBase : MetadataObjectCore
    {
        private CustomizationType _customizationType;
        /// <summary>
        /// The object's type.
        /// </summary>
        [JsonProperty(Order = 1)]
        public CustomizationType CustomizationType
        {
            get { return _customizationType; }
            // The notification is raised on every assignment, even when the value does not change.
            set
            {
                _customizationType = value;
                OnPropertyChanged("CustomizationType");
            }
        }
        /// <summary>
        /// The analytical object's equivalent in the analytical model core.
        /// </summary>
        [JsonIgnore]
        public ModelComponent AnalyticalModelComponent { get; set; }
        /// <summary>
        /// Specifies if the element was added directly in a collection of its direct parent
        /// </summary>
        [JsonIgnore]
        public virtual bool IsAddedInParentCollection { get { return false; } }

        /// <summary>
        /// Unlike the other constructors, this one does not create Translations.
        /// </summary>
        [JsonConstructor]
        public CustomizationObjectModelComponentBase() : base() { }
        public CustomizationObjectModelComponentBase(CustomizationType customizationType)
        {
            CustomizationType = customizationType;
            Translations = new Dictionary<int, string>();
        }
        public CustomizationObjectModelComponentBase(CustomizationType customizationType, List<int> availableLanguages)
        {
            CustomizationType = customizationType;
            Translations = new Dictionary<int, string>();
            // A null list leaves Translations empty. Otherwise each language code is added through
            // AddNewLanguage, in list order.
            if (availableLanguages != null)
            {
                foreach (var vItem in availableLanguages)
                    AddNewLanguage(vItem);
            }
        }
        /// <summary>
        /// Translations must exist before the copy below, which calls Add on it. CustomizationType
        /// is not set here, so it keeps the enum's default value.
        /// </summary>
        public CustomizationObjectModelComponentBase(ModelComponent modelComponent)
        {
            Translations = new Dictionary<int, string>();
            AnalyticalModelComponent = modelComponent;

            InitializeTranslationsFromAnalyticalComponent();
        }
        internal virtual void InitializeTranslationsFromAnalyticalComponent()
        {
            if (AnalyticalModelComponent != null)
            {
                // The branches compare exact runtime types, so a subclass of any listed AMO type
                // matches none of them. A component of an unlisted type also leaves Translations
                // empty. Dictionary.Add throws if a language already has an entry, for example
                // when a caller adds languages before this runs.
                var vType = AnalyticalModelComponent.GetType();

                if (vType == typeof(Cube))
                {
                    foreach (Translation vTranslation in (AnalyticalModelComponent as Cube).Translations)
                    {
                        Translations.Add(vTranslation.Language, vTranslation.Caption);
                    }
                }
                else if (vType == typeof(MeasureGroup))
                {
                    foreach (Translation vTranslation in (AnalyticalModelComponent as MeasureGroup).Translations)
                    {
                        Translations.Add(vTranslation.Language, vTranslation.Caption);
                    }
                }
                else if (vType == typeof(Measure))
                {
                    foreach (Translation vTranslation in (AnalyticalModelComponent as Measure).Translations)
                    {
                        Translations.Add(vTranslation.Language, vTranslation.Caption);
                    }
                }
                else if (vType == typeof(CubeDimension))
                {
                    foreach (Translation vTranslation in (AnalyticalModelComponent as CubeDimension).Translations)
                    {
                        Translations.Add(vTranslation.Language, vTranslation.Caption);
                    }
                }
                else if (vType == typeof(CalculationProperty))
                {
                    foreach (Translation vTranslation in (AnalyticalModelComponent as CalculationProperty).Translations)
                    {
                        Translations.Add(vTranslation.Language, vTranslation.Caption);
                    }
                }

                else if (vType == typeof(Dimension))
                {
                    foreach (Translation vTranslation in (AnalyticalModelComponent as Dimension).Translations)
                    {
                        Translations.Add(vTranslation.Language, vTranslation.Caption);
                    }
                }
                else if (vType == typeof(DimensionAttribute))
                {
                    foreach (Translation vTranslation in (AnalyticalModelComponent as DimensionAttribute).Translations)
                    {
                        Translations.Add(vTranslation.Language, vTranslation.Caption);
                    }
                }
                else if (vType == typeof(Hierarchy))
                {
                    foreach (Translation vTranslation in (AnalyticalModelComponent as Hierarchy).Translations)
                    {
                        Translations.Add(vTranslation.Language, vTranslation.Caption);
                    }
                }
                else if (vType == typeof(Level))
                {
                    foreach (Translation vTranslation in (AnalyticalModelComponent as Level).Translations)
                    {
                        Translations.Add(vTranslation.Language, vTranslation.Caption);
                    }
                }
            }
        }
        /// <summary>
        /// Subclasses override this to supply the caption used when a translation is empty. The
        /// base gives "".
        /// </summary>
        public virtual string GenerateDefaultCaptionValue()
        {
            return string.Empty;
        }

        protected override void CreateDefaultAnalyticalObject(string type)
        {
            // Most keys are nameof the AMO class. The hierarchy and level cases use the literal
            // keys "DimensionHierarchy" and "DimensionHierarchyLevel" instead, so callers must
            // pass those exact strings. An unmatched string leaves AnalyticalModelComponent
            // unchanged.
            switch (type)
            {
                case nameof(Cube):
                    AnalyticalModelComponent = new Cube();
                    break;
                case nameof(MeasureGroup):
                    AnalyticalModelComponent = new MeasureGroup();
                    break;
                case nameof(Measure):
                    AnalyticalModelComponent = new Measure();
                    break;
                case nameof(Dimension):
                    AnalyticalModelComponent = new Dimension();
                    break;
                case nameof(CubeDimension):
                    AnalyticalModelComponent = new CubeDimension();
                    break;
                case nameof(DimensionAttribute):
                    AnalyticalModelComponent = new Microsoft.AnalysisServices.DimensionAttribute();
                    break;
                case "DimensionHierarchy":
                    AnalyticalModelComponent = new Hierarchy();
                    break;
                case "DimensionHierarchyLevel":
                    AnalyticalModelComponent = new Level();
                    break;
                case nameof(CalculationProperty):
                    AnalyticalModelComponent = new CalculationProperty();
                    break;
            }
        }

        public string CustomizationObjectDescription()
        {
            // Returns the description text of the CustomizationType value, as produced by the
            // GetEnumDescription extension.
            return CustomizationType.GetEnumDescription();
        }
    }
}
