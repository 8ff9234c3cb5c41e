/*
 * Declares the service unit of measure dimension module, which can be found through MEF Export and
 * ModuleUsage. The constructor sets the flow files, the namespace, UnitOfMeasure.xml as its
 * analysis file and an empty translation options file.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ModuleName spells "UnitOfMeasure" with a capital O, while the class name uses
    /// "UnitofMeasure".
    /// </summary>
    [ModuleUsage(ModuleName = "DimUnitOfMeasure", ModuleID = "127", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimUnitofMeasure : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimUnitofMeasure()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Unit_of_Measure.";

            AnalysisFile = "UnitOfMeasure.xml";
            TranslationOptionsFile = "";

            // Only the friendly name carries "(Service)".
            friendlyName = "Unit Of Measure (Service)";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "UnitOfMeasure"; }
        }

        /// <summary>
        /// Returns false without any check.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor { get => color; set => color = value; }
    }
}
