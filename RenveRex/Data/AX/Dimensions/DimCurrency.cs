/*
 * Registers a currency dimension module for MEF export, set up like the country module apart from
 * its ID, name, namespace and analysis file.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimCurrency", ModuleID = "66", InstanceType = InstanceType.OriginalVersion, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCurrency : DimensionModule
    {
        /// <summary>
        /// Per-instance colour behind ModuleColor, dark blue until set.
        /// </summary>
        Color color = Colors.DarkBlue;
        public DimCurrency()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Currency.";
            AnalysisFile = "Currency.xml";
            TranslationOptionsFile = "";
        }

        public override string Description => "";

        public override string Name => "Currency";

        /// <summary>
        /// Returns false on every call, never null, so this override answers not deployed
        /// regardless of any state.
        /// </summary>
        protected override bool? IsModuleDeployed() => false;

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
    }
}
