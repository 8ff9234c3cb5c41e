/*
 * Holds a dimension's attributes and hierarchies as edited in the application and writes those
 * edits onto an Analysis Services Dimension object. Model objects are matched to server objects by
 * ID: attributes through GetDimensionAttribute, hierarchies by ID or name, and levels by ID and by
 * SourceAttributeID. SetDimensionAttributeTranslations and
 * SetDimensionAttributeHierarchyVisibility write a caption or name and a visibility flag for each
 * matched attribute. UpdateDimensionAttributeHierarchies creates or finds each hierarchy, renames
 * its levels from attribute translations, adds new levels and then deletes the levels listed in
 * RemovedLevels. Translations always pass through ReplaceInvalidSqlChars before they are written.
 */
namespace RenveRex.Model.General.AnalysisDatabase
{
    using RenveRex.Utility;
    using RenveRex.Utility.Exceptions;
    using Microsoft.AnalysisServices;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class BI4Dimension : TalneLioObject
    {
        /// <summary>
        /// Both collections start empty rather than null, so the update methods can iterate them
        /// before anything has been added.
        /// </summary>
        public BI4Dimension(string name)
        {
            this.Name = name;
            DimensionAttributes = new ObservableCollection<BI4DimensionAttribute>();
            DimensionHierarchies = new ObservableCollection<BI4DimensionHierarchy>();
        }


        private ObservableCollection<BI4DimensionAttribute> dimensionAttributes = null;
        public ObservableCollection<BI4DimensionAttribute> DimensionAttributes
        {
            get
            {
                return dimensionAttributes;
            }
            set
            {
                dimensionAttributes = value;
            }
        }


        public ObservableCollection<BI4DimensionHierarchy> DimensionHierarchies { get; set; }

        #region Dimension Attributes


        /// <summary>
        /// Set Translations for each dimension attribute
        /// </summary>
        /// <param name="AnalysisDimension"></param>
        public void SetDimensionAttributeTranslations(Dimension AnalysisDimension, string language)
        {

            // Model attributes with no attribute of the same ID in the dimension are skipped.
            foreach (BI4DimensionAttribute dimAttribute in DimensionAttributes)
            {
                DimensionAttribute analysisAttribute = GetDimensionAttribute(AnalysisDimension, dimAttribute.ID);

                if (analysisAttribute != null)
                {
                    // language is parsed as an integer language ID, e.g. "1033" becomes 1033. A
                    // non-numeric value makes int.Parse throw, and the parse only runs once a
                    // matching attribute has been found.
                    AttributeTranslation attributeTranslation = GetAttributeTranslation(analysisAttribute, int.Parse(language));

                    // When the attribute already has a translation for that language, only its
                    // caption changes. Otherwise the attribute's own Name is replaced with the
                    // translation.
                    if (attributeTranslation != null)
                    {
                        attributeTranslation.Caption = dimAttribute.Translation.ReplaceInvalidSqlChars();
                    }
                    else
                        analysisAttribute.Name = dimAttribute.Translation.ReplaceInvalidSqlChars();
                }
            }
        }

        /// <summary>
        /// Get Dimension attribute translation for doimension attribute based on language
        /// </summary>
        /// <param name="dimensionAttribute"></param>
        /// <param name="language"></param>
        /// <returns>AttributeTranslation</returns>
        private AttributeTranslation GetAttributeTranslation(DimensionAttribute dimensionAttribute, int language)
        {

            // Returns the first translation whose Language equals the given ID, or null if there
            // is none.
            foreach (AttributeTranslation attributeTranslation in dimensionAttribute.Translations)
            {
                if (attributeTranslation.Language == language)
                    return attributeTranslation;
            }
            return null;
        }

        /// <summary>
        /// set Dimension attribute hireachy visibility
        /// </summary>
        public void SetDimensionAttributeHierarchyVisibility(Dimension AnalysisDimension)
        {
            // Declared outside the loop so the catch block can see which model attribute was being
            // processed. It is still null only if the failure happened before the first item.
            BI4DimensionAttribute bI4DimensionAttribute = null;
            try
            {
                foreach (BI4DimensionAttribute dimAttribute in DimensionAttributes)
                {

                    bI4DimensionAttribute = dimAttribute;
                    DimensionAttribute dimensionAttribute = GetDimensionAttribute(AnalysisDimension, dimAttribute.ID);
                    // Attributes that are not found in the dimension keep their current
                    // visibility.
                    if (dimensionAttribute != null)
                        dimensionAttribute.AttributeHierarchyVisible = dimAttribute.IsVisible;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the loop is rethrown as AnalysisConnectorException with code
                // ERROR_253 and the original exception as the inner exception.
                if (bI4DimensionAttribute != null)
                    throw new AnalysisConnectorException(string.Format("ERROR_253", bI4DimensionAttribute.Name), ex.Message4BI(), ex, "SetDimensionAttributeHierarchyVisibility");
                else
                    throw new AnalysisConnectorException(string.Format("ERROR_253", "unknown"), ex.Message4BI(), ex, "SetDimensionAttributeHierarchyVisibility");
            }
        }

        #endregion

        #region Dimension Hierarchy Managment

        /// <summary>
        /// Udate Target Dimension Hireachies with Source Dimension Levels
        /// </summary>
        /// <param name="AnalysisDimension"></param>
        public void UpdateDimensionAttributeHierarchies(Dimension AnalysisDimension)
        {
            try
            {
                // Hierarchies are processed in collection order, and a failure in one stops all
                // remaining ones.
                foreach (BI4DimensionHierarchy bi4DimHierarchy in DimensionHierarchies)
                {
                    Hierarchy hierarchy = null;
                    // New hierarchies are created; existing ones are found by name. A hierarchy
                    // that is not found stays null and its level changes are skipped.
                    if (bi4DimHierarchy.IsNew)
                    {
                        hierarchy = AddNewHierarchy(bi4DimHierarchy, AnalysisDimension);
                    }
                    else
                    {
                        hierarchy = AnalysisDimension.Hierarchies.FindByName(bi4DimHierarchy.Name);
                    }

                    if (hierarchy != null)
                    {
                        // Each level is renamed to the cleaned translation of the model attribute
                        // whose ID matches the level's SourceAttributeID. Levels without such an
                        // attribute keep their name.
                        foreach (Level level in hierarchy.Levels)
                        {
                            // Null entries in DimensionAttributes are skipped, and the first
                            // attribute with a matching ID is used.
                            var tmpAttribute = DimensionAttributes.FirstOrDefault(x => x != null && x.ID == level.SourceAttributeID); //this is very important
                            if (tmpAttribute != null)
                                if(level.Name != tmpAttribute.Translation.ReplaceInvalidSqlChars())
                                    level.Name = tmpAttribute.Translation.ReplaceInvalidSqlChars();

                        }
                    }

                    // Additions run before removals, so a level whose ID is both flagged new and
                    // listed in RemovedLevels ends up removed.
                    if (hierarchy != null)
                    {
                        //add new levels to be created
                        AddNewLevelsToDimension(bi4DimHierarchy, hierarchy, AnalysisDimension);

                        //remove existing levels from target hierarchy
                        RemoveLevelsFromDimension(bi4DimHierarchy, hierarchy);
                    }

                }
            }
            catch (Exception ex)
            {
                // The whole update is wrapped as ERROR_252, keeping the original exception as the
                // inner exception.
                throw new AnalysisConnectorException("ERROR_252", ex.Message4BI(), ex, "UpdateDimensionAttributeHierarchies");
            }
        }


        /// <summary>
        /// Adding new Hierarchi to targetdimension
        /// </summary>
        /// <param name="bi4DimHierarchy"></param>
        /// <param name="AnalysisDimension"></param>
        /// <returns></returns>
        private Hierarchy AddNewHierarchy(BI4DimensionHierarchy bi4DimHierarchy, Dimension AnalysisDimension)
        {
            dynamic hierarchy;
            // Existence is tested by ID, e.g. "Hierarchy_2". If that ID is already present, the
            // hierarchy is fetched by Name instead, and IsNew is cleared so the model no longer
            // treats it as pending creation.
            if (!AnalysisDimension.Hierarchies.Contains(bi4DimHierarchy.ID))
                hierarchy = AnalysisDimension.Hierarchies.Add(bi4DimHierarchy.Name, bi4DimHierarchy.ID);
            else
            {
                hierarchy = AnalysisDimension.Hierarchies.FindByName(bi4DimHierarchy.Name);
                bi4DimHierarchy.IsNew = false;
            }
            return hierarchy;
        }
        
        /// <summary>
        /// Remove History Levels from Hierarchi target dimension
        /// </summary>
        /// <param name="bi4DimHierarchy"></param>
        /// <param name="hierarchy"></param>
        private static void RemoveLevelsFromDimension(BI4DimensionHierarchy bi4DimHierarchy, Hierarchy hierarchy)
        {
            // Only IDs still present in the target hierarchy are removed; IDs that are already
            // gone are ignored. RemovedLevels itself is left unchanged.
            var removedLevels = bi4DimHierarchy.RemovedLevels;
            foreach (var removedLevel in removedLevels)
            {
                if (hierarchy.Levels.Contains(removedLevel.ID))
                {
                    hierarchy.Levels.Remove(removedLevel.ID);
                }
            }
        }
        
        private void AddNewLevelsToDimension(BI4DimensionHierarchy bi4DimHierarchy, Hierarchy hierarchy, Dimension AnalysisDimension)
        {
            // Only levels flagged IsNew are considered, and levels that have no DimensionAttribute
            // yet are skipped.
            var newLevels = bi4DimHierarchy.LevelCollection.Where(x => x.IsNew);
            foreach (BI4DimensionHierarchyLevel bi4Level in newLevels)
            {
                if (bi4Level.DimensionAttribute == null)
                {
                    continue;
                }
                Level level;
                // A missing ID adds a level named after the attribute's cleaned translation. An
                // existing ID is reused and only renamed, so repeated runs do not duplicate
                // levels.
                if (!hierarchy.Levels.Contains(bi4Level.ID))
                {
                    level = hierarchy.Levels.Add(bi4Level.DimensionAttribute.Translation.ReplaceInvalidSqlChars(), bi4Level.ID);
                }
                else
                {
                    level = hierarchy.Levels[bi4Level.ID];
                    level.Name = bi4Level.DimensionAttribute.Translation.ReplaceInvalidSqlChars();
                }
                // The level is bound to the dimension attribute whose ID equals the model
                // attribute's ID, such as "Customer_attributeID".
                var dimAttribute = GetDimensionAttribute(AnalysisDimension, bi4Level.DimensionAttribute.ID);

                level.SourceAttributeID = dimAttribute.ID;

            }
        }

        /// <summary>
        /// Performs a linear search by exact ID and returns null when nothing matches. Both the
        /// translation and visibility methods check for that null.
        /// </summary>
        private DimensionAttribute GetDimensionAttribute(Dimension dimension, string attributeID)
        {
            foreach (DimensionAttribute dimensionAttribute in dimension.Attributes)
            {
                if (dimensionAttribute.ID == attributeID)
                    return dimensionAttribute;
            }
            return null;
        }
        #endregion
    }
}
