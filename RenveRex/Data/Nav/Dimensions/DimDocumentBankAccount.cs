/*
 * Declares a MEF-exported dimension module registered as DimDocumentBankAccount with ID 286. Its
 * constructor fills in the inherited deployment, process, analysis and translation-options file
 * names and the module namespace, then marks the module editable. Name and Description return
 * fixed strings, the deployment check returns false, and the color property reads and writes a
 * per-instance field.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [Export]
    [ModuleUsage(ModuleName = "DimDocumentBankAccount", ModuleID = "286"
         , InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    public class DimDocumentBankAccount : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimDocumentBankAccount()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Bank_Account.";
            AnalysisFile = "DocumentBankAccount.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "DocumentBankAccount";
            // Writes the inherited editable flag directly at construction, so every instance
            // starts out editable.
            this._isEditable = true;
        }

        public override string Description
        {
            get { return "";}
        }

        public override string Name
        {
            get { return "Document Bank Account"; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Hard-coded false, so this check reports the module as not deployed without reading
            // the deployment file.
            return false;
        }

        public override Color ModuleColor
        {
            get { return this.color; }
            set { this.color = value; }
        }
    }
}
