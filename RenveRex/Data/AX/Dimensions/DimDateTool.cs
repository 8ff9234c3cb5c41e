/*
 * Defines the Date Tool dimension module, exported through MEF with ModuleID 305 for
 * single-instance use, and sets its flow, analysis and namespace files. It has no color field, so
 * ModuleColor comes from DimensionModule. It also overrides GetModuleTables.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimDateTool", ModuleID = "305", InstanceType = InstanceType.SINGLE, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDateTool : DimensionModule
    {
        public DimDateTool()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Date_Tool.";
            AnalysisFile = "DateTool.xml";
            TranslationOptionsFile = "";
        }
        public override string Description
        {
            get { return ""; }
        }
        public override string Name
        {
            get { return "Date Tool"; }
        }
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Returns a new TablesColumns on every call, with nothing added to it, so no two callers
        /// share one object.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();            
        }
    }
}
