/*
 * Declares the source code dimension module, which can be found through MEF Export and
 * ModuleUsage. It follows the same locked-wizard pattern as the shipment method module. Each call
 * to SetWizardLockedPropertis builds a new stage table with locked Code and Description columns.
 * It adds a composite key attribute, Description and Code attributes, and an index on Code.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimSourceCode", ModuleID = "33", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimSourceCode : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimSourceCode()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Source_Code.";

            AnalysisFile = "";
            TranslationOptionsFile = "";

            friendlyName = "Source Code";
            // Writes the _isEditable field directly, while the shipment and shipping modules
            // assign IsEditable.
            _isEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }

        protected override bool? IsModuleDeployed(){
            return false;
        }

        public override string Name
        {
            get { return "SourceCode"; }
        }

        public override Color ModuleColor { get => color; set => color = value; }

        /// <summary>
        /// Unlike the shipment modules, this analytical ID has no space, so it matches Name
        /// exactly.
        /// </summary>
        public override string AnalyticalObjectId => "SourceCode";

        /// <summary>
        /// Columns are filled first, then attributes in the order key, Description, Code, and last
        /// the table and the Code index. Because the column objects are shared, setting
        /// UseOnAnalysis on them is seen by the table as well as by the attributes.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            var wizardLockedTable = new WizardLockedStageTable(230);
            wizardLockedTable.SetLocked();

            // Code is position 1 and is the only locked column.
            var wizardLockedBarcodeColumn = new WizardLockedColumn(1, "Code", true, false, false);
            wizardLockedBarcodeColumn.SetLocked();
            wizardLockedTable.AddLockedColumn(wizardLockedBarcodeColumn);

            var wizardLockedDescriptionColumn = new WizardLockedColumn(2, "Description", false, true, true);
            wizardLockedTable.AddLockedColumn(wizardLockedDescriptionColumn);

            //Wizard Locked dimension
            var wizardLockedDimFromTable = new WizardLockedDimFromTable();

            // Worked example: Code 'SALES' with Description 'Sales' gives 'SALES - Sales'. A blank
            // Description goes to NULL through NULLIF, the concatenation becomes NULL, and ISNULL
            // returns '', which gives just 'SALES'.
            var wizardLockedKey = new WizardLockedColumn("NoNameDesc", "nvarchar(255)",
                "[SourceCode].Code + ISNULL(' - ' + NULLIF([SourceCode].Description, ''), '')", false);

            var noNameAnalyticalAttribute = new WizardLockedDimensionAttribute("Dim Source Code", wizardLockedKey);
            wizardLockedDimFromTable.AddLockedAnalyticalAttribute(noNameAnalyticalAttribute);

            // The flag is set before the attribute wraps the column, and the same is done for Code
            // below.
            wizardLockedDescriptionColumn.UseOnAnalysis = true;
            var analyticalNameAttribute = new WizardLockedDimensionAttribute("Description", wizardLockedDescriptionColumn);
            wizardLockedDimFromTable.AddLockedAnalyticalAttribute(analyticalNameAttribute);

            wizardLockedBarcodeColumn.UseOnAnalysis = true;
            var analyticalBarcodeAttribute = new WizardLockedDimensionAttribute("Code", wizardLockedBarcodeColumn);
            wizardLockedDimFromTable.AddLockedAnalyticalAttribute(analyticalBarcodeAttribute);

            // The index reuses the Code column object already held by the table.
            wizardLockedDimFromTable.AddLockedTable(wizardLockedTable);
            wizardLockedDimFromTable.AddLockedIndex(wizardLockedBarcodeColumn);

            return wizardLockedDimFromTable;
        }
    }
}
