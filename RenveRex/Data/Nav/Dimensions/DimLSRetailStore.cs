/*
 * Declares the store dimension module. Metadata and a MEF export register it, the constructor sets
 * its file names with no translation options file, and the overrides are constants except for the
 * color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 174 is lower than those of the other LS Retail modules here, which run from 180 upward.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailStore", ModuleID = "174", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailStore : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailStore()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Store.";
            AnalysisFile = "LSRetailStore.xml";
            // Left empty, so no translation options file is named for this module.
            TranslationOptionsFile = "";
            friendlyName = "LS Retail Store";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail Store";
            }
        }

        /// <summary>
        /// Constant false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
