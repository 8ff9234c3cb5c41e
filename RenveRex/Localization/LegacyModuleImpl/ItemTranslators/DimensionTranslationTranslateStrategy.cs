/*
 * Renames the dimension, its attributes and its hierarchies to their captions in one requested
 * language, using a legacy BI4DimensionTranslation object. Unlike the add strategy, it overwrites
 * Name and does not add translations. Any object without a caption for that language keeps its
 * current name. The dimension comes from po if given, otherwise it is built from the holder. The
 * script translation list is always empty.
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
    /// Implementing strategy replaces names of Analytical Objects with translated captions
    /// </summary>
    public class DimensionTranslationTranslateStrategy : ITranslatable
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
            // A non-null po must be a Dimension, or the cast throws.
            Dimension translatedDimension = po != null ? (Dimension)po : EditableAnalyticalObjectBuilder.CreateEditableDimension(objHolder);
            BI4DimensionTranslation translationFile= arg_sourceTranslationFile as BI4DimensionTranslation;

            // Languages are compared as exact strings, so "1033" does not match "01033". If the
            // same language appears more than once, the first entry is used.
            BI4Translation dimTranslation = translationFile.Dimension.Translations.FirstOrDefault(x => x.Language == arg_language);
            if (dimTranslation != null)
                translatedDimension.Name = dimTranslation.Caption;

            // The attribute and hierarchy passes change separate collections, so their order does
            // not affect the result.
            TranslateDimensionAttributes(translationFile, arg_language, translatedDimension);
            TranslateDimensionHierarchies(translationFile, arg_language, translatedDimension);

            return translatedDimension;
        }

        protected void TranslateDimensionHierarchies(BI4DimensionTranslation translationFile, string language, Dimension translatedDimension)
        {
            foreach (var dimHierarchy in translationFile.Dimension.Hierarchies)
            {
                // Hierarchies are matched by ID, so renaming one does not affect the lookup of the
                // others.
                Hierarchy hierarchy = translatedDimension.Hierarchies.Find(dimHierarchy.ID);
                if (hierarchy != null)
                {
                    // Only the first caption in the requested language is used. Without one, the
                    // hierarchy keeps its name.
                    var tr = dimHierarchy.Translations.FirstOrDefault(x => x.Language == language);
                    if (tr != null)
                        hierarchy.Name = tr.Caption;
                }
            }
        }

        protected void TranslateDimensionAttributes(BI4DimensionTranslation translationFile, string language, Dimension translatedDimension)
        {
            foreach (var dimAttribute in translationFile.Dimension.Attributes)
            {
                // Attributes are also matched by ID. Source entries with no matching attribute are
                // skipped.
                DimensionAttribute attribute = translatedDimension.Attributes.Find(dimAttribute.ID);
                if (attribute != null)
                {
                    // An attribute is renamed only if it has a caption in the requested language,
                    // using the first such caption.
                    var a = dimAttribute.Translations.FirstOrDefault(x => x.Language == language);
                    if (a != null)
                        attribute.Name = a.Caption;
                }
            }
        }
    }
}
