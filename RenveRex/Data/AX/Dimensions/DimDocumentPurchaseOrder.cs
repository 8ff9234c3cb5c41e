/*
 * Declares an MEF-exported dimension module whose main work is SetWizardLocked60Propertis, which
 * builds one WizardLockedDimFromTable from three stage tables chained by inner-join relations. It
 * also adds computed columns from SQL expressions, named analytical attributes, two hierarchies
 * and one index. Each column object is created once and then used twice, inside its table and
 * inside an attribute. The other members return fixed names and file names, a deployment flag that
 * is always false, a settable color and a list of two extra column names. Nothing is cached, so
 * each call to the builder makes a new object graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;


namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// ModuleName is the class name, while Name below returns separate display text with spaces.
    /// </summary>
    [ModuleUsage(ModuleID = "276", ModuleName = "DimDocumentPurchaseOrder", ModuleType = typeof(DimensionModule), InstanceType = InstanceType.Entity)]
    [Export]
    public class DimDocumentPurchaseOrder : DimensionModule
    {
        /// <summary>
        /// Starts as DarkBlue for each instance; the ModuleColor setter replaces it for this
        /// instance only.
        /// </summary>
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimDocumentPurchaseOrder()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Document_Purchase_Order.";
            this.AnalysisFile = "DocumentPurchaseOrder.xml";
            // Set to an empty string, not null, unlike the modules that name
            // TranslationOptions.xml.
            this.TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override string Name
        {
            get
            {
                return "Document Purchase Order";
            }
        }

        /// <summary>
        /// Always returns false, so this class never yields the null case that the nullable return
        /// type allows.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        /// <summary>
        /// Returns the same text as Name; changing one does not change the other.
        /// </summary>
        public override string AnalyticalObjectId { get { return "Document Purchase Order"; } }


        public override WizardLockedDimFromTable SetWizardLocked60Propertis()
        {

            WizardLockedStageTable ptLpd_purchTable = new WizardLockedStageTable(345);

            // This is the only column of this table that never calls SetUnlocked, and it is also
            // the column passed to AddLockedIndex at the end.
            WizardLockedColumn purchParseOrderNo_LCD = new WizardLockedColumn(1, "PurchaseOrderNo", true);
            ptLpd_purchTable.AddLockedColumn(purchParseOrderNo_LCD);

            WizardLockedColumn purchPurchaseDescription_LCD = new WizardLockedColumn(2, "PurchaseDescription");
            // Each remaining purchase column, the two added tables and both relations call
            // SetUnlocked before being attached.
            purchPurchaseDescription_LCD.SetUnlocked();
            ptLpd_purchTable.AddLockedColumn(purchPurchaseDescription_LCD);

            WizardLockedColumn purchPurchaseOrderStatus_LCD = new WizardLockedColumn(31, "PurchaseOrderStatus");
            purchPurchaseOrderStatus_LCD.SetUnlocked();
            ptLpd_purchTable.AddLockedColumn(purchPurchaseOrderStatus_LCD);

            WizardLockedColumn purchPurchaseOrderType_LCD = new WizardLockedColumn(33, "PurchaseOrderType");
            purchPurchaseOrderType_LCD.SetUnlocked();
            ptLpd_purchTable.AddLockedColumn(purchPurchaseOrderType_LCD);

            WizardLockedColumn purchVendorRef_LCD = new WizardLockedColumn(86, "VendorRef");
            purchVendorRef_LCD.SetUnlocked();
            ptLpd_purchTable.AddLockedColumn(purchVendorRef_LCD);

            WizardLockedStageTable ptLpd_destTable = new WizardLockedStageTable(5116);
            ptLpd_destTable.SetUnlocked();

            // The number given here is the one the purchase table was built with, so this relation
            // ties the second table to the first one with JoinType.Inner.
            WizardLockedRelation destRel = new WizardLockedRelation(345, RenveRex.Model.Enums.JoinType.Inner);
            destRel.SetUnlocked();
            destRel.AddLockedRelatedFieldCondition(65534, 184);
            ptLpd_destTable.AddLockedTableRelation(destRel);


            WizardLockedStageTable ptLpd_emplTable = new WizardLockedStageTable(2303);
            ptLpd_emplTable.SetUnlocked();

            // This column goes into the third table, yet it is still exposed below as an attribute
            // of the same dimension.
            WizardLockedColumn emplOrderer_LCD = new WizardLockedColumn(5, "Orderer", false, true);
            emplOrderer_LCD.SetUnlocked();
            ptLpd_emplTable.AddLockedColumn(emplOrderer_LCD);

            // Uses the number the second table was built with, so the three tables form a chain:
            // third to second, second to first.
            WizardLockedRelation emplRel = new WizardLockedRelation(5116, RenveRex.Model.Enums.JoinType.Inner);
            emplRel.SetUnlocked();
            emplRel.AddLockedRelatedFieldCondition(65534, 1);
            ptLpd_emplTable.AddLockedTableRelation(emplRel);

            WizardLockedDimFromTable ptLpd_dim1Table = new WizardLockedDimFromTable();
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Purchase Order No", purchParseOrderNo_LCD));
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Purchase Order Description", purchPurchaseDescription_LCD));
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Purchase Order Status", purchPurchaseOrderStatus_LCD));
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Purchase Order Type", purchPurchaseOrderType_LCD));
            // These two attribute names have no spaces, unlike the other attribute names.
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("PurchaseOrderOrderer", emplOrderer_LCD));
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("PurchaseOrderVendorReference", purchVendorRef_LCD));

            // The expression is SQL: NULLIF turns an empty string into NULL, and ISNULL then swaps
            // NULL for 'N/A'. So '' and NULL both become 'N/A', while 'Open' stays 'Open'.
            WizardLockedColumn purchaseOrderStatusDesc_LCD = new WizardLockedColumn("PurchaseOrderStatusDesc", "nvarchar(256)", @"ISNULL(NULLIF(s.DescriptionDefault, ''), 'N/A')");
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Purchase Order Status Desc", purchaseOrderStatusDesc_LCD));

            WizardLockedColumn purchaseOrderTypeDesc_LCD = new WizardLockedColumn("PurchaseOrderTypeDesc", "nvarchar(256)", @"ISNULL(NULLIF(v.DescriptionDefault, ''), 'N/A')");
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Purchase Order Type Desc", purchaseOrderTypeDesc_LCD));

            // These two attributes are added with no column object.
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Purchase Order Status Existing"));
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Purchase Order Status Existing Desc"));

            // Only ISNULL is applied here, so NULL becomes 'N/A' but an empty string stays empty.
            // The type is also nvarchar(20), not nvarchar(256).
            WizardLockedColumn docState_LCD = new WizardLockedColumn("DocumentState", "nvarchar(20)", @"ISNULL(t.Description, 'N/A')");
            ptLpd_dim1Table.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("PurchaseOrderDocumentState", docState_LCD));

            // The level strings repeat, exactly, the attribute names added above, from the coarser
            // description level down to the order number.
            WizardLockedDimensionHierarchy ptHierarchy = new WizardLockedDimensionHierarchy("Hierarchy");
            ptHierarchy.AddLockedLevel("Purchase Order Status Desc");
            ptHierarchy.AddLockedLevel("Purchase Order No");
            ptLpd_dim1Table.AddLockedAnalyticalHierarchy(ptHierarchy);


            WizardLockedDimensionHierarchy ptHierarchy2 = new WizardLockedDimensionHierarchy("Hierarchy 1");
            ptHierarchy2.AddLockedLevel("Purchase Order Type Desc");
            ptHierarchy2.AddLockedLevel("Purchase Order No");

            ptLpd_dim1Table.AddLockedAnalyticalHierarchy(ptHierarchy2);


            // Tables are added in the order of their relation chain: the first table, then the one
            // joined to it, then the one joined to that.
            ptLpd_dim1Table.AddLockedTable(ptLpd_purchTable);
            ptLpd_dim1Table.AddLockedTable(ptLpd_destTable);
            ptLpd_dim1Table.AddLockedTable(ptLpd_emplTable);

            ptLpd_dim1Table.AddLockedIndex(purchParseOrderNo_LCD);

            return ptLpd_dim1Table;

        }

        /// <summary>
        /// Builds a new list on each read, so a caller that changes the returned list does not
        /// affect the next read.
        /// </summary>
        public override List<string> OtherLockedStdDwhColumns
        {
            get
            {
                List<string> l = new List<string>();
                l.Add("StatusExisting");
                l.Add("StatusExistingDesc");
                return l;
            }
        }
        
    }
}
