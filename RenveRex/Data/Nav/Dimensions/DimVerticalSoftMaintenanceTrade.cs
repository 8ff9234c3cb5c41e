/*
 * Exports a MEF dimension module whose constructor fills in the inherited flow, analysis and
 * namespace settings and whose overrides return fixed values.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ModuleID "135", Master instance type; the ModuleName is the class name rather than the
    /// display string from Name.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVerticalSoftMaintenanceTrade", ModuleID = "135", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVerticalSoftMaintenanceTrade : DimensionModule
    {
        /// <summary>
        /// Starts at DarkBlue; read and replaced through ModuleColor.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimVerticalSoftMaintenanceTrade()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_04_Maintenance_Trade.";
            AnalysisFile = "MaintenanceTrade.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Always reports false, so the null value of bool? never comes from here.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Several modules in this namespace share the "021-04" prefix, so only the text after it
        /// tells them apart.
        /// </summary>
        public override string Name
        {
            get
            {
                return "021-04 Maintenance Trade";
            }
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
