/*
 * Exports a dimension module that sets inherited file, namespace and friendlyName values on
 * construction, returns constant metadata, and builds a new TablesColumns for GetModuleTables.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Registered with ID "211" as a Master DimensionModule.
    /// </summary>
    [ModuleUsage(ModuleName = "DimYesNo", ModuleID = "211", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimYesNo : DimensionModule
    {
        /// <summary>
        /// DarkBlue until changed through ModuleColor.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimYesNo()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.YesNo.";
            AnalysisFile = "YesNo.xml";
            // This is the only module here that names a non-empty translation options file.
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Yes No";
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
                return "YesNo";
            }
        }

        /// <summary>
        /// Always false, never null.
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
        /// Each call constructs a separate TablesColumns, so no caller shares one.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
