/*
 * Describes the Date Tool dimension as a DimensionModule. The constructor sets the inherited file
 * names, namespace prefix and a not-editable flag. The overrides return a fixed name, an empty
 * description, a DarkBlue default color and a not-deployed state.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Date tool dimension
    /// </summary>
    [ModuleUsage(ModuleName = "DimDateTool", ModuleID = "304", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDateTool : DimensionModule
    {
        public DimDateTool()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Date_Tool.";
            AnalysisFile = "DateTool.xml";
            TranslationOptionsFile = "";
            // "DateTool" has no space, while Name returns "Date Tool".
            friendlyName = "DateTool";
            // Not editable.
            _isEditable = false;
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get
            {
                return "Date Tool";
            }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always returns false.
            return false;
        }

        private Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Each call constructs a fresh TablesColumns, so callers never share one instance.
        /// </summary>
        public override RenveRex.Model.Modules.TablesColumns.TablesColumns GetModuleTables()
        {
            return new Model.Modules.TablesColumns.TablesColumns();
        }

    }
}
