/*
 * Defines the purchase order history dimension module. Metadata and a MEF export register it, and
 * the constructor sets its flow, analysis and translation files and its namespace but not
 * friendlyName. The overrides are fixed except for the color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 157 is the lowest of the 157–161 range these modules share.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimPebblestoneDocumentPurchaseOrderHistory", ModuleID = "157", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimPebblestoneDocumentPurchaseOrderHistory : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimPebblestoneDocumentPurchaseOrderHistory()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Pebblestone_Document_Purchase_Order_History.";
            AnalysisFile = "DocumentPurchaseOrderHistory.xml";
            // friendlyName is left unassigned, so it keeps its base-class value.
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "Pebblestone Document Purchase Order History";
            }
        }

        /// <summary>
        /// Returns false on every call, with no lookup.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
