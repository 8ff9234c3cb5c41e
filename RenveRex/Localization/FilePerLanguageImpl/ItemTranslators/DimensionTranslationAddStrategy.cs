/*
 * Add mode for dimensions; the XML element passed in is not read. The dimension, each attribute,
 * and each hierarchy with its levels get a 1033 translation holding their current name when they
 * have none yet, plus a ScriptTranslation for the requested language with that name as caption.
 * Since the manager runs it once per listed language on the same dimension, the 1033 entries stay
 * single while a new record list is built each time.
 */
using Microsoft.AnalysisServices;
using System.Xml.Linq;
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Module.Classes.XmlSerializers;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using Language = RenveRex.Module.Classes.XmlSerializers.Language;

namespace RenveRex.Localization.FilePerLanguageImpl.ItemTranslators
{
    public class DimensionTranslationAddStrategy : DimensionTranslationStrategy
    {
        public DimensionTranslationAddStrategy(ILoggerService logger) : base(logger) { }

        protected override void TranslateDimensionName(Dimension translatedDimension, XElement rootXmlElement, int arg_language)
        {
            //local variable definition
            string translateName = translatedDimension.Name;

            //ADD EN NAME FIRST
            Microsoft.AnalysisServices.Translation caption1033 = new Microsoft.AnalysisServices.Translation();
            caption1033.Language = 1033;
            caption1033.Caption = translateName;
            // Runs once per language on the same object; the 1033 entry is added only once.
            if (translatedDimension.Translations.FindByLanguage(1033) == null)
                translatedDimension.Translations.Add(caption1033);

            //add caption to appropriate language
            translatedObjects.Add(new ScriptTranslation(translateName, "Dimension", null, translatedDimension.ID, "Name", arg_language, translatedDimension.Name));
        }

        protected override void TranslateDimensionHierarchies(Dimension arg_translatedDimension, XElement rootXmlElement, int arg_language)
        {
            //Translation of Hierarchy
            foreach (Hierarchy dimHierarchy in arg_translatedDimension.Hierarchies)
            {
                /// Hierarchy Name translation
                string hierarchyName = dimHierarchy.Name;
                //GENERATE ADDIDIONAL NAME
                //Generate GUID entries for eng
                Microsoft.AnalysisServices.Translation t1033H = new Microsoft.AnalysisServices.Translation();
                t1033H.Language = 1033;
                t1033H.Caption = string.IsNullOrWhiteSpace(dimHierarchy.Name) ? hierarchyName : dimHierarchy.Name; //ENG name 
                // Checked per hierarchy. Its record names the dimension as parent, and its level
                // records follow right after it.
                if (dimHierarchy.Translations.FindByLanguage(1033) == null)
                    dimHierarchy.Translations.Add(t1033H);

                //ADD CAPTION
                translatedObjects.Add(new ScriptTranslation(hierarchyName, "Dimension", arg_translatedDimension.ID, dimHierarchy.ID, "Name", arg_language, dimHierarchy.Name));

                //Translation of Hierarchy Levels
                TranslateHierarchyLevels(arg_translatedDimension, dimHierarchy, rootXmlElement, arg_language);

            }
        }

        protected override void TranslateHierarchyLevels(Dimension arg_translatedDimension, Hierarchy arg_dimHierarchy, XElement rootXmlElement, int arg_language)
        {
            foreach (Level dimLevel in arg_dimHierarchy.Levels)
            {
                //Local variables define
                string levelName = dimLevel.Name;
                Microsoft.AnalysisServices.Translation t1033L = new Microsoft.AnalysisServices.Translation();
                t1033L.Language = 1033;
                t1033L.Caption = levelName;
                // Only added when the level has no 1033 translation yet.
                if (dimLevel.Translations.FindByLanguage(1033) == null)
                    dimLevel.Translations.Add(t1033L);

                // Level records carry dimension, hierarchy and level IDs, with the level ID where
                // other records name a property.
                translatedObjects.Add(new ScriptTranslation(levelName, "Dimension", arg_translatedDimension.ID, arg_dimHierarchy.ID, dimLevel.ID, arg_language, dimLevel.Name));
            }
        }

        protected override void TranslateDimensionAttributes(Dimension arg_translatedDimension, XElement rootXmlElement, int arg_language)
        {
            foreach (DimensionAttribute dimLevel in arg_translatedDimension.Attributes)
            {
                //Local variables define
                string attributeDesc = dimLevel.Name;

                Microsoft.AnalysisServices.Translation t1033A = new Microsoft.AnalysisServices.Translation();
                t1033A.Language = 1033;
                t1033A.Caption = attributeDesc;
                if (dimLevel.Translations.FindByLanguage(1033) == null)
                    dimLevel.Translations.Add(t1033A);

                // Attribute records have a null parent and use "Description" as property name,
                // where the other records use "Name".
                translatedObjects.Add(new ScriptTranslation(attributeDesc, "Dimension", null, dimLevel.ID, "Description", arg_language, dimLevel.Name));
            }
        }
    }
}
