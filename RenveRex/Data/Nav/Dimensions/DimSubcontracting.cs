/*
 * Declares the manufacturing subcontracting dimension module, which can be found through MEF
 * Export and ModuleUsage. The constructor sets the flow files, the namespace and
 * Subcontracting.xml as its analysis file. This is the one module here that overrides
 * GetModuleTables.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimSubcontracting", ModuleID = "106", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimSubcontracting : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimSubcontracting()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Subcontracting.";

            AnalysisFile = "Subcontracting.xml";
            TranslationOptionsFile = "";

            // The friendly name adds "(Manufacturing)" to the plain Name "Subcontracting".
            friendlyName = "Subcontracting (Manufacturing)";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Subcontracting"; }
        }

        /// <summary>
        /// Returns false without any check.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor { get => color; set => color = value; }

        /// <summary>
        /// Returns a new TablesColumns on every call and adds nothing to it here. Callers therefore
        /// never share or accumulate state through it.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
