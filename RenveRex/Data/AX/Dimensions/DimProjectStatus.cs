/*
 * Declares the Project Status dimension for AX2012 as an MEF export with module ID 280. Besides
 * the constructor's file names and namespace, it overrides GetModuleTables to return a new
 * TablesColumns object on each call. Name, Description, the deployment check and the color are
 * fixed or stored values.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
using WizardLockedDimensionAttribute = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute;
using WizardLockedDimensionHierarchy = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionHierarchy;
using WizardLockedColumn = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn;
using WizardLockedDimFromTable = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable;
using WizardLockedRelation = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedRelation;
using WizardLockedStageTable = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedStageTable;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// ModuleID 280 is not used by any other class in this document.
    /// </summary>
    [ModuleUsage(ModuleName = "DimProjectStatus",
            ModuleID = "280",
            InstanceType = InstanceType.AX2012,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProjectStatus : DimensionModule
    {
        /// <summary>
        /// Per-instance field that starts as DarkBlue.
        /// </summary>
        Color color = Colors.DarkBlue;
        /// <summary>
        /// Only ModuleNamespace and AnalysisFile differ from the sibling dimensions.
        /// </summary>
        public DimProjectStatus()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Project_Status.";
            AnalysisFile = "ProjectStatus.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        /// <summary>
        /// Builds a new TablesColumns on every call and adds nothing to it here. Callers therefore
        /// get separate objects, and changes made to one result do not reach the next call.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
        public override string Description
        {
            get {
                return "";
            }
        }
        public override string Name
        {
            get {
                return "Project Status";
            }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// The setter stores the value unchecked.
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
