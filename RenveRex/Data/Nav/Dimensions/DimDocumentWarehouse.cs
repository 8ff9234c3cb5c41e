/*
 * Exported dimension module configured entirely in its constructor: deployment, process, analysis
 * and translation file names, a namespace and a friendly name. The remaining members return
 * constants, except ModuleColor, which reads and writes a per-instance field starting at DarkBlue.
 */
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDocumentWarehouse", ModuleID = "292", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimDocumentWarehouse : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimDocumentWarehouse()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Warehouse.";
            this.AnalysisFile = "DocumentWarehouse.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";

            // The friendly name is written without spaces, unlike the value Name returns.
            this.friendlyName = "DocumentWarehouse";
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
                return "Document Warehouse";
            }
        }

        /// <summary>
        /// Returns false regardless of state; the nullable result is never null here.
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
