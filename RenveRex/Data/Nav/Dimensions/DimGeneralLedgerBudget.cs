/*
 * Declares the General Ledger budget dimension as a DimensionModule that MEF can compose, carrying
 * only identity settings. The constructor fills inherited file, namespace and display values. Name
 * returns the module key without the attribute's Dim prefix. ModuleColor reads and writes a field
 * that starts at DarkBlue. No wizard structure is overridden here.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimGeneralLedgerBudget", ModuleID = "24", InstanceType = InstanceType.OnlyOne, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimGeneralLedgerBudget : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;


        public DimGeneralLedgerBudget()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // ModuleNamespace and AnalysisFile are the settings that differ from the sibling
            // dimension modules; the flow file names are shared.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.GL_Budget.";
            AnalysisFile = "GLBudget.xml";
            TranslationOptionsFile = "";

            friendlyName = "General Ledger Budget";
            _isEditable = true;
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
                return "GeneralLedgerBudget";
            }
        }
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



    }
}
