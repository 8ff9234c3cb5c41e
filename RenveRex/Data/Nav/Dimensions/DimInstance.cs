/*
 * Describes the Instance dimension as a DimensionModule. The constructor sets the inherited file
 * names, the namespace prefix and a tabular analysis file, and marks the dimension editable. The
 * overrides return fixed values, including a not-deployed state and a fresh TablesColumns for each
 * call.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Instance dimension
    /// </summary>
    [ModuleUsage(ModuleName = "DimInstance", ModuleID = "801", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimInstance : DimensionModule
    {
        public DimInstance()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Instance.";
            AnalysisFile = "Instance.xml";
            TranslationOptionsFile = "";
            friendlyName = "Instance";
            // Goes through the IsEditable property rather than the _isEditable field that the
            // other dimensions assign, so any logic in that setter runs here.
            IsEditable = true;
            // Unlike the numbered dimensions, this one pairs a tabular file with an editable flag.
            TabularAnalysisFile = "TabularInstance.xml";
        }

        public override string Description
        {
            get { return ""; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always returns false.
            return false;
        }

        public override string Name
        {
            get
            {
                return "Instance";
            }
        }

        /// <summary>
        /// Starts DarkBlue per instance, and the setter only stores the value.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Constructs a new TablesColumns on every call, so no caller shares the object with
        /// another.
        /// </summary>
        public override RenveRex.Model.Modules.TablesColumns.TablesColumns GetModuleTables()
        {
            return new Model.Modules.TablesColumns.TablesColumns();
        }

    }
}
