/*
 * Declares the Project Category dimension for AX2012 as an MEF export with module ID 232. Only
 * file names, the namespace, fixed labels and a per-instance color are set here. Unlike DimProject
 * it overrides neither SetWizardLocked60Propertis nor AnalyticalObjectId, so both come from
 * DimensionModule.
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
    /// ModuleName matches the class name, and ModuleID 232 is not used by any other class in this
    /// document.
    /// </summary>
    [ModuleUsage(ModuleName = "DimProjectCategory",
            ModuleID = "232",
            InstanceType = InstanceType.AX2012,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProjectCategory : DimensionModule
    {
        /// <summary>
        /// Per-instance color field that starts as DarkBlue.
        /// </summary>
        Color color = Colors.DarkBlue;
        /// <summary>
        /// Only ModuleNamespace and AnalysisFile set this module apart; the other three names match
        /// every sibling dimension.
        /// </summary>
        public DimProjectCategory()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Project_Category.";
            AnalysisFile = "ProjectCategory.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }
        public override string Description
        {
            get {
                return "";
            }
        }

        /// <summary>
        /// Returns false on every call, never true or null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        /// <summary>
        /// The display name contains a space, so it differs from the ModuleName string in the
        /// attribute.
        /// </summary>
        public override string Name
        {
            get {
                return "Project Category";
            }
        }

        /// <summary>
        /// The setter stores the value with no validation.
        /// </summary>
        public override Color ModuleColor
        {
            get {
                return color;
            }
            set {
                color = value;
            }
        }
    }
}
