/*
 * Declares the shipment method dimension module, which can be found through MEF Export and
 * ModuleUsage. Beyond the fixed file names and labels, it builds a locked wizard description in
 * SetWizardLockedPropertis. That description holds a stage table with Code and Description
 * columns, and three analytical attributes: a combined code-and-description key, Description and
 * Code. It also holds an index on Code. Every call builds new objects, so callers do not share
 * state through this method.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimShipmentMethod", ModuleID = "301", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimShipmentMethod : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimShipmentMethod()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Shipment_Method.";

            // Both file names are set to empty strings here, whereas the service ledger module
            // names real files.
            AnalysisFile = "";
            TranslationOptionsFile = "";

            friendlyName = "Shipment Method";

            // Assigned through the IsEditable property. Some sibling modules assign the
            // _isEditable field instead.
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
            // This name has no space, while friendlyName and AnalyticalObjectId use "Shipment
            // Method".
            get { return "ShipmentMethod"; }
        }

        public override Color ModuleColor { get => color; set => color = value; }

        public override string AnalyticalObjectId => "Shipment Method";

        /// <summary>
        /// Builds the locked dimension in a fixed order. Columns go into the stage table first,
        /// then the composite key and the Description and Code attributes are added, and last the
        /// table and the Code index. The Code and Description column objects are shared between the
        /// table, the attributes and the index, so setting UseOnAnalysis on them later still shows
        /// through every holder.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            var wizardLockedTable = new WizardLockedStageTable(10);
            wizardLockedTable.SetLocked();

            // Code is column 1 and is the only column that calls SetLocked. Description, column 2,
            // does not.
            var wizardLockedBarcodeColumn = new WizardLockedColumn(1, "Code", true, false, false);
            wizardLockedBarcodeColumn.SetLocked();
            wizardLockedTable.AddLockedColumn(wizardLockedBarcodeColumn);

            var wizardLockedDescriptionColumn = new WizardLockedColumn(2, "Description", false, true, true);
            wizardLockedTable.AddLockedColumn(wizardLockedDescriptionColumn);

            //Wizard Locked dimension
            var wizardLockedDimFromTable = new WizardLockedDimFromTable();

            // Worked example: Code 'STD' with Description 'Standard' gives 'STD - Standard'. An
            // empty Description becomes NULL through NULLIF, and ' - ' + NULL yields NULL in T-SQL
            // by default. ISNULL then turns that into '', so the result is just 'STD'.
            var wizardLockedKey = new WizardLockedColumn("NoNameDesc", "nvarchar(255)",
                "[ShipmentMethod].Code + ISNULL(' - ' + NULLIF([ShipmentMethod].Description, ''), '')", false);

            var noNameAnalyticalAttribute = new WizardLockedDimensionAttribute("Dim Shipment Method", wizardLockedKey);
            wizardLockedDimFromTable.AddLockedAnalyticalAttribute(noNameAnalyticalAttribute);

            // The flag is set just before the column is wrapped in its attribute, and the same
            // happens for Code below.
            wizardLockedDescriptionColumn.UseOnAnalysis = true;
            var analyticalNameAttribute = new WizardLockedDimensionAttribute("Description", wizardLockedDescriptionColumn);
            wizardLockedDimFromTable.AddLockedAnalyticalAttribute(analyticalNameAttribute);

            wizardLockedBarcodeColumn.UseOnAnalysis = true;
            var analyticalBarcodeAttribute = new WizardLockedDimensionAttribute("Code", wizardLockedBarcodeColumn);
            wizardLockedDimFromTable.AddLockedAnalyticalAttribute(analyticalBarcodeAttribute);

            // The table and the index are added only after all three attributes exist. The index
            // reuses the Code column object.
            wizardLockedDimFromTable.AddLockedTable(wizardLockedTable);
            wizardLockedDimFromTable.AddLockedIndex(wizardLockedBarcodeColumn);

            return wizardLockedDimFromTable;
        }
    }
}
