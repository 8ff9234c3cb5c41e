/*
 * Describes the sales forecast cube, exported for MEF, whose only dimensions are the forecast
 * model and project modules and which names the imported sales cube as the cube it merges with.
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
        ModuleName = "CubeSalesForecast", ModuleID = "240",
        ModuleType = typeof(CubeModule), InstanceType = InstanceType.Multiple)]
    [Export]
    public class CubeSalesForecast : CubeModule
    {
        // module properties
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;
        /// <summary>
        /// Replaced by a new list on every read of Dimensions.
        /// </summary>
        List<DimensionModule> _dimensions = null;
        public CubeSalesForecast()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Cubes.Sales_Forecast.";
            AnalysisFile = "CubeSalesForecast.xml";
        }
        public override string Description
        {
            get { return ResourceMessages.PackageDescription("AX_SALESFORECAST"); }
        }
        public override string Name
        {
            get { return "Sales Forecast"; }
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
                _dimensions = new List<DimensionModule>();

                // DataVersion is read without a null check, so it has to be assigned before this
                // getter runs; a version of "*" or an empty string gives an empty list.
                if (DataVersion.DataSourceVersion == "*" || DataVersion.DataSourceVersion == string.Empty)
                    return _dimensions;
                else
                {
                    // Added with List.Add rather than AddDimension, and without looping over
                    // AllDataSourceVersions, so the result always has exactly these two entries in
                    // this order.
                    _dimensions.Add(ForecastModel);
                    _dimensions.Add(Project);
                    return _dimensions;
                }
            }
        }
        /// <summary>
        /// Returns the imported CubeSales instance, which is null until MEF has composed this
        /// module.
        /// </summary>
        public override CubeModule MergeWith { get { return CubeSales; } }
        [Import]
        public DimForecastModel ForecastModel { get; set; }
        [Import]
        public DimProject Project { get; set; }
        [Import]
        public CubeSales CubeSales { get; set; }
    }
}
