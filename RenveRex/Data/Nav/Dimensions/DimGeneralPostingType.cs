/*
 * Exported dimension module configured in its constructor with file names, a namespace and a
 * friendly name. Its overrides return constants, ModuleColor reads and writes one field, and
 * GetModuleTables builds a new TablesColumns on each call.
 */
using RenveRex.Model.Modules.TablesColumns;
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimGeneralPostingType", ModuleID = "335", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimGeneralPostingType : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimGeneralPostingType()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.General_Posting_Type.";
            // The analysis file name is abbreviated ('GenPostingType') while the namespace spells
            // out General_Posting_Type.
            this.AnalysisFile = "GenPostingType.xml";
            this.TranslationOptionsFile = "";

            this.friendlyName = "General Posting Type";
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
                return "General Posting Type";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            // Always false.
            return (false);
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }

        /// <summary>
        /// Returns a newly constructed object each time rather than a shared one, so a caller can
        /// change it without affecting others.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }

}
