/*
 * Exports a dimension module for MEF that sets its inherited file, namespace and friendlyName
 * values in the constructor and answers name, deployment and colour queries with fixed or stored
 * values.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Among these modules, Order = -1 appears only on the Help* modules, and none of the Dim*
    /// modules sets Order; the ID is "507".
    /// </summary>
    [ModuleUsage(ModuleName = "HelpDimensionSetEntry", ModuleID = "507", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule), Order = -1)]
    [Export]
    public class HelpDimensionSetEntry : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public HelpDimensionSetEntry()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Help_Dimension_Set_Entry.";
            AnalysisFile = "HelpDimensionSetEntry.xml";
            TranslationOptionsFile = "";
            // friendlyName, Name and the attribute's ModuleName all carry the same string.
            friendlyName = "HelpDimensionSetEntry";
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
                return "HelpDimensionSetEntry";
            }
        }

        /// <summary>
        /// Hard-coded false; the nullable return never yields null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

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
