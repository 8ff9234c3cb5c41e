/*
 * Provides the production job dimension as a MEF part. The constructor fills in the base module's
 * flow, analysis and translation options file names and namespace prefix, and the overrides return
 * fixed values or the color field.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimProductionJob", ModuleID = "114", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProductionJob : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// These property writes follow the base constructor, so they take precedence over any
        /// values it set.
        /// </summary>
        public DimProductionJob()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Production_Job.";
            AnalysisFile = "ProductionJob.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Production Job"; } }

        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
