/*
 * Declares a dimension module, exported for MEF, whose constructor sets inherited file, namespace
 * and friendlyName values and whose overrides return fixed metadata and the stored colour.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID "503" with Order = -1, like the other Help* modules; the Dim* modules leave Order unset.
    /// </summary>
    [ModuleUsage(ModuleName = "HelpItemBudgetDimension", ModuleID = "503", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule), Order = -1)]
    [Export]
    public class HelpItemBudgetDimension : DimensionModule
    {
        /// <summary>
        /// Per-instance colour, DarkBlue until the setter runs.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public HelpItemBudgetDimension()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Help_Item_Budget_Dimension.";
            AnalysisFile = "HelpItemBudgetDimension.xml";
            TranslationOptionsFile = "";
            // Identical to Name and to the attribute's ModuleName.
            friendlyName = "HelpItemBudgetDimension";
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
                return "HelpItemBudgetDimension";
            }
        }

        /// <summary>
        /// Always false; the null value of bool? is never returned.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Plain get and set over the color field.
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
