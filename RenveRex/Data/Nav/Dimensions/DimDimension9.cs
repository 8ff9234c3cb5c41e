/*
 * Declares a dimension module that MEF can discover through its Export attribute; ModuleUsage
 * gives it the name DimDimension9 and ID 343. The constructor fills in the inherited file names
 * and module namespace, including a tabular analysis file. The module reports itself as not
 * deployed and has an empty description.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [Export]
    [ModuleUsage(ModuleName = "DimDimension9", ModuleID = "343"
         , InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    public class DimDimension9 : DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor. Each instance starts at DarkBlue and can be recolored
        /// through the setter without affecting other instances.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimDimension9()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_9.";
            AnalysisFile = "Dimension9.xml";
            TranslationOptionsFile = "";
            friendlyName = "Dimension9";
            TabularAnalysisFile = "TabularDimension9.xml";
        }

        public override string Description
        {
            get { return "";}
        }

        public override string Name
        {
            get { return "Dimension 9"; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always false and never null, so this class never uses the nullable result to signal
            // an unknown state.
            return false;
        }

        public override Color ModuleColor
        {
            get { return this.color; }
            set { this.color = value; }
        }
    }
}
