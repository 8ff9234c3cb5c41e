/*
 * Exports a MEF dimension module whose constructor fills in inherited file, namespace and
 * friendlyName values and whose overrides return constants.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID "294"; ModuleName is the class name, while Name and friendlyName give two other
    /// spellings.
    /// </summary>
    [ModuleUsage(ModuleName = "DimWarehouseEmployee", ModuleID = "294", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimWarehouseEmployee : DimensionModule
    {
        /// <summary>
        /// Starts as DarkBlue for each instance.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimWarehouseEmployee()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Warehouse_Employee.";
            AnalysisFile = "WarehouseEmployee.xml";
            TranslationOptionsFile = "";
            // friendlyName has a space, unlike the "WarehouseEmployee" string returned by Name.
            friendlyName = "Warehouse Employee";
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
                return "WarehouseEmployee";
            }
        }

        /// <summary>
        /// Hard-coded false; the nullable result is never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Reads and writes the private color field.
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
