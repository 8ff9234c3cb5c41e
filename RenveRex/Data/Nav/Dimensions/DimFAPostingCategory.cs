/*
 * Defines a dimension module for fixed-asset posting categories, exported for MEF composition with
 * Dynamics365 metadata. Its constructor sets file names, a namespace prefix and a friendly name.
 * It reports itself as not deployed and answers table requests with a freshly built TablesColumns
 * object.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimFAPostingCategory", ModuleID = "207", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimFAPostingCategory : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimFAPostingCategory()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.FA_Posting_Category.";

            AnalysisFile = "FAPostingCategory.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "FA Posting Category";

        }
        public override string Description => "";
        public override string Name => "FA Posting Category";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
        /// <summary>
        /// Each call constructs a separate TablesColumns instance, so nothing is cached between
        /// calls and no result is shared among callers.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }

}
