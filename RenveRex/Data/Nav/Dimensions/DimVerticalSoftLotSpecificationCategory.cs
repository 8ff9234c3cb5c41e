/*
 * Exports a dimension module that sets inherited file and namespace values when constructed and
 * returns constant name, deployment and colour data.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Registered with ID "141"; [Export] lets MEF compose this class without a direct reference.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVerticalSoftLotSpecificationCategory", ModuleID = "141", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVerticalSoftLotSpecificationCategory : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimVerticalSoftLotSpecificationCategory()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The namespace is distinct from DimVerticalSoftLot's, while the AnalysisFile assigned
            // next is the same "Lot.xml" that class uses.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_06_Lot_Specification_Category.";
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

        /// <summary>
        /// Constant false; the nullable result is never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "021-06 Lot Specification Category";
            }
        }

        /// <summary>
        /// Wraps the private color field, which starts at DarkBlue; a set affects only this
        /// instance.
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
