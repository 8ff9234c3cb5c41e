/*
 * Defines the Delivery Mode dimension module, exported through MEF with ModuleID 227 for
 * single-instance use. Its constructor fixes the flow, analysis, namespace and translation options
 * files, and ModuleColor is backed by a per-instance field.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimDeliveryMode", ModuleID = "227", InstanceType = InstanceType.SINGLE, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDeliveryMode : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimDeliveryMode()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Delivery_Mode.";
            AnalysisFile = "DeliveryMode.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }
        public override string Description
        {
            get { return ""; }
        }
        /// <summary>
        /// Always returns false and never null, so the third state that the nullable return type
        /// allows is not used here.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override string Name
        {
            get { return "Delivery Mode"; }
        }

        public override Color ModuleColor
        {
            get => color;
            set => color = value;
        }
    }
}
