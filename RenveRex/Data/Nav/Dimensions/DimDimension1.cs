/*
 * Registers the first generic dimension as a MEF export with deployment, process, analysis and
 * tabular analysis files set in the constructor. Every override returns a fixed value except
 * ModuleColor, which stores into the instance's color field, initially DarkBlue.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using CustomizationUsageAttribute = RenveRex.Data.Module.ModuleUsageAttribute;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [CustomizationUsage(ModuleName = "DimDimension1", ModuleID = "7", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDimension1 : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimDimension1()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_1.";
            AnalysisFile = "Dimension1.xml";
            TranslationOptionsFile = "";

            // The friendly name has no space ("Dimension1"), while Name returns "Dimension 1", so
            // the two strings differ.
            this.friendlyName = "Dimension1";
            this.TabularAnalysisFile = "TabularDimension1.xml";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Dimension 1"; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always false; the nullable null value is never returned.
            return false;
        }

        public override Color ModuleColor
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
