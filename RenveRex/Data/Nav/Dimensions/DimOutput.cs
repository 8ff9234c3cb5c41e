/*
 * Provides the output dimension module to the host through attribute metadata and a MEF export.
 * The constructor sets its flow and analysis files and namespace, with no translation options
 * file, and the overrides are constants apart from the color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 107 is the lowest ID in this set.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimOutput", ModuleID = "107", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimOutput : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimOutput()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Output.";
            AnalysisFile = "Output.xml";
            // Empty, so no translation options file is named.
            TranslationOptionsFile = "";
            friendlyName = "Output";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "Output";
            }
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
