/*
 * Registers the Vendor Posting Group dimension with ModuleID "36" and exports it for MEF. The
 * constructor sets the base-class file names, namespace prefix, friendly name and editable flag,
 * and the overrides return a fixed name, an empty description, a not-deployed result and a
 * settable color. It has no override of SetWizardLockedPropertis.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimVendorPostingGroup", ModuleID = "36", InstanceType = InstanceType.SolutionInstance, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimVendorPostingGroup : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Every instance starts as DarkBlue; the ModuleColor getter and setter read and write this
        /// field.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimVendorPostingGroup()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Vendor_Posting_Group.";
            AnalysisFile = "VendorPostingGroup.xml";
            TranslationOptionsFile = "";
            this.friendlyName = "Vendor Posting Group";
            this._isEditable = true;
        }
        #region Properties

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
                return "Vendor Posting Group";
            }
        }

        /// <summary>
        /// Always returns false and never null, so the module always reads as not deployed.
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
        #endregion
    }
}
