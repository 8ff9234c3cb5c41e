/*
 * Defines the production employee dimension as a MEF-exported DimensionModule. The constructor
 * supplies the deployment, process and analysis file names and namespace prefix, and the overrides
 * report fixed text, false for deployment and the color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimProductionEmployee", ModuleID = "112", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProductionEmployee : DimensionModule
    {
        /// <summary>
        /// Initialized before any constructor body runs, so the base constructor already sees
        /// DarkBlue through ModuleColor.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimProductionEmployee()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Production_Employee.";
            AnalysisFile = "ProductionEmployee.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Production Employee"; } }

        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }
    }
}
