/*
 * Registers the customer posting group dimension as a MEF export and sets its module files and
 * metadata in the constructor. AnalysisFile is left empty, and the class overrides no wizard or
 * table definition. Name, Description and IsModuleDeployed return fixed values. ModuleColor reads
 * and writes the instance's color field, which starts as DarkBlue.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using CustomizationUsageAttribute = RenveRex.Data.Module.ModuleUsageAttribute;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [CustomizationUsage(ModuleName = "DimCustomerPostingGroup", ModuleID = "5", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCustomerPostingGroup : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimCustomerPostingGroup()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Customer_Posting_Group.";
            AnalysisFile = "";
            TranslationOptionsFile = "";

            this.friendlyName = "Customer Posting Group";
            // Marked editable, as DimCustomer is.
            this._isEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }


        protected override bool? IsModuleDeployed()
        {
            // Always false; the nullable null value is never returned.
            return false;
        }

        public override string Name
        {
            get { return "Customer Posting Group"; }
        }

        public override Color ModuleColor
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }


    }
}
