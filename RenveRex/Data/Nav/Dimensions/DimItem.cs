/*
 * Defines the Item dimension module, which the MEF container can discover and which gives the base
 * DimensionModule fixed file names, a name, a colour and an analytical id. Its main work is
 * SetWizardLockedPropertis, which builds a new WizardLockedDimFromTable in a fixed sequence. It
 * first declares a main stage table (id 27) and seven lookup tables, each joined back to table 27
 * by a left outer relation. It then adds computed and plain analysis attributes and four
 * hierarchies, and last attaches the tables and an index on the No column. The computed attributes
 * are SQL expressions that label each code with its looked-up description, so the lookup tables,
 * their joins and the bracketed table names in those expressions must stay in step.
 */
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Registers the class as dimension module id 26. The [Export] below lets a MEF container find
    /// the class and create it as an export of the DimItem type.
    /// </summary>
    [ModuleUsage(ModuleName = "DimItem", ModuleID = "26", InstanceType = InstanceType.FullInstance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimItem : DimensionModule
    {
        /// <summary>
        /// Per-instance colour; it stays DarkBlue until the ModuleColor setter replaces it.
        /// </summary>
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Fills in base-class settings: the flow and analysis file names, the namespace prefix,
        /// the display name and editability. The translation options file is left empty here, while
        /// DimItemLedgerEntryType names one.
        /// </summary>
        public DimItem()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Item.";
            AnalysisFile = "DimItem.xml";
            TranslationOptionsFile = "";
            friendlyName = "Item";
            _isEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }


        /// <summary>
        /// Returns false rather than null, so whatever state the module is in, it reports itself as
        /// not deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get { return "Item"; }
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Returns the same text as Name, "Item".
        /// </summary>
        public override string AnalyticalObjectId
        {
            get
            {
                return "Item";
            }

        }
        /// <summary>
        /// Builds a new structure on every call and touches no fields. Two calls therefore return
        /// separate objects, and changes to one result do not reach the next.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            #region Locked Tables

            // Main stage table with id 27. Only this table and its No column get SetLocked; every
            // other table and column is added without it.
            WizardLockedStageTable itemLockedTable = new WizardLockedStageTable(27);
            itemLockedTable.SetLocked();

            // The number given to each item column is what the lookup relations below use as their
            // second value. For example, 8 is BaseUnitofMeasure and 5702 is ItemCategoryCode.
            WizardLockedColumn itemNoLockedColumn = new WizardLockedColumn(1, "No", true, false, false);
            itemNoLockedColumn.SetLocked();
            itemLockedTable.AddLockedColumn(itemNoLockedColumn);

            WizardLockedColumn itemDescriptionLockedColumn = new WizardLockedColumn(3, "Description", false, true, true);
            itemLockedTable.AddLockedColumn(itemDescriptionLockedColumn);

            WizardLockedColumn itemBaseUoMLockedColumn = new WizardLockedColumn(8, "BaseUnitofMeasure", false, true, true);
            itemLockedTable.AddLockedColumn(itemBaseUoMLockedColumn);

            WizardLockedColumn itemInventoryPostingGroupLockedColumn = new WizardLockedColumn(11, "InventoryPostingGroup", false, true, true);
            itemLockedTable.AddLockedColumn(itemInventoryPostingGroupLockedColumn);

            WizardLockedColumn itemDiscGroupLockedColumn = new WizardLockedColumn(14, "ItemDiscGroup", false, true, true);
            itemLockedTable.AddLockedColumn(itemDiscGroupLockedColumn);

            WizardLockedColumn itemVendorNoLockedColumn = new WizardLockedColumn(31, "VendorNo", false, true, true);
            itemLockedTable.AddLockedColumn(itemVendorNoLockedColumn);

            WizardLockedColumn itemGenProdPostGroupLockedColumn = new WizardLockedColumn(91, "GenProdPostingGroup", false, true, true);
            itemLockedTable.AddLockedColumn(itemGenProdPostGroupLockedColumn);

            WizardLockedColumn itemCategoryCodeLockedColumn = new WizardLockedColumn(5702, "ItemCategoryCode", false, true, true);
            itemLockedTable.AddLockedColumn(itemCategoryCodeLockedColumn);

            WizardLockedColumn itemProductGroupCodeLockedColumn = new WizardLockedColumn(5704, "ProductGroupCode", false, true, true);
            itemLockedTable.AddLockedColumn(itemProductGroupCodeLockedColumn);

            WizardLockedColumn itemUnitCostLockedColumn = new WizardLockedColumn(22, "UnitCost", false, false, false);
            
            // SQL Server STR turns the cost into a 20-character, right-aligned string with 2
            // decimals. For example, 12.5 becomes "12.50" preceded by 15 spaces.
            itemUnitCostLockedColumn.CustomDwhViewExpression = "STR([Item].UnitCost,20,2)";
            itemLockedTable.AddLockedColumn(itemUnitCostLockedColumn);

            WizardLockedColumn itemStandardCostLockedColumn = new WizardLockedColumn(24, "StandardCost", false, false, false);
            itemStandardCostLockedColumn.CustomDwhViewExpression = "STR([Item].StandardCost,20,2)";
            itemLockedTable.AddLockedColumn(itemStandardCostLockedColumn);

            // Each lookup table follows one pattern: a description column, then a left outer
            // relation to table 27. Its condition pairs field 1 of the lookup with an item column
            // id, here 8 (BaseUnitofMeasure). When no lookup row matches, the left outer join
            // leaves the description NULL, and the ISNULL expressions further down handle that
            // case.
            WizardLockedStageTable baseUnitOfMeasureLockedTable = new WizardLockedStageTable(204);
            WizardLockedColumn baseUnitOfMeasureDescriptionLockedColumn = new WizardLockedColumn(2, "BaseUnitOfMeasureDesc", false, true, true);
            baseUnitOfMeasureLockedTable.AddLockedColumn(baseUnitOfMeasureDescriptionLockedColumn);
            WizardLockedRelation baseUnitOfMeasureCodeRelation = new WizardLockedRelation(27, JoinType.LeftOuter);
            baseUnitOfMeasureCodeRelation.AddLockedRelatedFieldCondition(1, 8);
            baseUnitOfMeasureLockedTable.AddLockedTableRelation(baseUnitOfMeasureCodeRelation);

            WizardLockedStageTable inventoryPostingGroupLockedTable = new WizardLockedStageTable(94);
            WizardLockedColumn inventoryPostingGroupDescriptionLockedColumn = new WizardLockedColumn(2, "InventoryPostingGroupDesc", false, true, true);
            inventoryPostingGroupLockedTable.AddLockedColumn(inventoryPostingGroupDescriptionLockedColumn);
            WizardLockedRelation inventoryPostingGroupRelation = new WizardLockedRelation(27, JoinType.LeftOuter);
            inventoryPostingGroupRelation.AddLockedRelatedFieldCondition(1, 11);
            inventoryPostingGroupLockedTable.AddLockedTableRelation(inventoryPostingGroupRelation);

            WizardLockedStageTable itemDiscountGroupLockedTable = new WizardLockedStageTable(341);
            WizardLockedColumn itemDiscountGroupDescriptionLockedColumn = new WizardLockedColumn(2, "ItemDiscGroupDesc", false, true, true);
            
            itemDiscountGroupLockedTable.AddLockedColumn(itemDiscountGroupDescriptionLockedColumn);
            WizardLockedRelation itemDiscountGroupRelation = new WizardLockedRelation(27, JoinType.LeftOuter);
            itemDiscountGroupRelation.AddLockedRelatedFieldCondition(1, 14);
            itemDiscountGroupLockedTable.AddLockedTableRelation(itemDiscountGroupRelation);

            // The vendor lookup takes a name column rather than a description and joins on item
            // column 31 (VendorNo).
            WizardLockedStageTable vendorLockedTable = new WizardLockedStageTable(23);
            WizardLockedColumn vendorNameLockedColumn = new WizardLockedColumn(2, "VendorName", false, true, true);
            
            vendorLockedTable.AddLockedColumn(vendorNameLockedColumn);
            WizardLockedRelation vendorRelation = new WizardLockedRelation(27, JoinType.LeftOuter);
            vendorRelation.AddLockedRelatedFieldCondition(1, 31);
            vendorLockedTable.AddLockedTableRelation(vendorRelation);

            WizardLockedStageTable genProdPostGroupLockedTable = new WizardLockedStageTable(251);
            WizardLockedColumn genProdPostGroupDescriptionLockedColumn = new WizardLockedColumn(2, "GenProdPostingGroupDesc", false, true, true);
            genProdPostGroupLockedTable.AddLockedColumn(genProdPostGroupDescriptionLockedColumn);
            WizardLockedRelation genProdPostGroupRelation = new WizardLockedRelation(27, JoinType.LeftOuter);
            genProdPostGroupRelation.AddLockedRelatedFieldCondition(1, 91);
            genProdPostGroupLockedTable.AddLockedTableRelation(genProdPostGroupRelation);

            // The category and product group lookups read their description from column 3, not
            // column 2.
            WizardLockedStageTable itemCategoryLockedTable = new WizardLockedStageTable(5722);
            WizardLockedColumn itemCategoryDescriptionLockedColumn = new WizardLockedColumn(3, "ItemCategoryDesc", false, true, true);
            itemCategoryLockedTable.AddLockedColumn(itemCategoryDescriptionLockedColumn);
            WizardLockedRelation itemCategoryRelation = new WizardLockedRelation(27, JoinType.LeftOuter);
            itemCategoryRelation.AddLockedRelatedFieldCondition(1, 5702);
            itemCategoryLockedTable.AddLockedTableRelation(itemCategoryRelation);

            WizardLockedStageTable productGroupLockedTable = new WizardLockedStageTable(5723);
            WizardLockedColumn productGroupDescriptionLockedColumn = new WizardLockedColumn(3, "ProductGroupDesc", false, true, true);
            productGroupLockedTable.AddLockedColumn(productGroupDescriptionLockedColumn);
            // Product group rows are matched on two fields together: field 1 against
            // ItemCategoryCode (5702) and field 2 against ProductGroupCode (5704). A product group
            // code is therefore looked up within its category.
            WizardLockedRelation productGroupRelation = new WizardLockedRelation(27, JoinType.LeftOuter);
            productGroupRelation.AddLockedRelatedFieldCondition(1, 5702);
            productGroupRelation.AddLockedRelatedFieldCondition(2, 5704);
            productGroupLockedTable.AddLockedTableRelation(productGroupRelation);

            #endregion

            // Collects attributes, hierarchies, tables and the index. A table built above becomes
            // part of the result only when it is passed to AddLockedTable near the end.
            WizardLockedDimFromTable lockedDimensionAndData = new WizardLockedDimFromTable();
            #region Attributes

            // Computed "Item" label: No followed by " - Description" only when Description is not
            // empty. For example, No "1000" with Description "Bicycle" gives "1000 - Bicycle". An
            // empty or NULL Description makes " - " + NULL yield NULL, ISNULL turns that into "",
            // and the label is just "1000".
            WizardLockedColumn itemNoNameAnalyticalFieldColumn = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[Item].No + ISNULL(' - ' + NULLIF([Item].Description, ''), '')", false);
            WizardLockedDimensionAttribute itemNoNameAnalyticalField = new WizardLockedDimensionAttribute("Item", itemNoNameAnalyticalFieldColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemNoNameAnalyticalField);

            // UseOnAnalysis is set on columns already declared on the item table, so the raw No
            // and Description values are offered as attributes next to the computed label.
            itemNoLockedColumn.UseOnAnalysis = true;
            WizardLockedDimensionAttribute itemNoNameAnalyticalField1 = new WizardLockedDimensionAttribute("No", itemNoLockedColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemNoNameAnalyticalField1);

            itemDescriptionLockedColumn.UseOnAnalysis = true;
            WizardLockedDimensionAttribute itemDescriptionAnalyticalField = new WizardLockedDimensionAttribute("Description", itemDescriptionLockedColumn);

            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemDescriptionAnalyticalField);

            // The code-and-description attributes share one pattern: an empty or NULL code becomes
            // "N/A", and " - " plus the looked-up description is appended only when that
            // description is present. For example, "PCS" with description "Piece" gives "PCS -
            // Piece", while an empty code with no lookup row gives "N/A". Names such as
            // [UnitofMeasure] must resolve to the joined lookup table in the view where the
            // expression runs.
            WizardLockedColumn itemBaseUoMDescriptionColumn = new WizardLockedColumn("BaseUnitOfMeasureCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].BaseUnitofMeasure, ''), 'N/A') + ISNULL(' - ' + NULLIF([UnitofMeasure].Description, ''), '')", false);
            WizardLockedDimensionAttribute itemBaseUoMDescriptionAnalyticalField = new WizardLockedDimensionAttribute("Base Unit Of Measure", itemBaseUoMDescriptionColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemBaseUoMDescriptionAnalyticalField);

            WizardLockedColumn itemPostingGroupColumn = new WizardLockedColumn("InventoryPostingGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].InventoryPostingGroup, ''), 'N/A') + ISNULL(' - ' + NULLIF([InventoryPostingGroup].Description, ''), '')", false);
            WizardLockedDimensionAttribute itemPostingGroupAnalyticalField = new WizardLockedDimensionAttribute("Inventory Posting Group", itemPostingGroupColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemPostingGroupAnalyticalField);

            WizardLockedColumn itemDiscountGroupColumn = new WizardLockedColumn("ItemDiscGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].ItemDiscGroup, ''), 'N/A') + ISNULL(' - ' + NULLIF([ItemDiscountGroup].Description, ''), '')", false);
            WizardLockedDimensionAttribute itemDiscountGroupAnalyticalField = new WizardLockedDimensionAttribute("Disc Group", itemDiscountGroupColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemDiscountGroupAnalyticalField);

            // Same pattern, but the text appended after the code comes from [Vendor].Name.
            WizardLockedColumn itemVendorColumn = new WizardLockedColumn("VendorNoName", "nvarchar(255)", "ISNULL(NULLIF([Item].VendorNo, ''),'N/A') + ISNULL(' - ' + NULLIF([Vendor].Name, ''), '')", false);
            WizardLockedDimensionAttribute itemVendorAnalyticalField = new WizardLockedDimensionAttribute("Vendor No", itemVendorColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemVendorAnalyticalField);

            WizardLockedColumn itemGenProdPostingGroupColumn = new WizardLockedColumn("GenProdPostingGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].GenProdPostingGroup, ''),'N/A') + ISNULL(' - ' + NULLIF([GenProductPostingGroup].Description, ''), '')", false);
            WizardLockedDimensionAttribute itemGenProdPostingGroupAnalyticalField = new WizardLockedDimensionAttribute("Gen Prod Posting Group", itemGenProdPostingGroupColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemGenProdPostingGroupAnalyticalField);

            WizardLockedColumn itemCategoryColumn = new WizardLockedColumn("ItemCategoryCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].ItemCategoryCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([ItemCategory].Description, ''), '')", false);
            WizardLockedDimensionAttribute itemCategoryAnalyticalField = new WizardLockedDimensionAttribute("Category Code", itemCategoryColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemCategoryAnalyticalField);

            WizardLockedColumn itemProductGroupColumn = new WizardLockedColumn("ProductGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].ProductGroupCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([ProductGroup].Description, ''), '')", false);
            WizardLockedDimensionAttribute itemProductGroupAnalyticalField = new WizardLockedDimensionAttribute("Category Product Unique Code", itemProductGroupColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemProductGroupAnalyticalField);

            // The cost attributes reuse the columns that carry the STR view expressions set
            // earlier.
            itemUnitCostLockedColumn.UseOnAnalysis = true;
            WizardLockedDimensionAttribute itemUnitCostAnalyticalField = new WizardLockedDimensionAttribute("Unit Cost", itemUnitCostLockedColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemUnitCostAnalyticalField);

            itemStandardCostLockedColumn.UseOnAnalysis = true;
            WizardLockedDimensionAttribute itemStandardCostAnalyticalField = new WizardLockedDimensionAttribute("Standard Cost", itemStandardCostLockedColumn);
            lockedDimensionAndData.AddLockedAnalyticalAttribute(itemStandardCostAnalyticalField);

            #endregion

            #region Hierarchy

            // Each hierarchy gets its levels in call order and ends with the "Item" level. This
            // one places Inventory Posting Group above Item, and both level names match attribute
            // captions added above.
            WizardLockedDimensionHierarchy hierarchyByInventoryPostingGroup = new WizardLockedDimensionHierarchy("Hierarchy");
            hierarchyByInventoryPostingGroup.AddLockedLevel("Inventory Posting Group");
            hierarchyByInventoryPostingGroup.AddLockedLevel("Item");

            lockedDimensionAndData.AddLockedAnalyticalHierarchy(hierarchyByInventoryPostingGroup);

            // Three levels: category group, then product group, then item.
            WizardLockedDimensionHierarchy hierarchyByItemCategory = new WizardLockedDimensionHierarchy("Hierarchy 1");
            hierarchyByItemCategory.AddLockedLevel("Item Category Group");
            hierarchyByItemCategory.AddLockedLevel("Item Product Group");

            hierarchyByItemCategory.AddLockedLevel("Item");

            lockedDimensionAndData.AddLockedAnalyticalHierarchy(hierarchyByItemCategory);

            WizardLockedDimensionHierarchy hierarchyByItemVendor = new WizardLockedDimensionHierarchy("Hierarchy 2");

            hierarchyByItemVendor.AddLockedLevel("Item Vendor");

            hierarchyByItemVendor.AddLockedLevel("Item");

            lockedDimensionAndData.AddLockedAnalyticalHierarchy(hierarchyByItemVendor);

            WizardLockedDimensionHierarchy hierarchyByItemGenProdPostingGroup = new WizardLockedDimensionHierarchy("Hierarchy 3");
            hierarchyByItemGenProdPostingGroup.AddLockedLevel("Item General product posting group");
            hierarchyByItemGenProdPostingGroup.AddLockedLevel("Item");

            lockedDimensionAndData.AddLockedAnalyticalHierarchy(hierarchyByItemGenProdPostingGroup);

            #endregion

            // Tables are attached last: the main item table first, then the seven lookups in the
            // order they were built.
            lockedDimensionAndData.AddLockedTable(itemLockedTable);
            lockedDimensionAndData.AddLockedTable(baseUnitOfMeasureLockedTable);
            lockedDimensionAndData.AddLockedTable(inventoryPostingGroupLockedTable);
            lockedDimensionAndData.AddLockedTable(itemDiscountGroupLockedTable);
            lockedDimensionAndData.AddLockedTable(vendorLockedTable);
            lockedDimensionAndData.AddLockedTable(genProdPostGroupLockedTable);
            lockedDimensionAndData.AddLockedTable(itemCategoryLockedTable);
            lockedDimensionAndData.AddLockedTable(productGroupLockedTable);

            // Indexes the same No column that was locked on the item table and exposed as the "No"
            // attribute.
            lockedDimensionAndData.AddLockedIndex(itemNoLockedColumn);

            return lockedDimensionAndData;
        }

        /// <summary>
        /// Builds a new one-element list on each get, so a caller that edits the list cannot change
        /// what the next caller receives.
        /// </summary>
        public override List<string> OtherLockedStdDwhColumns
        {
            get { return new List<string>() { "BI4Type" }; }
        }
    }
}
