/*
 * Registers the sales order history dimension module with the host through attribute metadata and
 * a MEF export. The constructor sets its flow, analysis and translation files and its namespace,
 * and leaves friendlyName unset. The overrides return constants apart from the color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 161 closes the 157–161 range.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimPebblestoneDocumentSalesOrderHistory", ModuleID = "161", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimPebblestoneDocumentSalesOrderHistory : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimPebblestoneDocumentSalesOrderHistory()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Pebblestone_Document_Sales_Order_History.";
            AnalysisFile = "DocumentSalesOrderHistory.xml";
            // No friendlyName is assigned after this, so the base-class value stays.
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "Pebblestone Document Sales Order History";
            }
        }

        /// <summary>
        /// Constant false; deployment state is never checked.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
