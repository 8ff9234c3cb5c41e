/*
 * Registers the Service dimension as a MEF-exported module. The constructor supplies the file
 * names and namespace the base DimensionModule works with. The overrides return fixed names, a
 * false deployment state and a color the caller can change.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimService", ModuleID = "124", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimService : DimensionModule
    {
        /// <summary>
        /// Per-instance color for ModuleColor; starts DarkBlue and changes only through the setter.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimService()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Service.";
            AnalysisFile = "Service.xml";
            TranslationOptionsFile = "";
            friendlyName = "Service";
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
                return "Service";
            }
        }
        /// <summary>
        /// Returns false on every call, never null.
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
