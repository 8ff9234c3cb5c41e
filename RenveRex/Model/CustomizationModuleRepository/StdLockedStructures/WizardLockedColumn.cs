/*
 * Holds one column of a wizard locked stage table, either an existing source column chosen by id
 * or a new column defined by data type and view expression. The column counts as custom while it
 * has no Parent, and WizardLockedStageTable.AddLockedColumn sets Parent, so adding it there makes
 * it non-custom. The lock and analysis flags are plain toggles that start false.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository.StdLockedStructures
{
    public class WizardLockedColumn
    {
        private bool _isLocked = false;
        private bool _useOnAnalysis = false;

        public bool IsLocked { get { return _isLocked; } set { _isLocked = value; } }
        public bool UseOnAnalysis { get { return _useOnAnalysis; } set { _useOnAnalysis = value; } }
        public int LockedColumnSourceId { get; set; }
        public string LockedColumnName { get; set; }
        public string DataType { get; set; }
        public bool NotNull { get; set; }
        public string CustomDwhViewExpression { get; set; }

        public bool IsNull { get; set; }
        public bool NullIf { get; set; }

        public WizardLockedStageTable Parent { get; set; }

        /// <summary>
        /// Derived only from Parent: true for any column built by either constructor until a table
        /// adopts it or Parent is assigned directly.
        /// </summary>
        public bool IsCustom { get { return this.Parent == null; } }

        /// <summary>
        /// Existing source column: DataType and CustomDwhViewExpression stay null.
        /// </summary>
        public WizardLockedColumn(int columnId, string columnName, bool notNull = false, bool isNull = false, bool nullIf = false)
        {
            this.LockedColumnSourceId = columnId;
            this.LockedColumnName = columnName;
            this.NotNull = notNull;
            this.IsNull = isNull;
            this.NullIf = nullIf;
        }

        /// <summary>
        /// This constructor is for create locked column, that should be added on stage table
        /// </summary>
        /// <param name="columnName">name of staging table column that should be added</param>
        /// <param name="dataType">data type of the column</param>
        /// <param name="customDwhViewExpression">calculated struct</param>
        /// <param name="notNull">is not null index?</param>
        public WizardLockedColumn(string columnName, string dataType, string customDwhViewExpression, bool notNull = false)
        {
            // A column created this way keeps LockedColumnSourceId at its default of 0, and IsNull
            // and NullIf stay false.
            this.LockedColumnName = columnName;
            this.DataType = dataType;
            this.CustomDwhViewExpression = customDwhViewExpression;
            this.NotNull = notNull;
        }

        public void SetLocked()
        {
            this.IsLocked = true;
        }

        public void SetUnlocked()
        {
            this.IsLocked = false;
        }

        public void DeselectOnAnalysis()
        {
            this.UseOnAnalysis = false;
        }

        public void SetCustomDwhViewExpression(string expression)
        {
            this.CustomDwhViewExpression = expression;
        }
    }
}
