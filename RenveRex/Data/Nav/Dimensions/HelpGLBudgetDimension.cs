/*
 * Exports a MEF dimension module that fills in inherited file, namespace and friendlyName
 * properties on construction and reports fixed name, deployment and colour data.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Carries ID "502" and the Order = -1 setting shared by all the Help* modules.
    /// </summary>
    [ModuleUsage(ModuleName = "HelpGLBudgetDimension", ModuleID = "502", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule), Order = -1)]
    [Export]
    public class HelpGLBudgetDimension : DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor; every new instance begins at DarkBlue.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public HelpGLBudgetDimension()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Help_GL_Budget_Dimension.";
            AnalysisFile = "HelpGLBudgetDimension.xml";
            TranslationOptionsFile = "";
            // Matches the value returned by Name.
            friendlyName = "HelpGLBudgetDimension";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }


        public override string Name
        {
            get
            {
                return "HelpGLBudgetDimension";
            }
        }

        /// <summary>
        /// Constant false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Reads and writes the color field; Color is a struct, so it is stored by value.
        /// </summary>
        public override Color ModuleColor
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
            }
        }
    }
}
