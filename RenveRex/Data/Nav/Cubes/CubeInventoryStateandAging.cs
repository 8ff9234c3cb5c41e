/*
 * Declares the inventory state and aging cube. It carries a single imported aging dimension and
 * names the imported inventory cube as its merge target. The constructor sets the flow, analysis
 * and namespace resources but not the translation options file, so that property keeps whatever
 * the base class gives it.
 */
using RenveRex.Data.Module;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Cubes
{
    [ModuleUsage(ModuleName = "CubeInventoryStateandAging", ModuleID = "257", ModuleType = typeof(CubeModule))]
    [Export]
    public class CubeInventoryStateandAging : CubeModule
    {
        Color color = Colors.DarkBlue;
        public CubeInventoryStateandAging()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.Inventory_State___Aging.";
            this.AnalysisFile = "CubeInventoryState.xml";
        }


        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_INVENTORYSTATEANDAGING");
            }
        }
        public override string Name
        {
            get
            {
                // The display name is shorter than the module name and leaves out the word state.
                return "Inventory Aging";
            }
        }

        public override Color ModuleColor
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
            }
        }
        public override DeploymentFlowObject DeploymentFlow
        {
            get
            {
                return null;
            }
        }

        public override bool? IsModuleDeployed()
        {
            // Returns null without consulting the aging dimension.
            return null;
        }
        /// <summary>
        /// Points at the imported inventory cube, so it is null until composition sets that import.
        /// </summary>
        public override CubeModule MergeWith
        {
            get
            {
                return Inventory;
            }
        }

        List<DimensionModule> _dimensions = null;

        /// <summary>
        /// Holds one entry, the aging dimension, built on first read and cached for later reads.
        /// </summary>
        public override List<DimensionModule> Dimensions
        {
            get
            {
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();

                    _dimensions.Add(InventoryAging);
                }

                return _dimensions;
            }
        }

        [Import]
        public DimInventoryAging InventoryAging { get; set; }

        [Import]
        public CubeInventory Inventory { get; set; }
    }
}
