/*
 * Exports the posting type dimension and configures the DimensionModule base with flow and
 * analysis file names and a namespace prefix. Besides the constant overrides, it also overrides
 * GetModuleTables.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimPostingType", ModuleID = "205", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimPostingType : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimPostingType()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Posting_Type.";
            AnalysisFile = "PostingType.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        /// <summary>
        /// Always false.
        /// </summary>
        protected override bool? IsModuleDeployed() { return false; }

        public override string Name { get { return "Posting Type"; } }

        public override Color ModuleColor { get { return color; } set { color = value; } }

        /// <summary>
        /// Each call allocates a fresh TablesColumns and keeps no reference to it, so callers
        /// cannot change what later calls return.
        /// </summary>
        public override TablesColumns GetModuleTables() { return new TablesColumns(); }


    }
}
