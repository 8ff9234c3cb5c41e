/*
 * Declares the service ledger dimension module. The Export attribute lets a MEF container build
 * it, and ModuleUsage tags it as a main-instance DimensionModule. The constructor only assigns the
 * inherited flow, analysis and translation file names, the module namespace and the friendly name.
 * The overrides return fixed values apart from the colour.
 */
using System.Windows.Media;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// The ModuleName in this attribute matches the class name. It is one of several attributes
    /// here that list this type with its ID as a dimension module.
    /// </summary>
    [ModuleUsage(ModuleName = "DimServiceLedger", ModuleID = "327", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimServiceLedger : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimServiceLedger()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Service_Ledger.";

            AnalysisFile = "ServiceLedger.xml";
            TranslationOptionsFile = "TranslationOptions.xml";

            friendlyName = "Service Ledger";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Service Ledger"; }
        }

        /// <summary>
        /// Always returns false, never null, without checking anything. The module therefore
        /// reports itself as not deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Reads and writes a per-instance field that starts as DarkBlue. A change affects only
        /// this object.
        /// </summary>
        public override Color ModuleColor { get => color; set => color = value; }
    }
}
