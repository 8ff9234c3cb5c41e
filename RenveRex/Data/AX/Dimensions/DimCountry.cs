/*
 * Registers a country dimension module for MEF export, fixing in its constructor the deployment,
 * process and analysis file names and the namespace it carries, and keeping a settable display
 * colour that starts as dark blue.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;

using RenveRex.Data.Module;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimCountry", ModuleID = "225", InstanceType = InstanceType.OriginalVersion, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCountry : DimensionModule
    {
        /// <summary>
        /// Backing store for ModuleColor; each instance starts dark blue and keeps any colour later
        /// assigned.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimCountry()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Country.";
            AnalysisFile = "Country.xml";
            TranslationOptionsFile = "";
        }

        public override string Description => "";

        protected override bool? IsModuleDeployed() => false;

        public override string Name => "Country";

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
