/*
 * Declares the Company dimension as a singleton dimension module exported through MEF. Besides the
 * flow, analysis and namespace settings it shares with its siblings, the constructor marks the
 * module editable and names a tabular analysis file. The overrides return an empty description, a
 * constant name, a false deployment check and an empty table set.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using System.Windows.Media;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimCompany",
           ModuleID = "2",
           InstanceType = InstanceType.SINGLETON,
           ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCompany : DimensionModule
    {       
        private Color color = Colors.DarkBlue;

        public DimCompany()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Company.";
            this.AnalysisFile = "Company.xml";
            this.TranslationOptionsFile = "";
            this.friendlyName = "Company";
            // Editability is set through the IsEditable property, whereas DimCurrency writes the
            // _isEditable field directly.
            this.IsEditable = true;
            // Company is the only dimension here that names a separate tabular analysis file
            // alongside AnalysisFile.
            this.TabularAnalysisFile = "TabularCompany.xml";
        }

        public override string Description
        {
            get { return ""; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get { return "Company"; }
        }

        public override System.Windows.Media.Color ModuleColor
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

        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
