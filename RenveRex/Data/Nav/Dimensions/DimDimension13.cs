/*
 * Describes generic dimension 13 as a DimensionModule. The constructor fills inherited settings,
 * including a tabular analysis file named after the dimension number. The overrides return
 * constants: the name, an empty description and a not-deployed state.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Dimenssion 13 dimension
    /// </summary>
    [ModuleUsage(ModuleName = "DimDimension13", ModuleID = "347", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDimension13 : DimensionModule
    {
        public DimDimension13()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_13.";
            AnalysisFile = "Dimension13.xml";
            TranslationOptionsFile = "";
            friendlyName = "Dimension13";
            // The editable flag isn't touched, so the base class value applies.
            TabularAnalysisFile = "TabularDimension13.xml";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get
            {
                return "Dimension 13";
            }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always returns false.
            return false;
        }

        /// <summary>
        /// Starts DarkBlue per instance, and the setter only stores the value.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

    }
}
