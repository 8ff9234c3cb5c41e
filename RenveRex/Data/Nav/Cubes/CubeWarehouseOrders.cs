/*
 * Defines the Navision Warehouse Orders cube module, exported as ModuleCore through ModuleUsage
 * and also under its own type so that packages can import it.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.DeploymentFlow;

namespace RenveRex.Data.Nav.Cubes
{
    /// <summary>
    /// Warehouse Orders cube, imported by its package; it lists no dimensions of its own.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeWarehouseOrders", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Navision)]
    [Export]
    public class CubeWarehouseOrders : CubeModule
    {
        public CubeWarehouseOrders()
        {
            // Deployment and process flow files are named; the analysis and translation option
            // files are left empty.
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Cubes.WarehouseOrders.";
            AnalysisFile = "";
            TranslationOptionsFile = "";
        }

        public override string Description => "";

        public override string Name => "Warehouse Orders";

        public override DeploymentFlowObject DeploymentFlow => null;

        /// <summary>
        /// Returns null rather than true or false, so IsDeployed gives no known state for this
        /// cube.
        /// </summary>
        public override bool? IsModuleDeployed() => null;

        /// <summary>
        /// Creates the empty list on first read and keeps it, so dimensions added to it later stay.
        /// </summary>
        public override List<DimensionModule> Dimensions => _dimensions ?? (_dimensions = new List<DimensionModule>());
    }
}
