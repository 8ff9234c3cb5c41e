/*
 * Registers the company-for-filtering dimension as an MEF-exported module. The constructor sets
 * the flow and analysis files, adds a tabular analysis file, and sets the namespace prefix. Its
 * expression-bodied overrides return an empty description, a fixed name, a new empty table set on
 * each call, and false for deployment.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;

namespace RenveRex.Data.AX.Dimensions
{
    [Export]
    [ModuleUsage(ModuleName = "DimCompanyForFilteringDimensions", ModuleID = "342", InstanceType = InstanceType.AX, ModuleType = typeof(DimensionModule))]
    public class DimCompanyForFilteringDimensions : DimensionModule
    {
        public DimCompanyForFilteringDimensions()
        {
            DeploymentFile  = "DeploymentFlow.xml";
            ProcessFile     = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.CompanyForFilteringDimensions.";
            AnalysisFile    = "CompanyForFilteringDimensions.xml";
            TabularAnalysisFile = "TabularCompanyForFilteringDimensions.xml";
        }

        public override string Description => string.Empty;

        public override string Name => "CompanyForFilteringDimensions";

        /// <summary>
        /// Always false, so the module never reports as deployed.
        /// </summary>
        protected override bool? IsModuleDeployed() => false;

        public override TablesColumns GetModuleTables() => new TablesColumns();
    }
}
