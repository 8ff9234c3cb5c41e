/*
 * Exported dimension module whose constructor sets file names, a namespace and a friendly name,
 * and whose overrides return fixed values. GetModuleTables creates a TablesColumns on each call
 * instead of keeping one, and ModuleColor is the only member with mutable state.
 */
using RenveRex.Model.Modules.TablesColumns;
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDocumentWarehouseOpen", ModuleID = "293", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimDocumentWarehouseOpen : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimDocumentWarehouseOpen()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            // The namespace keeps its trailing period as part of the string; the analysis file
            // name has no underscores, though the namespace does.
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Warehouse_Open.";
            this.AnalysisFile = "DocumentWarehouseOpen.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";

            this.friendlyName = "DocumentWarehouseOpen";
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
                return "Document Warehouse Open";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            return (false);
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }
        /// <summary>
        /// A fresh object per call, so changes one caller makes to it are not seen by later
        /// callers.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }

}
