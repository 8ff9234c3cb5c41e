/*
 * Defines the Data Source dimension module, exported through MEF and tagged with ModuleID 68 for
 * single-instance use. The constructor fixes its flow, analysis and namespace settings. The other
 * members return constants, except ModuleColor, which is backed by a field.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimDataSource", ModuleID = "68", InstanceType = InstanceType.SINGLE, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDataSource : DimensionModule
    {
        /// <summary>
        /// Starts at DarkBlue. ModuleColor reads and writes only this field, so a change affects
        /// just this instance and not the other dimension modules.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimDataSource()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Data_Source.";
            AnalysisFile = "DataSource.xml";
            TranslationOptionsFile = "";
        }
        public override string Description
        {
            get { return ""; }
        }
        public override string Name
        {
            get { return "Data Source"; }
        }
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor
        {
            get => color;
            set => color = value;
        }
    }
}
