/*
 * Exports a dimension module for MEF that assigns inherited flow, analysis, namespace and
 * friendlyName settings in its constructor and reports constant name, deployment and colour
 * values.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Registered with ID "506" as a Master DimensionModule; like each Help* module, it gives Order
    /// = -1 in the attribute.
    /// </summary>
    [ModuleUsage(ModuleName = "HelpProductionDocumentDimension", ModuleID = "506", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule), Order = -1)]
    [Export]
    public class HelpProductionDocumentDimension : DimensionModule
    {
        /// <summary>
        /// Per-instance colour, DarkBlue until changed through ModuleColor.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public HelpProductionDocumentDimension()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Help_Production_Document_Dimension.";
            AnalysisFile = "HelpProductionDocumentDimension.xml";
            TranslationOptionsFile = "";
            // The same string as Name and ModuleName.
            friendlyName = "HelpProductionDocumentDimension";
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
                return "HelpProductionDocumentDimension";
            }
        }

        /// <summary>
        /// Always returns false; the nullable type's null case is never used.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Reads and writes the color field, so a set changes only this instance's colour.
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
