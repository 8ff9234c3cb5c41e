/*
 * Exports a dimension module that assigns inherited file, namespace and friendlyName settings on
 * construction and returns fixed metadata plus a fresh TablesColumns from GetModuleTables.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Registered with ID "128" as a Master DimensionModule.
    /// </summary>
    [ModuleUsage(ModuleName = "DimWarranty", ModuleID = "128", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimWarranty : DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor, DarkBlue by default.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimWarranty()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Warranty.";
            AnalysisFile = "Warranty.xml";
            TranslationOptionsFile = "";
            // The friendly name adds "(Service)", so it differs from the "Warranty" returned by
            // Name.
            friendlyName = "Warranty (Service)";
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
                return "Warranty";
            }
        }

        /// <summary>
        /// Always false.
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
        /// Returns a newly constructed TablesColumns each call rather than any cached object.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
