/*
 * Registers the unit of measure dimension through MEF. The constructor fixes the deployment,
 * process and analysis file names and the namespace prefix, with no translation options file. The
 * members return a constant display name, an empty description, a deployment flag that is always
 * false and a per-instance color.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;


namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleID = "331", ModuleName = "DimUnitOfMeasure", ModuleType = typeof(DimensionModule), InstanceType = InstanceType.Entity)]
    [Export]
    public class DimUnitOfMeasure : DimensionModule
    {
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimUnitOfMeasure()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Unit_Of_Measure.";
            this.AnalysisFile = "UnitOfMeasure.xml";
            // An empty string, so this module names no translation file.
            this.TranslationOptionsFile = "";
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
                return "Unit Of Measure";
            }
        }

        /// <summary>
        /// Always false; the nullable result is never null here.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }
    }
}
