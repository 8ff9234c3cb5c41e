/*
 * Registers the POS receipt dimension module with the host and fixes its settings. Usage metadata
 * and a MEF export expose it, and the constructor names its flow, analysis and translation XML
 * files and its namespace. The overrides are constants except for the color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ModuleName keeps the "Dim" prefix, but Name below does not, so lookups by either string must
    /// use the matching one.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailPOSReceipt", ModuleID = "185", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailPOSReceipt : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailPOSReceipt()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_POS_Receipt.";
            AnalysisFile = "LSRetailPOSReceipt.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail POS Receipt";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                // Uses "LSRetail" with no space, while friendlyName in the constructor has a
                // space.
                return "LSRetail POS Receipt";
            }
        }

        /// <summary>
        /// Constant false; deployment state is never worked out here.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
