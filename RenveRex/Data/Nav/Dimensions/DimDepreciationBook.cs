/*
 * Registers the depreciation book dimension as a MEF export and sets its deployment, process and
 * analysis files plus a friendly name in the constructor. No tabular analysis file is set and
 * _isEditable is left untouched. Name, Description and IsModuleDeployed return fixed values, while
 * ModuleColor reads and writes the per-instance color field.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using CustomizationUsageAttribute = RenveRex.Data.Module.ModuleUsageAttribute;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [CustomizationUsage(ModuleName = "DimDepreciationBook", ModuleID = "206", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDepreciationBook : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimDepreciationBook()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Depreciation_Book.";
            AnalysisFile = "DepreciationBook.xml";
            TranslationOptionsFile = "";

            this.friendlyName = "Depreciation Book";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            // Matches friendlyName exactly, spaces included.
            get { return "Depreciation Book"; }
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
