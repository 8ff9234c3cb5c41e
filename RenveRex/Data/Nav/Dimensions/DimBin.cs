/*
 * Exports the Bin dimension to MEF with its module-usage metadata, and fills in the flow,
 * namespace and analysis file settings, name, empty description, deployment answer and color that
 * the DimensionModule base reads.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Bin dimension, marked editable.
    /// </summary>
    [ModuleUsage(ModuleName = "DimBin", ModuleID = "290", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimBin : DimensionModule
    {
        public DimBin()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // Unlike Bank Account and Business Unit, the namespace segment, AnalysisFile stem,
            // Name and friendlyName all read "Bin", so no spacing mismatch arises here.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Bin.";
            AnalysisFile = "Bin.xml";
            TranslationOptionsFile = "";
            friendlyName = "Bin";
            // Editable, unlike Action Type, Case-SubCaseNo and Date Tool.
            _isEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Bin"; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always false, so this dimension is never reported as deployed.
            return false;
        }

        /// <summary>
        /// Starts DarkBlue like the other dimensions, and the setter lets callers replace it for
        /// each instance.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

    }
}
