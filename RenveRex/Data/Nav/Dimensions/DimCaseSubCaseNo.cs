/*
 * Describes the Case-SubCaseNo dimension as a DimensionModule. The constructor fills the inherited
 * settings, and each override returns a constant, so the module always reports itself as not
 * deployed, with an empty description.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Exported for MEF composition, with ModuleUsage metadata giving name, ID 296 and base type.
    /// </summary>
    [ModuleUsage(ModuleName = "DimCaseSubCaseNo", ModuleID = "296", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCaseSubCaseNo : DimensionModule
    {
        public DimCaseSubCaseNo()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Case_SubCase_No.";
            // The analysis file name uses hyphens, while the namespace prefix above uses
            // underscores, so neither can be derived from the other.
            AnalysisFile = "Case-SubCaseNo.xml";
            TranslationOptionsFile = "";
            friendlyName = "Case-SubCaseNo";
            // Not editable.
            _isEditable = false;
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Case-SubCaseNo"; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always false.
            return false;
        }


        private Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Returns a newly constructed TablesColumns on each call.
        /// </summary>
        public override RenveRex.Model.Modules.TablesColumns.TablesColumns GetModuleTables()
        {
            return new Model.Modules.TablesColumns.TablesColumns();
        }

    }
}
