/*
 * Renames an Analysis Services dimension and its attributes, hierarchies and hierarchy levels to
 * the captions found in the translation XML, recording each old/new name pair in the inherited
 * translatedObjects list. Every lookup builds a bracketed key from IDs, such as
 * "[DimID].[HierID].[LevelID]", so renaming a hierarchy before its levels does not affect the
 * level lookups. An element with an empty caption falls back to the current name. An object
 * without an element keeps its name and is not recorded. TranslateDimensionHierarchies drives
 * TranslateHierarchyLevels, and because none of these methods catch exceptions, a failure leaves
 * the method and reaches the caller.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using RenveRex.Utility;
using Microsoft.AnalysisServices;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Exceptions;
using RenveRex.Localization.FilePerLanguageImpl.ItemTranslators.Commands;

namespace RenveRex.Localization.FilePerLanguageImpl.ItemTranslators
{
    /// <summary>
    /// Dimension translation strategy that translates the dimension itself and its attributes, hierarchies and levels
    /// </summary>
    public class DimensionTranslationTranslateStrategy : DimensionTranslationStrategy
    {
        private CubeCommandTranslator commandTranslator;
        public DimensionTranslationTranslateStrategy(ILoggerService logger)
            : base(logger)
        {
        }

        /// <summary>
        /// Attributes are keyed "[DimensionID].[AttributeID]". The recorded old name is the
        /// attribute's Name before DBAnalysisValidName, while the new name has been through it.
        /// </summary>
        protected override void TranslateDimensionAttributes(Dimension arg_translatedDimension, XElement rootXmlElement, int arg_language)
        {
            foreach (DimensionAttribute translatedAttribute in arg_translatedDimension.Attributes)
            {
                XElement attrXmlElement = rootXmlElement.GetXmlElement("Dimension.Attribute", "[{0}].[{1}]".FormatedWith(arg_translatedDimension.ID, translatedAttribute.ID));
                if (attrXmlElement != null)
                {                    
                    string attributeCaption = XElemHelpers.TranslateXmlElement(attrXmlElement, "Caption").OnEmptySetTo(translatedAttribute.Name).DBAnalysisValidName();
                    translatedObjects.Add(new ScriptTranslation(translatedAttribute.Name, attributeCaption, ScriptTranslationType.DimensionAttribute));
                    translatedAttribute.Name = attributeCaption;
                }
            }
        }

        /// <summary>
        /// Uses the plain "Dimension" element keyed "[DimensionID]", the same element the cube
        /// translate strategy falls back to for cube dimensions.
        /// </summary>
        protected override void TranslateDimensionName(Dimension translatedDimension, XElement rootXmlElement, int arg_language)
        {
            XElement dimXmlElement = rootXmlElement.GetXmlElement("Dimension", "[{0}]".FormatedWith(translatedDimension.ID));
            if (dimXmlElement != null)
            {
                string dimCaption = XElemHelpers.TranslateXmlElement(dimXmlElement, "Caption").OnEmptySetTo(translatedDimension.Name).DBAnalysisValidName();
                translatedObjects.Add(new ScriptTranslation(translatedDimension.Name, dimCaption, ScriptTranslationType.Dimension));
                translatedDimension.Name = dimCaption;
            }
        }

        /// <summary>
        /// Levels are translated for every hierarchy, including hierarchies with no element of
        /// their own, because levels have separate entries.
        /// </summary>
        protected override void TranslateDimensionHierarchies(Dimension arg_translatedDimension, XElement rootXmlElement, int arg_language)
        {
            foreach (Hierarchy dimHierarchy in arg_translatedDimension.Hierarchies)
            {
                XElement hierarchyXmlElement = rootXmlElement.GetXmlElement("Dimension.Hierarchy", "[{0}].[{1}]".FormatedWith(arg_translatedDimension.ID, dimHierarchy.ID));
                if (hierarchyXmlElement != null)
                {
                    string currTranslation = XElemHelpers.TranslateXmlElement(hierarchyXmlElement, "Caption").OnEmptySetTo(dimHierarchy.Name).DBAnalysisValidName();
                    translatedObjects.Add(new ScriptTranslation(dimHierarchy.Name, currTranslation, ScriptTranslationType.Hierarchy));
                    dimHierarchy.Name = currTranslation;
                }

                // This runs after the hierarchy has been renamed; level keys use the hierarchy ID,
                // so the new name has no effect here.
                TranslateHierarchyLevels(arg_translatedDimension, dimHierarchy, rootXmlElement, arg_language);
            }
        }

        /// <summary>
        /// Translates the levels of a hierarchy from a dimension, loading the translations and saving the translation reference for dynamic translators
        /// </summary>
        /// <param name="arg_translatedDimension">The dimension that contains the hierarchy to be translated</param>
        /// <param name="arg_dimHierarchy">The hierarchy to translate</param>
        /// <param name="rootXmlElement">The xml that contains all the translations</param>
        /// <param name="arg_language">The index that identifies the language in the supported languages list</param>
        protected override void TranslateHierarchyLevels(Dimension arg_translatedDimension, Hierarchy arg_dimHierarchy, XElement rootXmlElement, int arg_language)
        {
            // Each level that has an element under "[DimensionID].[HierarchyID].[LevelID]" gets a
            // Level record and is renamed. Levels without an element stay as they are.
            foreach (Level level in arg_dimHierarchy.Levels)
            {
                XElement attrXmlElement = rootXmlElement.GetXmlElement("Dimension.Hierarchy.Level", "[{0}].[{1}].[{2}]".FormatedWith(arg_translatedDimension.ID, arg_dimHierarchy.ID, level.ID));
                if (attrXmlElement != null)
                {
                    string levelCap = XElemHelpers.TranslateXmlElement(attrXmlElement, "Caption").OnEmptySetTo(level.Name).DBAnalysisValidName();
                    translatedObjects.Add(new ScriptTranslation(level.Name, levelCap, ScriptTranslationType.Level));
                    level.Name = levelCap;
                }
            }
        }
    }
}
