/*
 * Registers the Scrap dimension as a MEF-exported module. The constructor sets the base-class
 * files and namespace, and the overrides return constant strings, false for deployment and a
 * settable color. The friendly name carries the longer label "Scrap (Manufacturing)", while Name
 * returns just "Scrap".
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
    [ModuleUsage(ModuleName = "DimScrap", ModuleID = "104", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimScrap : DimensionModule
    {
        /// <summary>
        /// Per-instance color for ModuleColor; DarkBlue until the setter runs.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimScrap()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Scrap.";
            AnalysisFile = "Scrap.xml";
            TranslationOptionsFile = "";
            friendlyName = "Scrap (Manufacturing)";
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
                return "Scrap";
            }
        }

        /// <summary>
        /// Always returns false, never null.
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
