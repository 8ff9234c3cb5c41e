/*
 * Registers the Resource Ledger dimension as a MEF-exported module. The constructor supplies the
 * deployment, process, analysis and translation file names and the namespace the base
 * DimensionModule uses. The overrides return constant names, a not-deployed result and an
 * adjustable color.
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
    [ModuleUsage(ModuleName = "DimResourceLedger", ModuleID = "328", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimResourceLedger : DimensionModule
    {
        /// <summary>
        /// Per-instance color returned by ModuleColor; DarkBlue until the setter assigns another.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimResourceLedger()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Resource_Ledger.";
            AnalysisFile = "ResourceLedger.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Resource Ledger";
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
                return "Resource Ledger";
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
