/*
 * Wraps a named Analysis Services tabular object (model, table, measure, column, hierarchy or
 * level) and keeps a separate name, BI4Name, which is validated and pushed onto the wrapped object
 * whenever it is assigned. Assigning BI4Name runs OnBI4NameChanged, which records a valid or
 * invalid state and, when the name is valid, writes the trimmed name to the analytical object.
 * Rebuild, RebuildPbiXmla and SetPropertiesAfterJsonDeserialization reapply a description that
 * depends on the type, plus an annotation holding the customization type. The added and removed
 * hooks flip IsAddedInParentCollection; the flag changes cube dimension descriptions, and removal
 * runs the name assignment again.
 */
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;


namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CustomizationNamedMetadataObject : CustomizationMetadataObject, INamedObject
    {
        #region PROPERTIES
        /// <summary>
        /// Proprietà che rappresenta il nome dell'oggetto. Viene copiata nella proprietà Name dell'oggetto Analitico.
        /// </summary>
        private string _bi4name;
        /// <summary>
        /// Assignment stores the raw value even when it is invalid, then validates and applies it,
        /// then raises the change notification, so listeners see a state that has already been
        /// refreshed.
        /// </summary>
        public string BI4Name
        {
            get { return _bi4name; }
            set
            {
                _bi4name = value;
                OnBI4NameChanged();
                OnPropertyChanged("BI4Name");
            }
        }

        /// <summary>
        /// Valorizzata dalla NamedMetadataCollection, indica se l'oggetto è inserito nella proprietà AnalyticalMetadataObject di una collezione.
        /// </summary>
        protected bool _isAddedInParentCollection;
        /// <summary>
        /// Runtime-only flag that is not serialized; a deserialized object starts with false until
        /// the added hook runs.
        /// </summary>
        [JsonIgnore]
        public bool IsAddedInParentCollection
        {
            get { return _isAddedInParentCollection; }
        }
        #endregion


        #region ANALYTICAL OBJECT
        /// <summary>
        /// Null when the wrapped object is not a NamedMetadataObject, in which case
        /// SetAnalyticalObjectName skips the name assignment.
        /// </summary>
        [JsonIgnore]
        public NamedMetadataObject AnalyticalObject
        {
            get { return AnalyticalMetadataObject as NamedMetadataObject; }
        }
        #endregion


        #region CONSTRUCTORS AND METHODS

        [JsonConstructor]
        public CustomizationNamedMetadataObject() : base()
        {
        }

        public CustomizationNamedMetadataObject(CustObjType customizationType) 
            : base(customizationType)
        {
        }

        public CustomizationNamedMetadataObject (CustObjType customizationType, List<int> availableLanguages)
            : base(customizationType, availableLanguages)
        {
        }

        public CustomizationNamedMetadataObject(NamedMetadataObject namedMetadataObject) : base(namedMetadataObject)
        {
            // Assigning through the property runs validation and, when the name is valid, writes
            // the trimmed name to AnalyticalObject.
            BI4Name = namedMetadataObject.Name;
        }

        /// <summary>
        /// Metodo fondamentale che stabilisce come un oggetto deve settare le proprie properties analitiche a seguito della de-serializzazione di una CustomizationModel.
        /// </summary>
        public virtual void SetPropertiesAfterJsonDeserialization()
        {
            //****************************************************************************
            //N.B.: L'ORDINE IN CUI SONO ISTRUITE LE SEGUENTI ISTRUZIONI E' IMPORTANTISSIMO
            AnalyticalObject.Name = BI4Name;
            // The name above is written directly, skipping the validation, trimming and state
            // refresh of the BI4Name setter, and that line needs AnalyticalObject to be non-null.
            SetAnalyticalObjectDescription();
            SetAnalyticalObjectAnnotation();
            //****************************************************************************
        }

        /// <summary>
        /// Reapplies only the description and annotation; the calculation group override rebuilds
        /// its table from JSON first and then calls this.
        /// </summary>
        public virtual void Rebuild()
        {
            SetAnalyticalObjectDescription();
            SetAnalyticalObjectAnnotation();
        }

        /// <summary>
        /// Same two steps as Rebuild, but a separate virtual entry point that subclasses can
        /// override independently of Rebuild.
        /// </summary>
        public virtual void RebuildPbiXmla()
        {
            SetAnalyticalObjectDescription();
            SetAnalyticalObjectAnnotation();
        }


        /// <summary>
        /// Reassigns the current value so the setter runs validation again, pushes the name to the
        /// analytical object again and raises the change notification.
        /// </summary>
        public void RefreshBI4Name()
        {
            var temp = BI4Name;
            BI4Name = temp;
        }


        /// <summary>
        /// Returns true only when the name passes validation and has been applied; the calculation
        /// group override calls this first and then adds a duplicate check. A valid " Sales " gives
        /// the analytical object "Sales", while BI4Name keeps the spaces.
        /// </summary>
        public virtual bool OnBI4NameChanged()
        {
            try
            {    
                string errorMessage = null;
                // On failure the analytical object keeps its previous name, and the state is
                // marked invalid with the validator's message.
                if (!TabularValidators.CheckEmptyName(_bi4name, out errorMessage))
                {
                    RefreshObjectState(errorMessage, CustomizationObjectState.Bad_Invalid);
                    return false;
                }
                else
                {
                    // A name the analytical object rejects arrives here as an ArgumentException
                    // from SetAnalyticalObjectName and is caught below as an invalid state.
                    SetAnalyticalObjectName(_bi4name);
                    RefreshObjectState("", CustomizationObjectState.OK);
                    return true;
                }
            }
            catch (ArgumentException ex)
            {
                RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Invalid);
                return false;
            }
        }


        /// <summary>
        /// Uses the translation for langCode when one exists and is not whitespace, and otherwise
        /// falls back to BI4Name; for example, a stored translation of "  " yields BI4Name.
        /// </summary>
        protected internal override string GenerateDefaultCaptionValue(int langCode)
        {
            string caption = null;
            if (Translations.TryGetValue(langCode, out caption))
            {
                if (!string.IsNullOrWhiteSpace(caption))
                    return caption;
            }
            return BI4Name;
        }


        /// <summary>
        /// Only sets the flag; while it is true, cube dimension descriptions append the dimension
        /// id.
        /// </summary>
        public virtual void OnAnalyticalComponentAddedInParentCollection()
        {
            _isAddedInParentCollection = true;
        }


        /// <summary>
        /// Clears the flag, then runs the name assignment again, so validation and any override's
        /// checks are evaluated again for the object now outside the collection.
        /// </summary>
        public virtual void OnAnalyticalComponentRemovedFromParentCollection()
        {
            _isAddedInParentCollection = false;
            RefreshBI4Name();
        }


        /// <summary>
        /// Writes a Description onto the analytical object, chosen by CustomizationType. Types not
        /// listed in the switch leave the description untouched, and each cast assumes the
        /// analytical object has the matching tabular type.
        /// </summary>
        protected internal void SetAnalyticalObjectDescription()
        {
            if (AnalyticalMetadataObject != null)
            {
                switch (CustomizationType)
                {
                    case CustObjType.BI4Model:
                        (AnalyticalMetadataObject as Microsoft.AnalysisServices.Tabular.Model).Description = EnumHelper.GetEnumDescription(CustomizationType);
                        break;
                    case CustObjType.BI4Fact:
                    case CustObjType.BI4DimFromField:
                    case CustObjType.BI4DimFromOtherColumn:
                    case CustObjType.BI4DimFromOptionField:
                    case CustObjType.BI4DimFromMultipleTables:
                    case CustObjType.BI4DimFromTable:
                    case CustObjType.FrameworkDimDate:
                    case CustObjType.GlobalDimension:
                    case CustObjType.FrameworkDimCompany:
                    case CustObjType.BI4DimFromCalculationGroup:
                        (AnalyticalMetadataObject as Table).Description = EnumHelper.GetEnumDescription(CustomizationType);
                        break;
                    case CustObjType.BI4CubeDimFromField:
                    case CustObjType.BI4CubeDimFromOtherColumn:
                    case CustObjType.BI4CubeDimFromOptionField:
                    case CustObjType.BI4CubeDimFromMultipleTables:
                    case CustObjType.BI4CubeDimFromTable:
                    case CustObjType.BI4CubeDimCustom:
                    case CustObjType.GlobalCubeDimension:
                        // Cube dimensions carry a composite description: the type description,
                        // followed by a pipe and the dimension object's id while the object is
                        // added to a parent collection and has a dimension object. For example, a
                        // description "D" and an id "X" give "D|X".
                        string desc = EnumHelper.GetEnumDescription(CustomizationType);
                        if (IsAddedInParentCollection && (this as CubeDimensionBase).DimensionObject != null)
                            desc = desc + "|" + (this as CubeDimensionBase).DimensionObject.GenerateNamedObjectId();
                        (AnalyticalMetadataObject as Table).Description = desc;
                        break;
                    case CustObjType.BI4BaseMeasure:
                    case CustObjType.BI4CustomMeasure:
                    case CustObjType.BI4DaxMeasure:
                        // Measures use their expression instead of a type description: DAX
                        // measures use their Expression, custom measures their SQL view
                        // expression, and any other measure an empty string.
                        string measureExpression = string.Empty;
                        if (this is DaxMeasureObject)
                            measureExpression = (this as DaxMeasureObject).Expression;
                        else if (this is CustomMeasureObject)
                            measureExpression = (this as CustomMeasureObject).CustomSqlViewExpression;
                        (AnalyticalMetadataObject as Measure).Description = measureExpression;
                        break;
                    case CustObjType.BI4KeyAttribute:
                    case CustObjType.BI4BaseAttribute:
                    case CustObjType.BI4CustomAttribute:
                        (AnalyticalMetadataObject as DataColumn).Description = EnumHelper.GetEnumDescription(CustomizationType);
                        break;
                    case CustObjType.BI4Hierarchy:
                        (AnalyticalMetadataObject as Hierarchy).Description = EnumHelper.GetEnumDescription(CustomizationType);
                        break;
                    case CustObjType.BI4Level:
                        (AnalyticalMetadataObject as Level).Description = EnumHelper.GetEnumDescription(CustomizationType);
                        break;
                }
            }
        }


        /// <summary>
        /// Finds the annotation named after the CustType annotation type, or creates and adds it,
        /// then sets its value to the CustomizationType description. Looking it up first means
        /// repeated rebuilds reuse the existing annotation instead of adding another.
        /// </summary>
        protected internal void SetAnalyticalObjectAnnotation()
        {
            if (AnalyticalMetadataObject != null)
            {
                var annoName = EnumHelper.GetEnumDescription(BI4AnnotationType.CustType);
                Annotation annotation = null;

                switch (CustomizationType)
                {
                    case CustObjType.BI4Model:
                        annotation = (AnalyticalMetadataObject as Microsoft.AnalysisServices.Tabular.Model).Annotations.FirstOrDefault(x => x.Name == annoName);
                        if (annotation == null)
                        {
                            annotation = new Annotation { Name = annoName };
                            (AnalyticalMetadataObject as Microsoft.AnalysisServices.Tabular.Model).Annotations.Add(annotation);
                        }
                        break;
                    case CustObjType.BI4Fact:
                    case CustObjType.BI4CubeDimFromField:
                    case CustObjType.BI4CubeDimFromOptionField:
                    case CustObjType.BI4CubeDimFromMultipleTables:
                    case CustObjType.BI4CubeDimFromTable:
                    case CustObjType.BI4CubeDimCustom:
                    case CustObjType.BI4DimFromField:
                    case CustObjType.BI4DimFromOtherColumn:
                    case CustObjType.BI4DimFromOptionField:
                    case CustObjType.BI4DimFromMultipleTables:
                    case CustObjType.BI4DimFromTable:
                    case CustObjType.FrameworkDimDate:
                    case CustObjType.GlobalDimension:
                    case CustObjType.GlobalCubeDimension:
                    case CustObjType.FrameworkDimCompany:
                    case CustObjType.BI4DimFromCalculationGroup:
                        annotation = (AnalyticalMetadataObject as Table).Annotations.FirstOrDefault(x => x.Name == annoName);
                        if (annotation == null)
                        {
                            annotation = new Annotation { Name = annoName };
                            (AnalyticalMetadataObject as Table).Annotations.Add(annotation);
                        }
                        break;
                    // Same find-or-create step as the table cases, plus the source table
                    // annotation hook, which no other case in this switch calls.
                    case CustObjType.BI4CubeDimFromOtherColumn:
                        annotation = (AnalyticalMetadataObject as Table).Annotations.FirstOrDefault(x => x.Name == annoName);
                        if (annotation == null)
                        {
                            annotation = new Annotation { Name = annoName };
                            (AnalyticalMetadataObject as Table).Annotations.Add(annotation);
                        }
                        SetCalcTableSourceTableAnnotation();
                        break;
                    case CustObjType.BI4BaseMeasure:
                    case CustObjType.BI4CustomMeasure:
                    case CustObjType.BI4DaxMeasure:
                        annotation = (AnalyticalMetadataObject as Measure).Annotations.FirstOrDefault(x => x.Name == annoName);
                        if (annotation == null)
                        {
                            annotation = new Annotation { Name = annoName };
                            (AnalyticalMetadataObject as Measure).Annotations.Add(annotation);
                        }
                        break;
                    case CustObjType.BI4KeyAttribute:
                    case CustObjType.BI4BaseAttribute:
                    case CustObjType.BI4CustomAttribute:
                        annotation = (AnalyticalMetadataObject as DataColumn).Annotations.FirstOrDefault(x => x.Name == annoName);
                        if (annotation == null)
                        {
                            annotation = new Annotation { Name = annoName };
                            (AnalyticalMetadataObject as DataColumn).Annotations.Add(annotation);
                        }
                        break;
                    case CustObjType.BI4Hierarchy:
                        annotation = (AnalyticalMetadataObject as Hierarchy).Annotations.FirstOrDefault(x => x.Name == annoName);
                        if (annotation == null)
                        {
                            annotation = new Annotation { Name = annoName };
                            (AnalyticalMetadataObject as Hierarchy).Annotations.Add(annotation);
                        }
                        break;
                    case CustObjType.BI4Level:
                        annotation = (AnalyticalMetadataObject as Level).Annotations.FirstOrDefault(x => x.Name == annoName);
                        if (annotation == null)
                        {
                            annotation = new Annotation { Name = annoName };
                            (AnalyticalMetadataObject as Level).Annotations.Add(annotation);
                        }
                        break;
                    // Other types get no type annotation, but the area name hook below still runs.
                    default:
                        break;
                }

                if (annotation != null)
                    annotation.Value = EnumHelper.GetEnumDescription(CustomizationType);

                // Runs for every type once an analytical object exists; it is an empty hook in
                // this class.
                SetAnalyticalObjectAreaNameAnnotation();
            }
        }


        /// <summary>
        /// Extension point that does nothing here.
        /// </summary>
        protected virtual void SetAnalyticalObjectAreaNameAnnotation()
        { }


        protected virtual void SetCalcTableSourceTableAnnotation()
        { }


        /// <summary>
        /// Returns the name passed through RemoveWhiteSpaces, or an empty string when BI4Name is
        /// null; cube dimension descriptions embed this value.
        /// </summary>
        public virtual string GenerateNamedObjectId()
        {
            return BI4Name != null ?  BI4Name.RemoveWhiteSpaces() : string.Empty;
        }

        #endregion



        #region PRIVATE METHODS

        /// <summary>
        /// Trims the name before assigning it, and turns InvalidOperationException into
        /// ArgumentException, the type OnBI4NameChanged catches, so a rejected name becomes an
        /// invalid state instead of propagating.
        /// </summary>
        private void SetAnalyticalObjectName(string name)
        {
            try
            {
                if (AnalyticalObject != null)
                    AnalyticalObject.Name = name.Trim();
            }
            catch (System.InvalidOperationException iex)
            {
                throw new ArgumentException(iex.Message, iex.InnerException);
            }
        }

        /// <summary>
        /// Returns BI4Name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return BI4Name;
        }


        #endregion

    }
}
