/*
 * Describes the shop floor control cube, exported for MEF, which contributes no dimensions of its
 * own and names the imported production cube as the cube it merges with.
 */
using RenveRex.Data.AX.Dimensions;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Module.Classes;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace RenveRex.Data.AX.Cubes
{
    [ModuleUsageAttribute(
        ModuleName = "CubeShopFloorControl", ModuleID = "151",
        ModuleType = typeof(CubeModule), InstanceType = InstanceType.Multiple)]
    [Export]
    public class CubeShopFloorControl : CubeModule
    {
        // module properties
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;
        /// <summary>
        /// Created on the first read of Dimensions and then returned as the same instance on every
        /// later read.
        /// </summary>
        List<DimensionModule> _dimensions = null;
        public CubeShopFloorControl()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Cubes.Shop_Floor_Control.";
            // The analysis file name is abbreviated rather than following the class name.
            AnalysisFile = "CubeSFC.xml";
            TranslationOptionsFile = "";

        }
        public override string Description
        {
            get { return ResourceMessages.PackageDescription("AX_SHOPFLOORCONTROL"); }
        }
        public override string Name
        {
            get { return "Shop Floor Control"; }
        }
        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        public override DeploymentFlowObject DeploymentFlow { get { return null; } }
        public override bool? IsModuleDeployed() { return null; }

        public override List<DimensionModule> Dimensions
        {
            get
            {
                // Unlike the other cubes here, the list is built once and kept. Nothing in this
                // class adds to it, so it stays empty unless a caller changes the returned list.
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();
                }

                return _dimensions;
            }
        }
        /// <summary>
        /// Returns the imported CubeProduction, which is null until MEF composition sets it.
        /// </summary>
        public override CubeModule MergeWith { get { return Production; } }
        [Import]
        public CubeProduction Production { get; set; }
    }
}
