/*
 * Defines a dimension module for due analysis, exported for MEF composition with Dynamics365
 * metadata. Its constructor sets its file names and a namespace prefix. Besides reporting itself
 * as not deployed, it overrides the table lookup so that callers receive a freshly built
 * TablesColumns object.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDueAnalysis", ModuleID = "37", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDueAnalysis : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimDueAnalysis()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Due_Analysis.";

            AnalysisFile = "DueAnalysis.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Due Analysis";

        }
        public override string Description => "";
        public override string Name => "Due Analysis";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
        /// <summary>
        /// Builds a new TablesColumns on each call rather than returning a shared one, so changes a
        /// caller makes to the result do not reach other callers.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
