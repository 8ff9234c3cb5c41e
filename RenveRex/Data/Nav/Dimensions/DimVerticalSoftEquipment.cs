/*
 * Declares a dimension module exported for MEF, whose constructor fills in inherited file and
 * namespace settings and whose overrides return fixed name, deployment and colour values.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// The attribute registers the class under its class name with ID "154", which differs from the
    /// display text that Name returns, and [Export] lets a MEF container discover it.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVerticalSoftEquipment", ModuleID = "154", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVerticalSoftEquipment : DimensionModule
    {
        /// <summary>
        /// Backing store for ModuleColor; each new instance starts at DarkBlue.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimVerticalSoftEquipment()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_05_Equipment.";
            AnalysisFile = "Equipment.xml";
            TranslationOptionsFile = "";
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
                return "021-05 Equipment";
            }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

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
