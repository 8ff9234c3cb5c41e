/*
 * Describes the Bank Account dimension as a DimensionModule. The constructor sets the inherited
 * file names, namespace prefix and editable flag, and the overrides return fixed strings and a
 * not-deployed state.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// The ModuleID strings in these dimension files are all distinct; this class uses 285.
    /// </summary>
    [ModuleUsage(ModuleName = "DimBankAccount", ModuleID = "285", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimBankAccount : DimensionModule
    {
        public DimBankAccount()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Bank_Account.";
            AnalysisFile = "BankAccount.xml";
            TranslationOptionsFile = "";
            // Has a space, while Name returns "BankAccount" without one.
            friendlyName = "Bank Account";
            // Editable, like Business Unit.
            _isEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "BankAccount"; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always false.
            return false;
        }


        /// <summary>
        /// Each instance starts DarkBlue, and the setter only stores the new value.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

    }
}
