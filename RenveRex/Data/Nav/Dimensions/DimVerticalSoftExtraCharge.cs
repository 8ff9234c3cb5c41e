/*
 * Registers a dimension module for MEF composition, sets the inherited deployment, process,
 * analysis and namespace settings at construction, and exposes constant metadata through
 * overrides.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ModuleID is "133"; the ModuleName here is the class name, not the "021-03 Extra Charge" text
    /// that Name returns.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVerticalSoftExtraCharge", ModuleID = "133", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVerticalSoftExtraCharge : DimensionModule
    {
        /// <summary>
        /// Per-instance colour, DarkBlue until the ModuleColor setter replaces it.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimVerticalSoftExtraCharge()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_03_Extra_Charge.";
            AnalysisFile = "ExtraCharge.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Returns false on every call; the null case of bool? is never produced.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "021-03 Extra Charge";
            }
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
    }
}
