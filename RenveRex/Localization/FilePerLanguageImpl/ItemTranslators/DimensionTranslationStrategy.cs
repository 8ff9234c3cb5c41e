/*
 * Shared template for the two dimension strategies. GetTranslatedObject picks the dimension,
 * parses the language code, and calls the name, attribute and hierarchy hooks in that order,
 * reaching levels only from inside TranslateDimensionHierarchies. Each hook appends to
 * translatedObjects, which is returned through the out parameter.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Localization.Interface;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using Microsoft.AnalysisServices;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace RenveRex.Localization.FilePerLanguageImpl.ItemTranslators
{
    public abstract class DimensionTranslationStrategy : ITranslatable
    {
        protected ILoggerService logger;
        /// <summary>
        /// Null until the first GetTranslatedObject call, which assigns a new list each time; the
        /// hooks depend on that call having run.
        /// </summary>
        protected List<ScriptTranslation> translatedObjects;

        protected abstract void TranslateDimensionName(Dimension translatedDimension, XElement rootXmlElement, int arg_language);
        protected abstract void TranslateDimensionHierarchies(Dimension arg_translatedDimension, XElement rootXmlElement, int arg_language);
        protected abstract void TranslateHierarchyLevels(Dimension arg_translatedDimension, Hierarchy arg_dimHierarchy, XElement rootXmlElement, int arg_language);
        protected abstract void TranslateDimensionAttributes(Dimension arg_translatedDimension, XElement rootXmlElement, int arg_language);
        public DimensionTranslationStrategy(ILoggerService logger)
        {
            this.logger = logger;
        }

        public virtual ProcessableMajorObject GetTranslatedObject(IAnalyticalObjectHolder translatedDimensionHolder, object arg_sourceTranslationFile, string arg_language, out List<ScriptTranslation> translatedObjects, ProcessableMajorObject po = null)
        {
            this.translatedObjects = new List<ScriptTranslation>();
            Dimension translatedDimension = null;
            // A given po is cast to Dimension and changed in place; otherwise an editable copy is
            // built from the holder.
            if (po != null)
                translatedDimension = (Dimension)po;
            else
                translatedDimension = EditableAnalyticalObjectBuilder.CreateEditableDimension(translatedDimensionHolder);

            XElement translationXml = arg_sourceTranslationFile as XElement;
            // Numeric codes only, e.g. "1031"; Convert.ToInt32 throws FormatException for other
            // text.
            int language = System.Convert.ToInt32(arg_language);

            try
            {
                //Translation of Dimension Name
                TranslateDimensionName(translatedDimension, translationXml, language);
                
                //Translation of Dimension Attribute
                TranslateDimensionAttributes(translatedDimension, translationXml, language);

                //Translation of Dimension Hierarchies
                TranslateDimensionHierarchies(translatedDimension , translationXml , language);
            }
            catch (Exception e)
            {
                throw e;
            }

            // The out parameter receives the same list the hooks filled during this call.
            translatedObjects = this.translatedObjects;
            return translatedDimension;
        }
    }
}
