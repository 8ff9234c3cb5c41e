/*
 * Describes generic dimension 17 as a DimensionModule. The constructor fills inherited settings
 * and a tabular analysis file. The overrides return a fixed name, an empty description and a
 * not-deployed state.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Dimenssion 17 dimension
    /// </summary>
    [ModuleUsage(ModuleName = "DimDimension17", ModuleID = "351", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDimension17 : DimensionModule
    {
        public DimDimension17()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_17.";
            AnalysisFile = "Dimension17.xml";
            TranslationOptionsFile = "";
            friendlyName = "Dimension17";
            // The editable flag is not assigned, so the base value applies here.
            TabularAnalysisFile = "TabularDimension17.xml";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get
            {
                return "Dimension 17";
            }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always returns false.
            return false;
        }

        /// <summary>
        /// Starts DarkBlue for each instance, and the setter only stores the value.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

    }
}
