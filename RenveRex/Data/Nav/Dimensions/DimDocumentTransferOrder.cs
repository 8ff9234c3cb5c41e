/*
 * Exported dimension module that sets its file names, namespace and friendly name in the
 * constructor, marks itself editable, and returns constant values from its overrides.
 * GetModuleTables hands out a new TablesColumns on every call, so callers never share one instance
 * through this module.
 */
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Modules.TablesColumns;
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDocumentTransferOrder", ModuleID = "291", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimDocumentTransferOrder : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimDocumentTransferOrder()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Transfer_Order.";
            this.AnalysisFile = "DocumentTransferOrder.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";

            // The friendly name has no spaces while Name returns 'Document Transfer Order', so the
            // two strings are not interchangeable.
            this.friendlyName = "DocumentTransferOrder";

            // Set after the file settings; of the modules here, only this one sets _isEditable to
            // true.
            this._isEditable = true;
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
                return "Document Transfer Order";
            }
        }

        /// <summary>
        /// Returns false, never null.
        /// </summary>
        protected override Boolean? IsModuleDeployed()
        {
            return (false);
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }

}
