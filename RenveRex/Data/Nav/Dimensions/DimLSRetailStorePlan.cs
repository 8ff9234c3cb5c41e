/*
 * Provides the store plan dimension module: attribute metadata and a MEF export for discovery,
 * plus constructor settings with no translation options file. The overrides return fixed values
 * and a changeable color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 192 follows the staff module's 190, with no module at 191.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailStorePlan", ModuleID = "192", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailStorePlan : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailStorePlan()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Store_Plan.";
            AnalysisFile = "LSRetailStorePlan.xml";
            // Empty, like the store and time modules, so no translation options file is named.
            TranslationOptionsFile = "";
            friendlyName = "LS Retail Store Plan";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail Store Plan";
            }
        }

        /// <summary>
        /// Always false; nothing is checked.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
