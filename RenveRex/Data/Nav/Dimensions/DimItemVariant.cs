/*
 * Exported dimension module whose constructor sets file names, a namespace and a friendly name.
 * Its overrides return a fixed Name, an empty Description, false for deployment and a color stored
 * per instance.
 */
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimItemVariant", ModuleID = "334", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimItemVariant : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimItemVariant()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Item_Variant.";
            this.AnalysisFile = "ItemVariant.xml";
            this.TranslationOptionsFile = "";

            // The friendly name carries a '(Service)' qualifier that Name does not.
            this.friendlyName = "Item Variant (Service)";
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
                return "ItemVariant";
            }
        }

        /// <summary>
        /// Returns false regardless of state, never null.
        /// </summary>
        protected override Boolean? IsModuleDeployed()
        {
            return (false);
        }

        /// <summary>
        /// Starts as DarkBlue and changes only for this instance when set.
        /// </summary>
        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }
    }

}
