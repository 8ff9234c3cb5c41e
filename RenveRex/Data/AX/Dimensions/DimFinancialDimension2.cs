/*
 * Registers Financial Dimension 2 as a MEF-exported dimension module under ID "82" and points its
 * inherited settings at the shared flow files, Dimension2.xml, TabularFinancialDimension2.xml and
 * its namespace. It reports itself as not deployed.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimFinancialDimension2",
                 ModuleID = "82",
                 InstanceType = InstanceType.StandardInstance,
                 ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimFinancialDimension2 : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Besides the settings the Employee module sets, this also fills TabularAnalysisFile; the
        /// file names and namespace suffix carry the class's number 2.
        /// </summary>
        public DimFinancialDimension2()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Financial_Dimension_2.";
            AnalysisFile = "Dimension2.xml";
            TranslationOptionsFile = "";
            TabularAnalysisFile = "TabularFinancialDimension2.xml";
        }

        public override string Description => "";

        public override string Name
        {
            get
            {
                return "Financial Dimension 2";
            }
        }
        #region Panel UI

        /// <summary>
        /// Returns false unconditionally, never null; the color below starts DarkBlue per instance.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        #endregion
    }
}
