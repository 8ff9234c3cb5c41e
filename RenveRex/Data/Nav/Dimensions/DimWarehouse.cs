/*
 * Exports a dimension module that sets inherited file, namespace, friendlyName and editability
 * values when built, and overrides GetModuleTables to hand back a newly constructed TablesColumns.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Registered with ID "298" under the class name as a Master DimensionModule.
    /// </summary>
    [ModuleUsage(ModuleName = "DimWarehouse", ModuleID = "298", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimWarehouse : DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor, DarkBlue initially.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimWarehouse()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Warehouse.";
            AnalysisFile = "Warehouse.xml";
            TranslationOptionsFile = "";
            friendlyName = "Warehouse";
            // Among these modules, only this constructor assigns the inherited _isEditable field,
            // setting it to false.
            _isEditable = false;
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
                return "Warehouse";
            }
        }

        /// <summary>
        /// Always false; never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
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

        /// <summary>
        /// Builds a new TablesColumns on each call, so callers never receive a shared instance.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
