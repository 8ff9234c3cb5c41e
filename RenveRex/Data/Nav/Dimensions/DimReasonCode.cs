/*
 * Declares the reason code dimension module, exported for MEF with module ID "30". Besides the
 * usual overrides it describes its source data in code: SetWizardLockedPropertis builds a locked
 * stage table, its columns, three analytical attributes and an index. The constructor leaves
 * AnalysisFile empty, marks the module editable and sets a friendly name. Name and
 * AnalyticalObjectId both return "ReasonCode".
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimReasonCode", ModuleID = "30", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimReasonCode : Module.DimensionModule
    {   

        private System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimReasonCode()
        {
            base.DeploymentFile = "DeploymentFlow.xml";
			base.ProcessFile = "ProcessFlow.xml";
			base.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Reason_Code.";
			base.AnalysisFile = "";
            base.TranslationOptionsFile = "";
		// The friendly name has a space that Name lacks.
		friendlyName = "Reason Code";
			_isEditable = true;
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "ReasonCode";
            }
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get
            {
                return color;
            }
            set
            {
                this.color = value;
            }
        }

        public override string AnalyticalObjectId
        {
            get
            {
                return "ReasonCode";
            }
        }

        /// <summary>
        /// Builds a fresh object on each call: table 231 with a locked Code column and a
        /// Description column, then three analytical attributes, then the table and an index on
        /// Code.
        /// </summary>
        public override Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedStageTable tableReasonCode = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedStageTable(231);
            tableReasonCode.SetLocked();

            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn column_Code = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn(1, "Code", true, false, false);
            column_Code.SetLocked();
            tableReasonCode.AddLockedColumn(column_Code);

            // Only the table and the Code column get SetLocked; Description is added without that
            // call.
            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn column_Description = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn(2, "Description", false, true, true);
            tableReasonCode.AddLockedColumn(column_Description);
			
			// Analytical
            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable lockedDimReasonCode = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable();

            // Derived column "NoNameDesc" joins Code and Description with " - ". NULLIF turns an
            // empty Description into NULL, ' - ' + NULL yields NULL under SQL Server's default
            // null concatenation, and ISNULL turns that into ''. Example: Code "DMG" with
            // Description "Damaged" gives "DMG - Damaged"; Description '' or NULL gives just
            // "DMG".
            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn attributeColumn_DimReasonCode = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[ReasonCode].Code + ISNULL(' - ' + NULLIF([ReasonCode].Description, ''), '')", false);
            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute attribute_DimReasonCode = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute("Dim Reason Code", attributeColumn_DimReasonCode);
            lockedDimReasonCode.AddLockedAnalyticalAttribute(attribute_DimReasonCode);

            // Both table columns are already added to the table; here they are flagged for
            // analysis and wrapped as attributes named "Code" and "Description".
            column_Code.UseOnAnalysis = true;
            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute attribute_ReasonCode = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute("Code", column_Code);
            lockedDimReasonCode.AddLockedAnalyticalAttribute(attribute_ReasonCode);

            column_Description.UseOnAnalysis = true;
            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute attribute_DescReasonCode = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute("Description", column_Description);
            lockedDimReasonCode.AddLockedAnalyticalAttribute(attribute_DescReasonCode);
            // The table is added after the attributes, and column_Code serves both as an attribute
            // and as the indexed column.
            lockedDimReasonCode.AddLockedTable(tableReasonCode);
            lockedDimReasonCode.AddLockedIndex(column_Code);

            return lockedDimReasonCode;
        }
    }
}
