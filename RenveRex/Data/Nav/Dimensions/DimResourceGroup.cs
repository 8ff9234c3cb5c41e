/*
 * Registers the Resource Group dimension as a MEF-exported module. The constructor fills in the
 * base class's file and namespace settings. SetWizardLockedPropertis returns a new locked
 * definition with one stage table, one computed "No - Name" attribute and an index on the No
 * column.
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
    [ModuleUsage(ModuleName = "DimResourceGroup", ModuleID = "51", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimResourceGroup : DimensionModule
    {
        /// <summary>
        /// Per-instance color for ModuleColor; it stays DarkBlue until the setter replaces it.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimResourceGroup()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Resource_Group.";
            AnalysisFile = "ResourceGroup.xml";
            TranslationOptionsFile = "";
            friendlyName = "Resource Group";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }
        public override string Name
        {
            get
            {
                return "Resource Group";
            }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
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
                return "Dim Resource Group";
            }
        }
        /// <summary>
        /// Each call builds new objects. The column held in the Description variable is read from
        /// field 2 under the name "Name", which is the column the computed expression below reads
        /// as [ResourceGroup].Name.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            WizardLockedStageTable ResourceGroup = new WizardLockedStageTable(152);
            ResourceGroup.SetLocked();
            WizardLockedColumn No = new WizardLockedColumn(1, "No", false, false, false);
            No.SetLocked();
            ResourceGroup.AddLockedColumn(No);
            WizardLockedColumn Description = new WizardLockedColumn(2, "Name", false, false, false);
            ResourceGroup.AddLockedColumn(Description);



            WizardLockedDimFromTable DimResourceGroup = new WizardLockedDimFromTable();

            // Example: No 'G1' with Name 'Office' gives 'G1 - Office'. An empty or NULL Name
            // leaves just 'G1', because NULLIF turns '' into NULL and ISNULL replaces the NULL
            // suffix with ''.
            WizardLockedColumn NoNameDesc = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[ResourceGroup].No + ISNULL(' - ' + NULLIF([ResourceGroup].Name, ''), '')", false);
            WizardLockedDimensionAttribute NoNameDescAttribute = new WizardLockedDimensionAttribute("No Name Desc", NoNameDesc);
            DimResourceGroup.AddLockedAnalyticalAttribute(NoNameDescAttribute);


            DimResourceGroup.AddLockedTable(ResourceGroup);
            // This is the same No object that was locked and added to the stage table above.
            DimResourceGroup.AddLockedIndex(No);


            return DimResourceGroup;
        }

    }
}
