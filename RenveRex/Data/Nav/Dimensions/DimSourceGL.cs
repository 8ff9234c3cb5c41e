/*
 * Declares the source GL dimension module, which can be found through MEF Export and ModuleUsage.
 * It sets the flow files, the namespace and SourceGL.xml as its analysis file. It leaves the
 * translation options file empty.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimSourceGL", ModuleID = "261", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimSourceGL : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimSourceGL()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Source_GL.";

            AnalysisFile = "SourceGL.xml";
            TranslationOptionsFile = "";

            // This constructor assigns no friendlyName, unlike most modules here. It sets
            // _isEditable directly rather than through IsEditable.
            _isEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Source GL"; }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor { get => color; set => color = value; }
    }
}
