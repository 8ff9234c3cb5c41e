/*
 * Declares the packing slip dimension as a MEF part identified by the ModuleUsage attribute. The
 * constructor configures the DimensionModule base with its flow and analysis files and namespace
 * prefix.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimPackingSlip", ModuleID = "229", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimPackingSlip : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimPackingSlip()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Packing_Slip.";
            AnalysisFile = "PackingSlip.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        protected override bool? IsModuleDeployed() { return false; }

        /// <summary>
        /// Name is the spaced form and is independent of the attribute's ModuleName, which has no
        /// spaces.
        /// </summary>
        public override string Name { get { return "Packing Slip"; } }

        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
