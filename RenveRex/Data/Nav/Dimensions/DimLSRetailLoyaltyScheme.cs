/*
 * Defines the loyalty-scheme dimension module for discovery by the module host. The usage
 * attribute sets its ID and core kind, and Export makes it composable through MEF. The constructor
 * sets flow, analysis and namespace settings, and the overrides return a fixed name, a
 * not-deployed answer and a color field.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    [PF.ModuleUsage(ModuleName = "DimLSRetailLoyaltyScheme", ModuleID = "181", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailLoyaltyScheme : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailLoyaltyScheme()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Loyalty_Scheme.";
            AnalysisFile = "LSRetailLoyaltyScheme.xml";
            // Empty, unlike the modules that name TranslationOptions.xml here, so this module has
            // no translation options file of its own.
            TranslationOptionsFile = "";
            friendlyName = "LS Retail Loyalty Scheme";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                // Spelled "LSRetail" with no space, while friendlyName uses "LS Retail", so the
                // two strings differ.
                return "LSRetail Loyalty Scheme";
            }
        }

        protected override bool? IsModuleDeployed()
        {
            // Constant false, so this module never reports itself as deployed or unknown.
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
