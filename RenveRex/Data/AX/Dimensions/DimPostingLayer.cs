/*
 * Sets up the posting layer dimension as an exported DimensionModule whose constructor names the
 * deployment, process, analysis and translation options files and its namespace prefix. The rest
 * are constant overrides and a color property.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimPostingLayer", ModuleID = "150", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimPostingLayer : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimPostingLayer()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Posting_Layer.";
            AnalysisFile = "PostingLayer.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description { get { return ""; } }

        /// <summary>
        /// Name returns the text without a space; it is separate from both the attribute's
        /// ModuleName and AnalysisFile.
        /// </summary>
        public override string Name { get { return "PostingLayer"; } }

        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }
    }
}
