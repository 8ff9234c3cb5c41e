/*
 * Registers the data source dimension as a MEF export with fixed metadata and an analysis file.
 * GetModuleTables returns a new, empty TablesColumns on every call, so the module contributes no
 * tables. Unlike DimCustomer, the constructor does not set _isEditable, so it keeps whatever the
 * base class holds.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using CustomizationUsageAttribute = RenveRex.Data.Module.ModuleUsageAttribute;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [CustomizationUsage(ModuleName = "DimDataSource", ModuleID = "44", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDataSource : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimDataSource()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Data_Source.";
            AnalysisFile = "DataSource.xml";
            TranslationOptionsFile = "";

            this.friendlyName = "Data Source";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Data Source"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }


        public override TablesColumns GetModuleTables()
        {
            // A fresh empty instance on each call, so anything a caller adds to it never shows up
            // in the next call's result.
            return new TablesColumns();
        }
    }
}
