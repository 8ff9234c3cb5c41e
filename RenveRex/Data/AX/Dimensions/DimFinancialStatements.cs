/*
 * Registers the Financial Statements dimension as a MEF-exported module under ID "332" and points
 * its inherited settings at the shared flow files, FinancialStatements.xml and its namespace. It
 * reports itself as not deployed and keeps a per-instance color.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimFinancialStatements",
                 ModuleID = "332",
                 InstanceType = InstanceType.StandardInstance,
                 ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimFinancialStatements : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimFinancialStatements()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The namespace suffix uses an underscore, while the Name value "FinancialStatements"
            // has none; the two are kept separately.
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Financial_Statements.";
            AnalysisFile = "FinancialStatements.xml";
            TranslationOptionsFile = "";
        }

        public override string Description => "";

        public override string Name
        {
            get
            {
                return "FinancialStatements";
            }
        }
        #region Panel UI

        /// <summary>
        /// Returns false unconditionally, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Backed by an instance field that starts DarkBlue; a set changes only this instance.
        /// </summary>
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        #endregion
    }
}
