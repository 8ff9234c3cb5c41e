/*
 * Defines a dimension module for fixed-asset posting types, exported for MEF composition with
 * Dynamics365 metadata. Its constructor sets its file names, including translation options, a
 * namespace prefix and a friendly name. It reports itself as not deployed and returns a newly
 * built TablesColumns object for its tables.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimFAPostingType", ModuleID = "208", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimFAPostingType : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimFAPostingType()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.FA_Posting_Type.";

            AnalysisFile = "FAPostingType.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "FA Posting Type";

        }
        public override string Description => "";
        public override string Name => "FA Posting Type";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
        /// <summary>
        /// Returns a fresh TablesColumns on every call, so callers never share one result and edits
        /// to it stay local.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }

}
