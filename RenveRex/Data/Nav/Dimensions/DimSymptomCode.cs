/*
 * Declares the symptom code dimension module, which can be found through MEF Export and
 * ModuleUsage. The constructor sets the flow files, the namespace, SymptomCode.xml as its analysis
 * file and an empty translation options file.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimSymptomCode", ModuleID = "126", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimSymptomCode : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimSymptomCode()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Symptom_Code.";

            AnalysisFile = "SymptomCode.xml";
            TranslationOptionsFile = "";

            friendlyName = "Symptom Code";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            // Name keeps the space, "Symptom Code", matching friendlyName.
            get { return "Symptom Code"; }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor { get => color; set => color = value; }
    }
}
