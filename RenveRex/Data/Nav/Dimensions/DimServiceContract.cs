/*
 * Registers the Service Contract dimension as a MEF-exported module. The constructor sets the
 * deployment, process, analysis and translation file names and the namespace. The overrides return
 * constant strings, false for deployment and an adjustable color.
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
    [ModuleUsage(ModuleName = "DimServiceContract", ModuleID = "125", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimServiceContract : DimensionModule
    {
        /// <summary>
        /// Per-instance color for ModuleColor; DarkBlue until the setter assigns another value.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimServiceContract()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Service_Contract.";
            AnalysisFile = "ServiceContract.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Service Contract";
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
                return "Service Contract";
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
