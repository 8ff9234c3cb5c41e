/*
 * Declares the Project Transaction Type dimension for AX2012 as an MEF export with module ID 281.
 * The constructor fixes the file names and the module namespace. GetModuleTables returns a new,
 * separately owned TablesColumns on each call. The rest returns fixed strings, a constant false
 * and a per-instance color.
 */
using System;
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
    /// ModuleID 281 is not used by any other class in this document.
    /// </summary>
    [ModuleUsage(ModuleName = "DimProjectTransactionType",
            ModuleID = "281",
            InstanceType = InstanceType.AX2012,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProjectTransactionType : DimensionModule
    {
        /// <summary>
        /// Instance field backing ModuleColor, DarkBlue until set.
        /// </summary>
        Color color = Colors.DarkBlue;
        /// <summary>
        /// Only ModuleNamespace and AnalysisFile are specific to this module.
        /// </summary>
        public DimProjectTransactionType()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Project_Transaction_Type.";
            AnalysisFile = "ProjectTransactionType.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        /// <summary>
        /// Each call returns a new TablesColumns with nothing added here, so no state is shared
        /// between callers.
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
        /// <summary>
        /// Includes spaces, unlike ModuleName in the attribute.
        /// </summary>
        public override string Name
        {
            get {
                return "Project Transaction Type";
            }
        }

        /// <summary>
        /// Always false, never null or true.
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
