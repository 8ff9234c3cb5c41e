/*
 * Declares the shipping agent dimension module, which can be found through MEF Export and
 * ModuleUsage. It mirrors the shipment method module but reads a Name column rather than
 * Description. SetWizardLockedPropertis returns a new locked description on each call. That
 * description holds a stage table with Code and Name columns, a composite code-and-name key
 * attribute, Name and Code attributes, and an index on Code.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimShippingAgent", ModuleID = "302", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimShippingAgent : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimShippingAgent()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Shipping_Agent.";

            // No analysis or translation options file is named for this module.
            AnalysisFile = "";
            TranslationOptionsFile = "";

            friendlyName = "Shipping Agent";

            IsEditable = true;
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
            // The name is written without a space, unlike friendlyName and AnalyticalObjectId
            // ("Shipping Agent").
            get { return "ShippingAgent"; }
        }

        public override Color ModuleColor { get => color; set => color = value; }

        public override string AnalyticalObjectId => "Shipping Agent";

        /// <summary>
        /// Adds columns to the stage table first, then attributes in the order key, Name, Code, and
        /// then the table and the Code index. The column objects are shared by reference between
        /// the table, the attributes and the index.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            var wizardLockedTable = new WizardLockedStageTable(291);
            wizardLockedTable.SetLocked();

            // Only the Code column, at position 1, is locked. The Name column at position 2 is
            // left unlocked.
            var wizardLockedBarcodeColumn = new WizardLockedColumn(1, "Code", true, false, false);
            wizardLockedBarcodeColumn.SetLocked();
            wizardLockedTable.AddLockedColumn(wizardLockedBarcodeColumn);

            var wizardLockedDescriptionColumn = new WizardLockedColumn(2, "Name", false, true, true);
            wizardLockedTable.AddLockedColumn(wizardLockedDescriptionColumn);

            //Wizard Locked dimension
            var wizardLockedDimFromTable = new WizardLockedDimFromTable();

            // Worked example: Code 'AIR' with Name 'Air Freight' gives 'AIR - Air Freight'. An
            // empty Name turns into NULL through NULLIF, the concatenation becomes NULL, and
            // ISNULL yields '', which leaves 'AIR'.
            var wizardLockedKey = new WizardLockedColumn("NoNameDesc", "nvarchar(255)",
                "[ShippingAgent].Code + ISNULL(' - ' + NULLIF([ShippingAgent].Name, ''), '')", false);

            var noNameAnalyticalAttribute = new WizardLockedDimensionAttribute("Dim Shipping Agent", wizardLockedKey);
            wizardLockedDimFromTable.AddLockedAnalyticalAttribute(noNameAnalyticalAttribute);

            // UseOnAnalysis is switched on for Name and Code before each is wrapped in its
            // attribute.
            wizardLockedDescriptionColumn.UseOnAnalysis = true;
            var analyticalNameAttribute = new WizardLockedDimensionAttribute("Name", wizardLockedDescriptionColumn);
            wizardLockedDimFromTable.AddLockedAnalyticalAttribute(analyticalNameAttribute);

            wizardLockedBarcodeColumn.UseOnAnalysis = true;
            var analyticalBarcodeAttribute = new WizardLockedDimensionAttribute("Code", wizardLockedBarcodeColumn);
            wizardLockedDimFromTable.AddLockedAnalyticalAttribute(analyticalBarcodeAttribute);

            // The index is built on the same Code column object that was added to the table.
            wizardLockedDimFromTable.AddLockedTable(wizardLockedTable);
            wizardLockedDimFromTable.AddLockedIndex(wizardLockedBarcodeColumn);

            return wizardLockedDimFromTable;
        }
    }
}
