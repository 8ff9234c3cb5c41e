/*
 * Registers the sales pool dimension through MEF. The constructor stores fixed file names and a
 * namespace prefix and leaves the translation options name empty. The members return a constant
 * name, an empty description, a deployment flag that is always false and a color settable per
 * instance.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleID = "237", ModuleName = "DimSalesPool", ModuleType = typeof(DimensionModule), InstanceType = InstanceType.Entity)]
    [Export]
    public class DimSalesPool : DimensionModule
    {
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimSalesPool()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Sales_Pool.";
            this.AnalysisFile = "SalesPool.xml";
            // An empty string, unlike the sales status and sales type modules.
            this.TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Always false; the null case never arises from this class.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override string Name
        {
            get
            {
                return "Sales Pool";
            }
        }

        public override System.Windows.Media.Color ModuleColor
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
    }
}
