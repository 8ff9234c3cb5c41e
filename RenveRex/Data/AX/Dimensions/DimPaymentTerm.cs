/*
 * Configures the payment term dimension for the DimensionModule base and exports it through MEF.
 * The constructor supplies the file names and namespace prefix, and each override returns a fixed
 * value or the color field.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimPaymentTerm", ModuleID = "230", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimPaymentTerm : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// These assignments happen after the base constructor, replacing anything it set; no
        /// translation options file is named.
        /// </summary>
        public DimPaymentTerm()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Payment_Term.";
            AnalysisFile = "PaymentTerm.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        protected override bool? IsModuleDeployed() { return false; }

        public override string Name { get { return "Payment Term"; } }

        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
