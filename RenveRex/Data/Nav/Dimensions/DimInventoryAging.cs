/*
 * Exported dimension module that fills its file, namespace and friendly-name settings in the
 * constructor and explicitly marks itself not editable. It answers its overrides with constants
 * plus a per-instance color.
 */
using RenveRex.Data.Module;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ModuleType names DimensionModule without its namespace; the using directive makes it the
    /// same type the other modules name in full.
    /// </summary>
    [ModuleUsage(ModuleName = "DimInventoryAging", ModuleID = "257", InstanceType = InstanceType.None, ModuleType = typeof(DimensionModule))]
    [Export()]
    public class DimInventoryAging : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimInventoryAging()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            // This namespace segment has no underscore separating its words.
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.InventoryAging.";
            this.AnalysisFile = "InventoryAging.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";

            this.friendlyName = "Inventory Aging";
            // Sets _isEditable to false explicitly, after the other settings.
            this._isEditable = false;
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            return (false);
        }

        public override string Name
        {
            get
            {
                return "Inventory Aging";
            }
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }
    }

}
