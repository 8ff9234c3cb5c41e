/*
 * Wraps one Analysis Services Tabular object (model, table, measure, column, hierarchy or level)
 * together with per-language captions keyed by LCID in the inherited Translations dictionary. The
 * customization kind is stored on the Tabular object itself as its Description. Building from a
 * CustObjType creates an object and writes that enum value's description into it. Building from an
 * existing Tabular object reads the Description back and matches it against each CustObjType's
 * description. RebuildTranslations and CopyTranslationsToModelCulturesObjectTranslations then push
 * each stored caption into the matching culture of the parent model as a Caption translation,
 * adding it or overwriting it.
 */
using System;
using System.Collections.Generic;
using AM=Microsoft.AnalysisServices.Tabular;
using System.Linq;
using RenveRex.Model.Enums;
using Newtonsoft.Json;
using Core = RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility;
using System.Globalization;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CustomizationMetadataObject : Core.MetadataObjectCore
    {
        /// <summary>
        /// Kind of customization; on objects wrapped from a Tabular object it is recovered from
        /// that object's Description, so it only survives a round trip when a matching description
        /// was written.
        /// </summary>
        public CustObjType CustomizationType { get; set; }

        //Analytical object customized
        [JsonIgnore]
        public AM.MetadataObject AnalyticalMetadataObject { get; set; }

        /// <summary>
        /// Used by JSON deserialization and sets nothing itself; because AnalyticalMetadataObject
        /// is excluded from JSON it stays null until assigned, and RebuildTranslations does nothing
        /// until then.
        /// </summary>
        [JsonConstructor]
        public CustomizationMetadataObject()
        {
        }

        /// <summary>
        /// Starts with an empty translation set and a fresh Tabular object for the given kind; a
        /// kind with no case in the switch leaves AnalyticalMetadataObject null.
        /// </summary>
        public CustomizationMetadataObject(CustObjType customizationType)
        {
            // Must be set before CreateDefaultAnalyticalObject, which reads this property rather
            // than its argument to get the description it writes into the new object.
            this.CustomizationType = customizationType;
            this.Translations = new Dictionary<int, string>();

            CreateDefaultAnalyticalObject(customizationType);
        }

        /// <summary>
        /// Chains to the kind-only constructor first so Translations exists before AddNewLanguage
        /// runs for each entry; a null list adds nothing, and entries are passed in order with
        /// repeats kept.
        /// </summary>
        public CustomizationMetadataObject(CustObjType customizationType, List<int> availableLanguages) : this(customizationType)
        {
            if (availableLanguages != null)
            {
                foreach (int language in availableLanguages)
                    AddNewLanguage(language);
            }
        }

        /// <summary>
        /// Wraps an existing Tabular object and derives the kind from its Description; Translations
        /// starts empty and is not filled from the model's cultures.
        /// </summary>
        public CustomizationMetadataObject(AM.MetadataObject metadataObject)
        {
            this.Translations = new Dictionary<int, string>();
            // Assigned before GetObjectCustomizationType because that method tests this property,
            // not its argument, for null; in this order the test amounts to checking
            // metadataObject.
            this.AnalyticalMetadataObject = metadataObject;
            this.CustomizationType = GetObjectCustomizationType(metadataObject);
        }

        /// <summary>
        /// Creates a bare Tabular object from a type name such as "Table"; unlike the CustObjType
        /// overload it writes no Description, and an unknown name leaves AnalyticalMetadataObject
        /// as it was.
        /// </summary>
        protected override void CreateDefaultAnalyticalObject(string type)
        {
            switch (type)
            {
                case "Model":
                    AnalyticalMetadataObject = new AM.Model();
                    break;
                case "Table":
                    AnalyticalMetadataObject = new AM.Table();
                    break;
                case "Hierarchy":
                    AnalyticalMetadataObject = new AM.Hierarchy();
                    break;
                case "Level":
                    AnalyticalMetadataObject = new AM.Level();
                    break;
                case "Measure":
                    AnalyticalMetadataObject = new AM.Measure();
                    break;
                case "DataColumn":
                    AnalyticalMetadataObject = new AM.DataColumn();
                    break;
                case "CalculatedColumn":
                    AnalyticalMetadataObject = new AM.CalculatedColumn();
                    break;
                case "CalculatedTableColumn":
                    AnalyticalMetadataObject = new AM.CalculatedTableColumn();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps each kind to the Tabular class that represents it, e.g. BI4Hierarchy gives an
        /// AM.Hierarchy whose Description is the enum description of BI4Hierarchy, which
        /// GetObjectCustomizationType later matches to recover the kind.
        /// </summary>
        protected internal void CreateDefaultAnalyticalObject(CustObjType customizationType)
        {
            switch (customizationType)
            {
                case CustObjType.BI4Model:
                    AnalyticalMetadataObject = new AM.Model();
                    (AnalyticalMetadataObject as AM.Model).Description = Enums.EnumHelper.GetEnumDescription(CustomizationType);
                    break;

                case CustObjType.BI4Fact:
                case CustObjType.BI4CubeDimFromField:
                case CustObjType.BI4CubeDimFromOtherColumn:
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
                case CustObjType.ManualDimension:
                case CustObjType.GlobalDimension:
                case CustObjType.GlobalCubeDimension:
                case CustObjType.FrameworkDimCompany:
                case CustObjType.BI4DimFromCalculationGroup:
                    AnalyticalMetadataObject = new AM.Table();
                    (AnalyticalMetadataObject as AM.Table).Description = Enums.EnumHelper.GetEnumDescription(CustomizationType);
                    break;

                // Measures get no Description here, so wrapping such a measure again through the
                // Tabular-object constructor yields Standard unless other code sets one.
                case CustObjType.BI4BaseMeasure:
                case CustObjType.BI4CustomMeasure:
                case CustObjType.BI4DaxMeasure:
                    AnalyticalMetadataObject = new AM.Measure();
                    break;

                case CustObjType.BI4KeyAttribute:
                case CustObjType.BI4BaseAttribute:
                case CustObjType.BI4CustomAttribute:
                    AnalyticalMetadataObject = new AM.DataColumn();
                    (AnalyticalMetadataObject as AM.DataColumn).Description = Enums.EnumHelper.GetEnumDescription(CustomizationType);
                    break;
                case CustObjType.BI4CalculatedAttribute:
                    AnalyticalMetadataObject = new AM.CalculatedTableColumn();
                    (AnalyticalMetadataObject as AM.CalculatedTableColumn).Description = Enums.EnumHelper.GetEnumDescription(CustomizationType);
                    break;

                case CustObjType.BI4Hierarchy:
                    AnalyticalMetadataObject = new AM.Hierarchy();
                    (AnalyticalMetadataObject as AM.Hierarchy).Description = Enums.EnumHelper.GetEnumDescription(CustomizationType);
                    break;
                case CustObjType.BI4Level:
                    AnalyticalMetadataObject = new AM.Level();
                    (AnalyticalMetadataObject as AM.Level).Description = Enums.EnumHelper.GetEnumDescription(CustomizationType);
                    break;
                // Any other kind leaves AnalyticalMetadataObject unchanged, which after the
                // kind-only constructor means null.
                default:
                    break;
            }
        }

        /// <summary>
        /// Reverses the Description written by CreateDefaultAnalyticalObject. Types are compared
        /// exactly, so a subclass or a Tabular class not listed here (for example
        /// AM.CalculatedColumn) contributes no description and gives Standard, as does a null or
        /// empty Description.
        /// </summary>
        private CustObjType GetObjectCustomizationType(AM.MetadataObject metadataObject)
        {
            string description = string.Empty;

            if (this.AnalyticalMetadataObject != null)
            {
                Type metadataObjectType = metadataObject.GetType();

                if (metadataObjectType == typeof(AM.Model))
                {
                    description = (metadataObject as AM.Model).Description;
                }
                else if (metadataObjectType == typeof(AM.Table))
                {
                    description = (metadataObject as AM.Table).Description;
                }
                else if (metadataObjectType == typeof(AM.Measure))
                {
                    description = (metadataObject as AM.Measure).Description;
                }
                else if (metadataObjectType == typeof(AM.DataColumn))
                {
                    description = (metadataObject as AM.DataColumn).Description;
                }
                else if (metadataObjectType == typeof(AM.CalculatedTableColumn))
                {
                    description = (metadataObject as AM.CalculatedTableColumn).Description;
                }
                else if (metadataObjectType == typeof(AM.Hierarchy))
                {
                    description = (metadataObject as AM.Hierarchy).Description;
                }
                else if (metadataObjectType == typeof(AM.Level))
                {
                    description = (metadataObject as AM.Level).Description;
                }
            }

            if (string.IsNullOrEmpty(description))
                return CustObjType.Standard;

            // Scans every enum value in order; the first whose description equals the text wins,
            // and text matching none gives the enum's zero value rather than Standard.
            return Enum.GetValues(typeof(CustObjType)).Cast<CustObjType>().FirstOrDefault(x => Enums.EnumHelper.GetEnumDescription(x) == description);
        }

        /// <summary>
        /// Runs only when the object, its parent model and Translations all exist. Each LCID key,
        /// e.g. 1033, is turned into a culture name ("en-US") that selects the model culture of
        /// that name. Languages the model has no culture for are skipped, and an existing Caption
        /// translation for this object is overwritten rather than duplicated.
        /// </summary>
        internal override void RebuildTranslations()
        {
            try
            {
                if (this.AnalyticalMetadataObject != null && this.AnalyticalMetadataObject.Model != null && this.Translations != null)
                {
                    foreach (KeyValuePair<int, string> trans in this.Translations)
                    {
                        // An LCID that .NET does not recognise throws here and ends the whole loop
                        // through the catch below, so later languages are not applied.
                        CultureInfo cultureInfo = CultureInfo.GetCultureInfo(trans.Key);
                        if (cultureInfo != null)
                        {
                            string value = GenerateAnalyticalTranslationValue(trans.Value);
                            AM.Culture modelCulture = this.AnalyticalMetadataObject.Model.Cultures.FirstOrDefault(x => x.Name == cultureInfo.Name);
                            if (modelCulture != null)
                            {
                                // Matched by reference to this Tabular object and by the Caption
                                // property, so other translated properties of the same object are
                                // left alone.
                                AM.ObjectTranslation objTranslation = modelCulture.ObjectTranslations.FirstOrDefault(x => x.Object == this.AnalyticalMetadataObject && x.Property == AM.TranslatedProperty.Caption);
                                if (objTranslation == null)
                                {
                                    modelCulture.ObjectTranslations.Add(new AM.ObjectTranslation() { Object = this.AnalyticalMetadataObject, Property = AM.TranslatedProperty.Caption, Value = value });
                                }
                                else
                                    objTranslation.Value = value;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a WizardException under NOTIF_ERR_500100, carrying
                // the original message and the original's inner exception.
                throw new WizardException(Constants.NOTIF_ERR_500100, ex.Message, ex.InnerException, "CustomizationMetadataObject.BuildTranslations");
            }
        }

        /// <summary>
        /// Same add-or-overwrite of Caption translations as RebuildTranslations, but onto the
        /// object passed in, which need not be AnalyticalMetadataObject. It has no try/catch and
        /// does not test Translations for null, so an unknown LCID or a null dictionary throws to
        /// the caller, while an object with no parent model is left untouched.
        /// </summary>
        protected internal virtual void CopyTranslationsToModelCulturesObjectTranslations(AM.MetadataObject metadataObject)
        {
            if (metadataObject.Model != null)
            {
                foreach (KeyValuePair<int, string> trans in this.Translations)
                {
                    CultureInfo cultureInfo = CultureInfo.GetCultureInfo(trans.Key);
                    if (cultureInfo != null)
                    {
                        string value = GenerateAnalyticalTranslationValue(trans.Value);
                        AM.Culture modelCulture = metadataObject.Model.Cultures.FirstOrDefault(x => x.Name == cultureInfo.Name);
                        if (modelCulture != null)
                        {
                            AM.ObjectTranslation objTranslation = modelCulture.ObjectTranslations.FirstOrDefault(x => x.Object == metadataObject && x.Property == AM.TranslatedProperty.Caption);
                            if (objTranslation == null)
                            {
                                modelCulture.ObjectTranslations.Add(new AM.ObjectTranslation() { Object = metadataObject, Property = AM.TranslatedProperty.Caption, Value = value });
                            }
                            else
                                objTranslation.Value = value;
                        }
                    }
                }
            }
        }
    }
}
