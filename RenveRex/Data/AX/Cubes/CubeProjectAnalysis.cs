/*
 * Describes the Project Analysis cube to the module framework: the constructor sets its flow files
 * and namespace, and the overrides give no description, no deployment flow, no deployed state and
 * no dimensions.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.DeploymentFlow;

namespace RenveRex.Data.AX.Cubes
{
    /// <summary>
    /// Project Analysis cube, imported by its package; it lists no dimensions of its own.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeProjectAnalysis", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Axapta)]
    [Export]
    public class CubeProjectAnalysis : CubeModule
    {
        public CubeProjectAnalysis()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Cubes.ProjectAnalysis.";
            AnalysisFile = "";
            TranslationOptionsFile = "";
        }

        public override string Description => "";

        public override string Name => "Project Analysis";

        public override DeploymentFlowObject DeploymentFlow => null;

        /// <summary>
        /// Returns null rather than true or false, so this cube reports no deployed state of its
        /// own.
        /// </summary>
        public override bool? IsModuleDeployed() => null;

        /// <summary>
        /// Creates the empty list on first read and keeps it in _dimensions, so every later read
        /// returns that same list.
        /// </summary>
        public override List<DimensionModule> Dimensions => _dimensions ?? (_dimensions = new List<DimensionModule>());
    }
}
