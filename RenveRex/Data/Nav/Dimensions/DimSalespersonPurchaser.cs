/*
 * Registers the salesperson/purchaser dimension as a MEF-exported, editable module and defines its
 * locked structure. That structure is one stage table with a Code key and a Name column, a
 * computed "Code - Name" attribute, plain Code and Name attributes, and an index on Code. The
 * constructor sets the file names and namespace the base class works with.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimSalespersonPurchaser", ModuleID = "32", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimSalesPersonPurchaser : DimensionModule
    {
        /// <summary>
        /// Per-instance color for ModuleColor; DarkBlue until replaced through the setter.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimSalesPersonPurchaser()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Salesperson_Purchaser.";
            AnalysisFile = ".xml";
            TranslationOptionsFile = "";
            friendlyName = "Salesperson Purchaser";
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
                return "SalespersonPurchaser";
            }
        }

        public override Color ModuleColor
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public override string AnalyticalObjectId
        {
            get
            {
                return "Salesperson-Purchaser";
            }
        }
        /// <summary>
        /// Builds new objects on each call. The Code and Name columns are shared between the stage
        /// table and the attributes, so setting UseOnAnalysis below changes the same objects the
        /// table holds.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            WizardLockedStageTable RetailSetupTable = new WizardLockedStageTable(13);
            RetailSetupTable.SetLocked();
            WizardLockedColumn Code = new WizardLockedColumn(1, "Code", true, false, false);
            Code.SetLocked();
            RetailSetupTable.AddLockedColumn(Code);
            WizardLockedColumn Name = new WizardLockedColumn(2, "Name", false, true, true);
            RetailSetupTable.AddLockedColumn(Name);


            WizardLockedDimFromTable SaleAndReceivable = new WizardLockedDimFromTable();
            // Example: Code 'SP01' with Name 'North Team' gives 'SP01 - North Team'. An empty or
            // NULL Name gives just 'SP01', because NULLIF turns '' into NULL and ISNULL replaces
            // the NULL suffix with ''.
            WizardLockedColumn SalespersonPurhaserCodeName = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[SalespersonPurchaser].Code + ISNULL(' - ' + NULLIF([SalespersonPurchaser].Name, ''), '')", false);
            WizardLockedDimensionAttribute SalespersonPurhaserCodeNameAttribute = new WizardLockedDimensionAttribute("Dim Sales Person", SalespersonPurhaserCodeName);
            SaleAndReceivable.AddLockedAnalyticalAttribute(SalespersonPurhaserCodeNameAttribute);

            // UseOnAnalysis is set before Code is wrapped, on the column object the stage table
            // already holds.
            Code.UseOnAnalysis = true;
            WizardLockedDimensionAttribute CodeAttribute = new WizardLockedDimensionAttribute("Code", Code);
            SaleAndReceivable.AddLockedAnalyticalAttribute(CodeAttribute);

            Name.UseOnAnalysis = true;
            WizardLockedDimensionAttribute NameAttribute = new WizardLockedDimensionAttribute("Name", Name);
            SaleAndReceivable.AddLockedAnalyticalAttribute(NameAttribute);

            SaleAndReceivable.AddLockedTable(RetailSetupTable);
            // The index uses the same locked Code object that serves as the table key and the
            // "Code" attribute.
            SaleAndReceivable.AddLockedIndex(Code);
            return SaleAndReceivable;
        }
    }
}
