/*
 * Registers the Service Item dimension as a MEF-exported module. The constructor sets the
 * deployment, process, analysis and translation file names and the namespace. The overrides return
 * constant strings, false for deployment and a color the caller may replace.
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
    [ModuleUsage(ModuleName = "DimServiceItem", ModuleID = "326", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimServiceItem : DimensionModule
    {
        /// <summary>
        /// Per-instance color for ModuleColor; DarkBlue until the setter changes it.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimServiceItem()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Service_Item.";
            AnalysisFile = "ServiceItem.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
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
                return "Service Item";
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
