/*
 * Exports a dimension module whose constructor assigns the inherited file and namespace properties
 * and whose members return hard-coded metadata.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Tags the class with ModuleName "DimVerticalSoftLot", ID "140" and instance type Master;
    /// [Export] makes it a MEF part.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVerticalSoftLot", ModuleID = "140", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVerticalSoftLot : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimVerticalSoftLot()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // DimVerticalSoftLotSpecificationCategory assigns this same "Lot.xml" analysis file.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_06_Lot.";
            AnalysisFile = "Lot.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "021-06 Lot";
            }
        }

        /// <summary>
        /// Reads and writes the color field; Color is a struct, so the value is copied in and other
        /// instances keep their own.
        /// </summary>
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
