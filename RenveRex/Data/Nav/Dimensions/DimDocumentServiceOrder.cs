/*
 * Exported dimension module with fixed settings. The constructor fills the base class's
 * deployment, process, analysis and translation file names plus a namespace and friendly name, and
 * the overrides return a constant Name, an empty Description, a deployment flag of false and a
 * color held per instance.
 */
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Modules.TablesColumns;
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDocumentServiceOrder", ModuleID = "330", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimDocumentServiceOrder : DimensionModule
    {
        /// <summary>
        /// Each instance starts at DarkBlue; the setter changes only this object.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimDocumentServiceOrder()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Service_Order.";
            this.AnalysisFile = "DocumentServiceOrder.xml";
            // Unlike the account schedule modules, a translation options file name is set here.
            this.TranslationOptionsFile = "TranslationOptions.xml";

            this.friendlyName = "Document Service Order";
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
                return "Document Service Order";
            }
        }

        /// <summary>
        /// Always false, never null.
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
    }

}
