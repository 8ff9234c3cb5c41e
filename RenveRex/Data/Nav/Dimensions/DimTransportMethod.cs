/*
 * Declares the transport method dimension module, which can be found through MEF Export and
 * ModuleUsage. The constructor sets the flow files, the namespace and the friendly name, and marks
 * the module editable. The analysis and translation file names are left as empty strings.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimTransportMethod", ModuleID = "300", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimTransportMethod : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimTransportMethod()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Transport_Method.";

            AnalysisFile = "";
            TranslationOptionsFile = "";

            friendlyName = "Transport Method";

            // Assigned through the IsEditable property rather than the _isEditable field.
            IsEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed(){
            return false;
        }

        public override string Name
        {
            // Written without a space, unlike friendlyName "Transport Method".
            get { return "TransportMethod"; }
        }

        public override Color ModuleColor { get => color; set => color = value; }
    }
}
