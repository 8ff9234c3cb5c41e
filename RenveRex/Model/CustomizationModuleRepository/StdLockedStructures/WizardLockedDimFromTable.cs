using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.StdLockedStructures
{
    /// <summary>
    /// Represents a wizard dimension attribute that is locked.
    /// </summary>
    public class WizardLockedDimensionAttribute
    {
        /// <summary>
        /// Attribute Id - BI i.e. D1T268E508Q408 (String NOT NULL)
        /// </summary>
        public string AttributeId { get; set; }
        /// <summary>
        /// Locked column 
        /// </summary>
        public WizardLockedColumn LockedStageColumn { get; set; }

        private bool _canBeRemovedFromDimension = true;
        public bool CanBeRemovedFromDimension { get { return _canBeRemovedFromDimension; } set { _canBeRemovedFromDimension = value; } }


        /// <summary>
        /// Attributes can be removed from a dimension by default; set CanBeRemovedFromDimension to
        /// false to keep them.
        /// </summary>
        public WizardLockedDimensionAttribute(string attributeId, WizardLockedColumn stageColumn = null)
        {
            this.AttributeId = attributeId;
            this.LockedStageColumn = stageColumn;
        }

    }


    /// <summary>
    /// Represents a wizard hierarchy that is locked - can not be removed or changed.
    /// Usually a default hierarchy of a dimension
    /// </summary>
    public class WizardLockedDimensionHierarchy
    {
        /// <summary>
        /// Hierarchy Id - BI i.e. D1T268E508Q408 (String NOT NULL)
        /// </summary>
        public string HierarchyId { get; set; }
        /// <summary>
        /// Locked levels of hierarchy
        /// </summary>
        public List<string> LevelIds { get; set; }
       

        /// <summary>
        /// Starts with an empty level list, so levels are added one by one through AddLockedLevel.
        /// </summary>
        public WizardLockedDimensionHierarchy(string hierarchyId)
        {
            this.HierarchyId = hierarchyId;
            this.LevelIds = new List<string>();
        }

        public void AddLockedLevel(string levelId)
        {
            // Duplicate level ids are not checked and are added again.
            this.LevelIds.Add(levelId);
        }

    }

    /// <summary>
    /// Locked dimension from table (Request, Opportunity, Master code..etc..)
    /// </summary>
    public class WizardLockedDimFromTable
    {
        /// <summary>
        /// Wizard locked analytical attributes that can NOT be removed from dimension
        /// </summary>
        public List<WizardLockedDimensionAttribute> LockedAnalyticalAttributes { get; set; }

        /// <summary>
        /// Wizard hierarchies that can NOT be removed from dimension (usually default hierarchies of dimensions)
        /// </summary>
        public List<WizardLockedDimensionHierarchy> LockedAnalyticalHierarchies { get; set; }

        /// <summary>
        /// Locked tables
        /// </summary>
        public List<WizardLockedStageTable> LockedStageTables { get; set; }

        /// <summary>
        /// List of columns needed for indexes
        /// </summary>
        public List<WizardLockedColumn> DimensionIndexColumns { get; set; }

        /// <summary>
        /// Every list starts empty so the Add methods can be called on a new object right away.
        /// </summary>
        public WizardLockedDimFromTable()
        {

            this.LockedAnalyticalAttributes = new List<WizardLockedDimensionAttribute>();
            this.LockedAnalyticalHierarchies = new List<WizardLockedDimensionHierarchy>();
            this.LockedStageTables = new List<WizardLockedStageTable>();
            this.DimensionIndexColumns = new List<WizardLockedColumn>();
        }

        /// <summary>
        /// No check is made for duplicates or null; the same attribute may be added twice.
        /// </summary>
        public void AddLockedAnalyticalAttribute(WizardLockedDimensionAttribute attributeId)
        {
            this.LockedAnalyticalAttributes.Add(attributeId);
        }
        public void AddLockedAnalyticalHierarchy(WizardLockedDimensionHierarchy hierarchyId)
        {
            this.LockedAnalyticalHierarchies.Add(hierarchyId);
        }

        public void AddLockedTable(WizardLockedStageTable lockedTable)
        {
            this.LockedStageTables.Add(lockedTable);
        }

        /// <summary>
        /// Columns here are used for indexes and are not attached to a stage table, so their Parent
        /// is not set.
        /// </summary>
        public void AddLockedIndex(WizardLockedColumn lockedCol)
        {
            this.DimensionIndexColumns.Add(lockedCol);
        }
    }
}
