/*
 * Registers the procurement category dimension for MEF composition. In the constructor it sets its
 * file names, namespace prefix and a group name on the DimensionModule base, and the other members
 * return constants or the stored color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimProcurementCategory", ModuleID = "321", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProcurementCategory : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimProcurementCategory()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Procurement_Category.";
            AnalysisFile = "ProcurementCategory.xml";
            TranslationOptionsFile = "";
            // This is set after the base constructor has run, so the group name replaces any value
            // the base assigned.
            GroupName = "DimItem";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Procurement Category"; } }

        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }
    }
}
