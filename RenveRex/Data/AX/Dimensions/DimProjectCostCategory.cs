/*
 * Declares the Project Cost Category dimension for AX2012 as an MEF export with module ID 279. The
 * constructor sets the shared flow and translation file names plus its own namespace and analysis
 * file. The overrides return fixed strings, a constant false and a settable color. GetModuleTables
 * and the wizard definition are not overridden here.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Model.Modules.TablesColumns;
using WizardLockedDimensionAttribute = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute;
using WizardLockedDimensionHierarchy = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionHierarchy;
using WizardLockedColumn = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn;
using WizardLockedDimFromTable = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable;
using WizardLockedRelation = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedRelation;
using WizardLockedStageTable = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedStageTable;
using System.Windows;

namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// ModuleID 279 is not used by any other class in this document.
    /// </summary>
    [ModuleUsage(ModuleName = "DimProjectCostCategory",
            ModuleID = "279",
            InstanceType = InstanceType.AX2012,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProjectCostCategory : DimensionModule
    {
        /// <summary>
        /// Instance field backing ModuleColor, initially DarkBlue.
        /// </summary>
        Color color = Colors.DarkBlue;
        /// <summary>
        /// Only ModuleNamespace and AnalysisFile are specific to this module.
        /// </summary>
        public DimProjectCostCategory()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Project_Cost_Category.";
            AnalysisFile = "ProjectCostCategory.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }
        public override string Description
        {
            get {
                return "";
            }
        }
        /// <summary>
        /// Differs from the ModuleName string, which has no spaces.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Project Cost Category";
            }
        }

        /// <summary>
        /// Nothing is inspected, so the result is always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// The getter returns whatever the last set stored.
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
