/*
 * Wraps an Analysis Services named component and keeps its ID and Name in step with this object's
 * own ID and BI4Name. Setting BI4Name runs OnBI4NameChanged, which rejects the reserved words
 * "name" and "id" and writes the name onto the wrapped component. While ID is still null, it also
 * derives the component ID from the name, then reports the object state as OK. A non-null ID marks
 * the object as added to its parent collection, and the add and remove handlers copy that ID in or
 * clear it. After JSON deserialization, SetPropertiesAfterJsonDeserialization pushes the stored ID
 * and name back onto the component.
 */
using System;
using System.Linq;
using AnalyticalNamedComponent = Microsoft.AnalysisServices.NamedComponent;
using Newtonsoft.Json;
using RenveRex.Model.Enums;
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CustomizationObjectNamedComponentBase : CustomizationObjectModelComponentBase, INamedObject, ICloneable
    {
        [JsonProperty(Order = 4)]
        public string ID
        {
            get => _id;
            set
            {
                _id = value;
                // The notification names IsAddedInParentCollection because that flag is derived
                // from ID being non-null.
                OnPropertyChanged(nameof(IsAddedInParentCollection));
            }
        }
        
        [JsonProperty(Order = 5)]
        public string BI4Name { 
        get => _BI4name;
        set { 
            _BI4name = value;
            // The name handler runs before the change notification, so an exception it throws also
            // skips the notification.
            OnBI4NameChanged(); 
            OnPropertyChanged(nameof(BI4Name));
            }
        }

        [JsonConstructor]
        public CustomizationObjectNamedComponentBase()
        {
        }

        public CustomizationObjectNamedComponentBase(CustomizationType customizationType) : base(customizationType)
        {
        }

        /// <summary>
        /// The as cast yields null when the wrapped component is not a NamedComponent.
        /// </summary>
        [JsonIgnore] public AnalyticalNamedComponent AnalyticalObject =>
            AnalyticalModelComponent != null ? AnalyticalModelComponent as AnalyticalNamedComponent : null;
        [JsonIgnore] public string AnalyticalObjectId => AnalyticalObject?.ID;
        
        [JsonIgnore] public override bool IsAddedInParentCollection => ID != null;
        private string _id;
        private string _BI4name;

        public CustomizationObjectNamedComponentBase(CustomizationType customizationType, System.Collections.Generic.List<int> availableLanguages)
            : base(customizationType, availableLanguages)
        {
        }

        public CustomizationObjectNamedComponentBase(AnalyticalNamedComponent analyticalObject)
        : base(analyticalObject)
        {
            // ID is set before BI4Name so the BI4Name setter sees an existing component ID and
            // does not replace it with one derived from the name.
            ID = analyticalObject.ID;
            BI4Name = analyticalObject.Name;
            CustomizationType = GetObjectCustomizationType();
        }

        /// <summary>
        /// Reassigning the current value re-runs the BI4Name setter, which writes the name onto the
        /// component again and, while ID is null, re-derives the ID.
        /// </summary>
        public virtual void RefreshBI4Name()
        {
            string name = BI4Name;
            BI4Name = name;
        }

        public virtual void OnBI4NameChanged()
        {
            try
            {
                // The check is case-insensitive, so "ID" or "Name" is also rejected. A null name
                // throws NullReferenceException, which the catch below does not handle.
                switch (_BI4name.ToLowerInvariant())
                {
                    // Analytical Component properties are reserved, so names for XML-objects are checked to be unique
                    case "name":
                        throw new ArgumentException("'name' is one of the reserved words.");
                    case "id":
                        throw new ArgumentException("'id' is one of the reserved words.");
                }

                SetAnalyticalObjectName(_BI4name);
                if (ID == null)
                {
                    // Example: "Sales Amount" gives the ID "SalesAmount", or "BI4SalesAmount" when
                    // the type is CustomDimFromOptionField.
                    SetAnalyticalObjectId(_BI4name);
                }
                RefreshObjectState("", objectState: CustomizationObjectState.OK);
            }
            catch (ArgumentException argEx)
            {
                // The rethrow keeps the message and inner exception but starts a new stack trace.
                throw new ArgumentException(argEx.Message, argEx.InnerException);
            }
        }

        /// <summary>
        /// Same steps as OnBI4NameChanged, except that a missing component ID is derived from the
        /// given id instead of from the name.
        /// </summary>
        internal void SetAnalyticalObjectNameOnBI4NameChanged(string id)
        {
            try
            {
                switch (_BI4name.ToLowerInvariant())
                {
                    // Analytical Component properties are reserved, so names for XML-objects are checked to be unique
                    case "name":
                        throw new ArgumentException("'name' is one of the reserved words.");
                    case "id":
                        throw new ArgumentException("'id' is one of the reserved words.");
                }

                SetAnalyticalObjectName(_BI4name);
                if (ID == null)
                {
                    SetAnalyticalObjectId(id);
                }
                RefreshObjectState("", objectState: CustomizationObjectState.OK);
            }
            catch (ArgumentException argEx)
            {
                throw new ArgumentException(argEx.Message, argEx.InnerException);
            }
        }

        /// <summary>
        /// AnalyticalObject must be non-null here, because it is dereferenced without a check.
        /// </summary>
        public virtual void SetPropertiesAfterJsonDeserialization()
        {
            if (ID != null)
                AnalyticalObject.ID = ID;
            AnalyticalObject.Name = BI4Name;
        }

        public virtual void Rebuild()
        {
        }

        private void SetAnalyticalObjectId(string id)
        {
            try
            {
                // Trim removes whitespace only at the ends, and Replace removes only space
                // characters inside. A null id throws NullReferenceException, which is not caught.
                var name = id.Trim().Replace(" ", "");

                if (CustomizationType == CustomizationType.CustomDimFromOptionField)
                    name = "BI4" + name;

                if (AnalyticalObject != null)
                {
                    AnalyticalObject.ID = name;
                }
            }
            catch (InvalidOperationException invEx)
            {
                // This converts the component's InvalidOperationException into an
                // ArgumentException so callers see a single exception type.
                throw new ArgumentException(invEx.Message, invEx.InnerException);
            }
        }

        private void SetAnalyticalObjectName(string name)
        {
            try
            {
                if (AnalyticalObject != null)
                    AnalyticalObject.Name = name;
            }
            catch (InvalidOperationException invEx)
            {
                throw new ArgumentException(invEx.Message, invEx.InnerException);
            }
        }

        public string GenerateNamedObjectId()
        {
            return AnalyticalObjectId;
        }

        protected internal override string GenerateDefaultCaptionValue(int langCode)
        {
            // Trace: a non-empty translation is returned as is. A missing key, a null or empty
            // translation, or null Translations falls back to BI4Name, or to "" when BI4Name is
            // null.
            string langCaption = null;
            if (Translations != null && !Translations.TryGetValue(langCode, out langCaption))
                langCaption = BI4Name != null ? BI4Name : string.Empty;
            if (langCaption == null || langCaption == string.Empty)
                langCaption = BI4Name != null ? BI4Name : string.Empty;

            return langCaption;
        }

        public override string GenerateDefaultCaptionValue()
        {
            return BI4Name;
        }

        #region Translation methods
        public virtual void OnAnalyticalComponentAddedInParentCollection()
        {
            // This picks up the ID the component received when it was added, which makes
            // IsAddedInParentCollection true.
            ID = AnalyticalObjectId; // in case we add object present in parent collection
        }

        public virtual void OnAnalyticalComponentRemovedFromParentCollection()
        {
            // ID is cleared first so that RefreshBI4Name derives the component ID from the name
            // again.
            ID = null;
            RefreshBI4Name();
        }
        #endregion

        private CustomizationType GetObjectCustomizationType()
        {
            if (AnalyticalModelComponent != null)
            {
                var description = (AnalyticalModelComponent as AnalyticalNamedComponent).Description;
                // The description is matched against each enum value's description. When nothing
                // matches, FirstOrDefault returns the enum's zero value.
                if (description == null) return CustomizationType.Standard;

                return Enum.GetValues(typeof(CustomizationType))
                    .Cast<CustomizationType>()
                    .FirstOrDefault(e => Enums.EnumHelper.GetEnumDescription(e) == description);
            } 
            return CustomizationType.Standard;
        }

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares its reference-type fields
            // with the original.
            return MemberwiseClone();
        }
    }
}
