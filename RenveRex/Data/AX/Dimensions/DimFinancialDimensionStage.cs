/*
 * Registers the financial dimension stage as a MEF-exported module under ID "215" and sets only
 * the shared flow files and its namespace. Unlike the other modules in this folder, it sets no
 * analysis file and keeps no color field.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimFinancialDimensionStage",
                 ModuleID = "215",
                 InstanceType = InstanceType.StandardInstance,
                 ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimFinancialDimensionStage : DimensionModule
    {
        public DimFinancialDimensionStage()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.FinancialDimensionStage.";
        }

        public override string Description => string.Empty;

        public override string Name => "FinancialDimensionStage";

        /// <summary>
        /// Returns false unconditionally, never null.
        /// </summary>
        protected override bool? IsModuleDeployed() => false;
    }
}
