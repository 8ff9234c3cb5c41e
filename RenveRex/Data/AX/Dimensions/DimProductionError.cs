/*
 * Exports the production error dimension and configures the DimensionModule base, naming a
 * translation options file along with the flow and analysis files and namespace prefix. The
 * remaining overrides return constants or the stored color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimProductionError", ModuleID = "113", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProductionError : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimProductionError()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Production_Error.";
            AnalysisFile = "ProductionError.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Production Error"; } }

        /// <summary>
        /// Returns false on every call; the nullable type is never used for a null answer here.
        /// </summary>
        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
