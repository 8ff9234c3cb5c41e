/*
 * Copies translations from a legacy BI4DimensionTranslation object onto an Analysis Services
 * Dimension. It adds captions to the dimension, its attributes and its hierarchies only for
 * languages they don't already have. GetTranslatedObject either reuses the object it is given or
 * builds an editable dimension from the holder, then runs the name, attribute and hierarchy passes
 * on it. Every language in the source is added, not just the one requested, and the script
 * translation list is always returned empty.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Localization.Interface;
using RenveRex.Model.Modules.Translations;
using RenveRex.Module.Classes.Translations;
using RenveRex.Utility;
using Microsoft.AnalysisServices;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Localization.LegacyModuleImpl.ItemTranslators
{
    /// <summary>
    /// Imppementing strategy is used for add translation to non translated Analytical Objects
    /// </summary>
    public class DimensionTranslationAddStrategy : ITranslatable
    {
        /// <summary>
        /// Method for obtending translated object
        /// </summary>
        /// <param name="objHolder">Translatable objects holder with definition</param>
        /// <param name="arg_sourceTranslationFile">Translation definition file</param>
        /// <param name="arg_language">Desired language translation </param>
        /// <param name="translatedObjects">List of txtScript translations</param>
        /// <returns>Translated object</returns>
        public ProcessableMajorObject GetTranslatedObject(IAnalyticalObjectHolder objHolder, object arg_sourceTranslationFile, string arg_language, out List<ScriptTranslation> translatedObjects, ProcessableMajorObject po = null)
        {
            translatedObjects = new List<ScriptTranslation>();
            // A non-null po must be a Dimension, or the cast throws InvalidCastException.
            Dimension translatedDimension = po != null ? (Dimension)po : EditableAnalyticalObjectBuilder.CreateEditableDimension(objHolder);
            // The `as` cast gives null if the source object is not a BI4DimensionTranslation.
            Model.Modules.Translations.BI4DimensionTranslation translationFile= arg_sourceTranslationFile as Model.Modules.Translations.BI4DimensionTranslation;
            
            AddDimensionNameTranslations(translationFile, translatedDimension);
            AddDimensionAttributesTranslations(translationFile, translatedDimension);
            AddDimensionHierarchiesTranslations(translationFile, translatedDimension);
            
            return translatedDimension;
        }

        private void AddDimensionHierarchiesTranslations(BI4DimensionTranslation translationFile, Dimension translatedDimension)
        {
            foreach (var dimHierarchy in translationFile.Dimension.Hierarchies)
            {
                // Hierarchies are matched by ID. Entries in the source whose ID has no hierarchy
                // on the dimension are ignored.
                Hierarchy hierarchy = translatedDimension.Hierarchies.Find(dimHierarchy.ID);                
                if(hierarchy != null)
                {
                    // Language strings are parsed as integers, so a non-numeric language makes
                    // int.Parse throw FormatException and stops the whole method.
                    foreach (BI4Translation translation in dimHierarchy.Translations)                    
                        if(!hierarchy.Translations.Contains(int.Parse(translation.Language)))
                            hierarchy.Translations.Add(int.Parse(translation.Language), translation.Caption);
                }
            }
        }

        private void AddDimensionAttributesTranslations(BI4DimensionTranslation translationFile, Dimension translatedDimension)
        {
            foreach (var dimAttribute in translationFile.Dimension.Attributes)
            {
                DimensionAttribute attribute = translatedDimension.Attributes.Find(dimAttribute.ID);
                if (attribute != null)
                {
                    foreach (var translation in dimAttribute.Translations)
                    {
                        // Only the caption is copied. The new AttributeTranslation is built before
                        // the check and dropped if that language already exists.
                        AttributeTranslation at = new AttributeTranslation(int.Parse(translation.Language),translation.Caption);
                        if (!attribute.Translations.Contains(at.Language))
                            attribute.Translations.Add(at);
                    }
                }
            }
        }

        private void AddDimensionNameTranslations(BI4DimensionTranslation translationFile, Dimension translatedDimension)
        {
            foreach (var BI4DimTranslation in translationFile.Dimension.Translations)
            {
                // Existing dimension captions win. When the source lists a language twice, only
                // its first caption is added.
                if (!translatedDimension.Translations.Contains(int.Parse(BI4DimTranslation.Language)))
                    translatedDimension.Translations.Add(int.Parse(BI4DimTranslation.Language), BI4DimTranslation.Caption);
            }
        }
    }
}
