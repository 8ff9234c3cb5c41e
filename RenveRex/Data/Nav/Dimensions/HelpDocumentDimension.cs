/*
 * Declares an exported dimension module whose constructor assigns inherited flow, analysis,
 * namespace and friendlyName values and whose overrides return constants or the stored colour.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID "501", Order = -1, Master instance type, registered as a DimensionModule; [Export] lets
    /// MEF find it without a direct reference.
    /// </summary>
    [ModuleUsage(ModuleName = "HelpDocumentDimension", ModuleID = "501", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule), Order = -1)]
    [Export]
    public class HelpDocumentDimension : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public HelpDocumentDimension()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Help_Document_Dimension.";
            AnalysisFile = "HelpDocumentDimension.xml";
            TranslationOptionsFile = "";
            // The same string as Name and ModuleName.
            friendlyName = "HelpDocumentDimension";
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
                return "HelpDocumentDimension";
            }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Returns the private color field, DarkBlue initially; a set affects only this instance.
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
