/*
 * Describes the Business Unit dimension and, unlike most dimensions here, also builds a locked
 * wizard layout for it. SetWizardLockedPropertis creates one locked stage table holding a Code
 * column and a Name column. It exposes three analytical attributes on those columns and registers
 * Code as the index. The other overrides return fixed values.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Business Unit
    /// </summary>
    [ModuleUsage(ModuleName = "DimBusinessUnit", ModuleID = "260", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimBusinessUnit : DimensionModule
    {
        /// <summary>
        /// Initializes an instance of BusinessUnit class.
        /// </summary>
        public DimBusinessUnit()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Business_Unit.";
            AnalysisFile = "BusinessUnit.xml";
            TranslationOptionsFile = "";
            friendlyName = "Business Unit";
            // Editable, like Bank Account and unlike Action Type or Case-SubCaseNo.
            _isEditable = true;
        }

        /// <summary>
        /// Gets or sets Description
        /// </summary>
        public override string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        public override string Name
        {
            get
            {
                return "BusinessUnit";
            }
        }

        /// <summary>
        /// Is module deployed
        /// </summary>
        /// <returns></returns>
        protected override bool? IsModuleDeployed()
        {
            // Always returns false.
            return false;
        }

        /// <summary>
        /// Gets or sets ModuleColor
        /// </summary>
        private Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Module ID (i.g. Product)
        /// </summary>
        public override string AnalyticalObjectId
        {
            get
            {
                // The spacing matches friendlyName, not Name, which returns "BusinessUnit".
                return "Business Unit";
            }
        }

        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            // table list
            WizardLockedStageTable dimTable = new WizardLockedStageTable(220);
            // The table is locked and so is the Code column below it, but the Name column is added
            // without a SetLocked call.
            dimTable.SetLocked();

            // table columns
            WizardLockedColumn codeColumn = new WizardLockedColumn(1, "Code", true, true, true);
            codeColumn.SetLocked();
            dimTable.AddLockedColumn(codeColumn);

            WizardLockedColumn nameColumn = new WizardLockedColumn(12, "Name", false, true, true);
            dimTable.AddLockedColumn(nameColumn);


            // wizard locked dim from table
            WizardLockedDimFromTable dimWizard = new WizardLockedDimFromTable();

            // attributes
            nameColumn.UseOnAnalysis = true; // force
            // Attributes are added in the order Name, Code, CodeNameDesc, and the wizard object
            // receives them in that order.
            WizardLockedDimensionAttribute descColumn = new WizardLockedDimensionAttribute("Business Unit Name", nameColumn);
            dimWizard.AddLockedAnalyticalAttribute(descColumn);

            codeColumn.UseOnAnalysis = true;
            WizardLockedDimensionAttribute idColumn = new WizardLockedDimensionAttribute("Code", codeColumn);

            dimWizard.AddLockedAnalyticalAttribute(idColumn);

            // This is a computed column, not a table column. Under SQL Server's default NULL
            // concatenation, Code 'BU01' and Name 'Sales' give 'BU01 - Sales'. An empty or NULL
            // Code becomes 'N/A', giving 'N/A - Sales'. An empty or NULL Name makes ' - ' + NULL
            // evaluate to NULL, so the suffix falls back to '' and the result is just 'BU01'.
            WizardLockedColumn fieldCode = new WizardLockedColumn("CodeNameDesc", "nvarchar(255)", "ISNULL(NULLIF([BusinessUnit].Code, ''), 'N/A') + ISNULL(' - ' + NULLIF([BusinessUnit].Name, ''), '')", false);

            WizardLockedDimensionAttribute codeNameDesc = new WizardLockedDimensionAttribute("Code Name Desc", fieldCode);

            dimWizard.AddLockedAnalyticalAttribute(codeNameDesc);

            // The table is added after its attributes. Code is then registered as the index by
            // passing the same column object again.
            dimWizard.AddLockedTable(dimTable);
            dimWizard.AddLockedIndex(codeColumn);
            return dimWizard;
        }


    }
}
