/*
 * Defines the specials dimension module: usage metadata and a MEF export for discovery, and a
 * constructor that sets its flow, analysis and translation files and its namespace. The overrides
 * are fixed apart from the color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 189 is used by no other module in this set.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailSpecials", ModuleID = "189", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailSpecials : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailSpecials()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Specials.";
            // The only setting that sets this module apart from its siblings, apart from the
            // namespace and the names.
            AnalysisFile = "LSRetailSpecials.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail Specials";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail Specials";
            }
        }

        /// <summary>
        /// False on every call, so this module is never treated as already deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
