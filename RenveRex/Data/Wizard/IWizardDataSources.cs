/*
 * Contract for the wizard back end: it exposes the app, the instance, a settable customization
 * data source and the load info, and it declares operations that delete cubes or dimensions,
 * reload sources, partitions and plans, and generate cube, dimension, DimCalcGroups and analysis
 * scripts.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.General.External;
using RenveRex.Model.WizardDataSource;
using RenveRex.Model.General.External;

namespace RenveRex.Data.Wizard
{
    /// <summary>
    /// The wizard back end: the instance's customization data source and the wizard files built
    /// from it.
    /// </summary>
    public interface IWizardDataSources
    {
        AppInstance App { get; }
        RalreTo Instance { get; }
        DataSource4Customization DataSource { get; set; }
        WizardSourcesLoadInfo LoadInfo { get; }

        void DeleteAllNonUsedDimensions();
        /// <summary>
        /// Takes only the cube ID; the next method also deletes the dimensions on that cube.
        /// </summary>
        void DeleteCube(string cubeId);
        void DeleteCubeAndDimensionsOnCube(string cubeId);
        /// <summary>
        /// When called with no argument, reloadAll is false.
        /// </summary>
        void ReloadWizardDataSources(bool reloadAll = false);
        void ReloadPartitions();
        /// <summary>
        /// Each table reload takes the one source it works on: a PBI datamart source here, an
        /// external source in the next method.
        /// </summary>
        void ReloadPbiDatamartSourceTables(RenveRex.Model.General.PBI.PbiDatamartDataSource pbiDatamartDataSource);
        void ReloadExternalDataSourceTables(ExternalDataSource externalDataSource);
        /// <summary>
        /// The Generate methods take no arguments and return nothing.
        /// </summary>
        void GenerateAllCubesScripts();
        void GenerateAllDimensionsScripts();
        void GenerateAllDimCalcGroupsScripts();
        void GenerateAnalysisScripts();
        void ReloadSelectedProcessExecutionPlan();
    }
}
