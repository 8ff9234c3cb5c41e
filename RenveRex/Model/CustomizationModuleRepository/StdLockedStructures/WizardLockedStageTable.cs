/*
 * Groups the locked columns and relations of one stage table identified by LockedTableId. Columns
 * added through AddLockedColumn get this table as Parent, which makes their IsCustom false, while
 * relations are stored with no back reference. Both lists start empty and accept duplicates.
 */
using System.Collections.Generic;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Metadata;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.StdLockedStructures
{
    /// <summary>
    /// Table representing staging tables and relations willed by Wizards (user specified, Wizard specified)
    /// </summary>
    public class WizardLockedStageTable
    {
        private bool _isLocked = false;

        public bool IsLocked { get { return _isLocked; } set { _isLocked = value; } }
        public int LockedTableId { get; set; }
        public List<WizardLockedColumn> LockedColumns { get; set; }
        public List<WizardLockedRelation> LockedTableRelations { get; set; }
        

        public WizardLockedStageTable(int tableId)
        {
            this.LockedTableId = tableId;
            this.LockedColumns = new List<WizardLockedColumn>();
            this.LockedTableRelations = new List<WizardLockedRelation>();
        }

        public void SetLocked()
        {
            this.IsLocked = true;
        }

        public void SetUnlocked()
        {
            this.IsLocked = false;
        }

        /// <summary>
        /// Parent is set before the add, so a null column throws before the list changes. Adding
        /// the same column to a second table points Parent at that table, but the column also stays
        /// in this list.
        /// </summary>
        public void AddLockedColumn(WizardLockedColumn lockedColumn)
        {
            lockedColumn.Parent = this;
            this.LockedColumns.Add(lockedColumn);
        }

        public void AddLockedTableRelation(WizardLockedRelation lockedTableRelation)
        {
            this.LockedTableRelations.Add(lockedTableRelation);
        }
    }
}
