/*
 * Defines an item dimension module that the host discovers as a global dimension and then asks for
 * its settings and its locked dimension layout. The constructor sets fixed file names and a
 * resource namespace, and most overrides return constants or new empty objects.
 * SetWizardLockedPropertis does the main work and builds a fresh WizardLockedDimFromTable on every
 * call. It stages table id 27 plus eleven lookup tables that left-join back to it, then registers
 * 34 analytical attributes and 16 hierarchies, and finally adds the twelve stage tables.
 * OtherLockedStdDwhColumns adds eighteen fixed warehouse column names that are not built from
 * stage columns.
 */
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.Collections.Generic;
using System.Windows.Media;
using static RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Exported through MEF as a global dimension module. ModuleID and ModuleName identify it to
    /// the host.
    /// </summary>
    [ModuleUsage(ModuleName = "DimLSRetailItem", ModuleID = "179", InstanceType = InstanceType.Global, ModuleType = typeof(DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailItem : DimensionModule
    {
        #region Module Properties
        /// <summary>
        /// Backing field for ModuleColor. Every new instance starts at DarkBlue, and a color set
        /// through the property belongs to that instance only; nothing else in this class reads or
        /// changes it.
        /// </summary>
        Color color = Colors.DarkBlue;
        /// <summary>
        /// The constructor only assigns fixed strings to inherited members. The four file names are
        /// bare names with no folder part, and the same values are set for every instance.
        /// </summary>
        public DimLSRetailItem()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The trailing dot is kept so that resource names such as DeploymentFile or
            // AnalysisFile can be appended to it directly.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Item.";
            // AnalysisFile is the only one of the four file names that carries this dimension's
            // own name. DeploymentFile, ProcessFile and TranslationOptionsFile use generic names.
            AnalysisFile = "LSRetailItem.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            // friendlyName is the readable label with spaces. It is a different string from the
            // value returned by Name and from the ModuleName declared in the ModuleUsage
            // attribute.
            friendlyName = "LS Retail Item";
        }

        public override string Description
        {
            get
            {
                // The description is an empty string rather than null, so code that reads it gets
                // a zero-length value.
                return "";
            }
        }

        public override string Name
        {
            get
            {
                // Name returns LSRetailItem without the Dim prefix, while the ModuleUsage
                // attribute declares DimLSRetailItem, so the two identifying strings are not the
                // same text.
                return "LSRetailItem";
            }
        }

        /// <summary>
        /// Always reports the module as not deployed; it never returns null or true.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Reads and writes the color field directly with no checks, so any Color value is stored
        /// exactly as given.
        /// </summary>
        public override Color ModuleColor { get => color; set => color = value; }

        #endregion
        #region Process Methods
        /// <summary>
        /// Returns an empty table set. The columns of this dimension come from
        /// SetWizardLockedPropertis, not from this method.
        /// </summary>
        public override RenveRex.Model.Modules.TablesColumns.TablesColumns GetModuleTables()
        {
            // A new instance is created on each call, so a caller that fills the returned object
            // does not change what later calls return.
            return new RenveRex.Model.Modules.TablesColumns.TablesColumns();
        }
        #endregion Process Methods
        #region Analysis Methods
        public override string AnalyticalObjectId
        {
            get
            {
                // The analytical object id is the plain string Item. The same word is the [Item]
                // alias used in the SQL expressions below and the bottom level of most
                // hierarchies.
                return "Item";
            }
        }

        /// <summary>
        /// Builds the locked definition of the item dimension. It lists the stage columns of the
        /// item table, left-joined lookups for the descriptions, computed code-description
        /// attributes, and hierarchies. A new object is built on every call.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            // Table 27 is the item table and the base of the dimension. Every lookup relation
            // below refers back to it by this same id.
            WizardLockedStageTable _item = new WizardLockedStageTable(27);
            // In this method only the item table and its No column call SetLocked. None of the
            // eleven lookup tables and none of the other columns are locked this way.
            _item.SetLocked();
            // No is the only column created with the first flag true, and it is locked together
            // with the table. It acts as the item key that the other columns and joins hang on.
            WizardLockedColumn _noField = new WizardLockedColumn((int)Item_Fields.No, "No", true, false, false);
            _noField.SetLocked();
            _item.AddLockedColumn(_noField);
            // Code and text columns on the item table are created with the flag pattern false,
            // true, true. Columns such as UnitCost, the weights and measures, the dates and
            // Blocked use false, false, false, and only No uses true, false, false.
            WizardLockedColumn _descField = new WizardLockedColumn((int)Item_Fields.Description, "Description", false, true, true);
            _item.AddLockedColumn(_descField);
            WizardLockedColumn _baseUnitOfMeasureField = new WizardLockedColumn((int)Item_Fields.BaseUnitofMeasure, "BaseUnitofMeasure", false, true, true);
            _item.AddLockedColumn(_baseUnitOfMeasureField);
            WizardLockedColumn _inventoryPostingGroupField = new WizardLockedColumn((int)Item_Fields.InventoryPostingGroup, "InventoryPostingGroup", false, true, true);
            _item.AddLockedColumn(_inventoryPostingGroupField);
            WizardLockedColumn _itemDiscGroupField = new WizardLockedColumn((int)Item_Fields.ItemDiscGroup, "ItemDiscGroup", false, true, true);
            _item.AddLockedColumn(_itemDiscGroupField);
            WizardLockedColumn _vendorNoField = new WizardLockedColumn((int)Item_Fields.VendorNo, "VendorNo", false, true, true);
            _item.AddLockedColumn(_vendorNoField);
            WizardLockedColumn _genProdPostingGroupField = new WizardLockedColumn((int)Item_Fields.GenProdPostingGroup, "GenProdPostingGroup", false, true, true);
            _item.AddLockedColumn(_genProdPostingGroupField);
            WizardLockedColumn _itemCategoryCodeField = new WizardLockedColumn((int)Item_Fields.ItemCategoryCode, "ItemCategoryCode", false, true, true);
            _item.AddLockedColumn(_itemCategoryCodeField);
            // ProductGroupCode and ItemCategoryCode both have to stay staged, because the product
            // group relation further down matches on the pair of them.
            WizardLockedColumn _productGroupCodeField = new WizardLockedColumn((int)Item_Fields.ProductGroupCode, "ProductGroupCode", false, true, true);
            _item.AddLockedColumn(_productGroupCodeField);
            // UnitCost is staged here and later wrapped as an analytical attribute. UnitPrice,
            // GrossWeight, NetWeight, UnitVolume, DateCreated, the two lifecycle dates and
            // UnitPriceIncludingVAT are staged only and are never wrapped as attributes in this
            // method.
            WizardLockedColumn _unitCostField = new WizardLockedColumn((int)Item_Fields.UnitCost, "UnitCost", false, false, false);
            _item.AddLockedColumn(_unitCostField);
            WizardLockedColumn _standardCostField = new WizardLockedColumn((int)Item_Fields.StandardCost, "StandardCost", false, false, false);
            _item.AddLockedColumn(_standardCostField);
            WizardLockedColumn _desc2Field = new WizardLockedColumn((int)Item_Fields.Description2, "Description2", false, true, true);
            _item.AddLockedColumn(_desc2Field);
            WizardLockedColumn _unitPriceField = new WizardLockedColumn((int)Item_Fields.UnitPrice, "UnitPrice", false, false, false);
            _item.AddLockedColumn(_unitPriceField);
            WizardLockedColumn _vendorItemNoField = new WizardLockedColumn((int)Item_Fields.VendorItemNo, "VendorItemNo", false, true, true);
            _item.AddLockedColumn(_vendorItemNoField);
            WizardLockedColumn _alterItemNoField = new WizardLockedColumn((int)Item_Fields.AlternativeItemNo, "AlternativeItemNo", false, true, true);
            _item.AddLockedColumn(_alterItemNoField);
            WizardLockedColumn _grossWeightField = new WizardLockedColumn((int)Item_Fields.GrossWeight, "GrossWeight", false, false, false);
            _item.AddLockedColumn(_grossWeightField);
            WizardLockedColumn _netWeightField = new WizardLockedColumn((int)Item_Fields.NetWeight, "NetWeight", false, false, false);
            _item.AddLockedColumn(_netWeightField);
            WizardLockedColumn _unitvolumeField = new WizardLockedColumn((int)Item_Fields.UnitVolume, "UnitVolume", false, false, false);
            _item.AddLockedColumn(_unitvolumeField);
            WizardLockedColumn _blockedField = new WizardLockedColumn((int)Item_Fields.Blocked, "Blocked", false, false, false);
            _item.AddLockedColumn(_blockedField);
            WizardLockedColumn _countryofOriginField = new WizardLockedColumn((int)Item_Fields.CountryofOriginCode, "CountryofOriginCode", false, true, true);
            _item.AddLockedColumn(_countryofOriginField);
            WizardLockedColumn _vatProdPostingGroupField = new WizardLockedColumn((int)Item_Fields.VATProdPostingGroup, "VATProdPostingGroup", false, true, true);
            _item.AddLockedColumn(_vatProdPostingGroupField);
            WizardLockedColumn _datecreatedField = new WizardLockedColumn((int)Item_Fields.DateCreated, "DateCreated", false, false, false);
            _item.AddLockedColumn(_datecreatedField);
            WizardLockedColumn _divisionCodeField = new WizardLockedColumn((int)Item_Fields.DivisionCode, "DivisionCode", false, true, true);
            _item.AddLockedColumn(_divisionCodeField);
            WizardLockedColumn _depthField = new WizardLockedColumn((int)Item_Fields.Depth, "Depth", false, false, false);
            _item.AddLockedColumn(_depthField);
            WizardLockedColumn _widthField = new WizardLockedColumn((int)Item_Fields.Width, "Width", false, false, false);
            _item.AddLockedColumn(_widthField);
            WizardLockedColumn _heightField = new WizardLockedColumn((int)Item_Fields.Height, "Height", false, false, false);
            _item.AddLockedColumn(_heightField);
            WizardLockedColumn _itemSeasonField = new WizardLockedColumn((int)Item_Fields.SeasonCode, "SeasonCode", false, true, true);
            _item.AddLockedColumn(_itemSeasonField);
            // The lifecycle start column uses the same flags as DateCreated, but unlike
            // DateCreated it gets a custom warehouse view expression before it is added.
            WizardLockedColumn _lifeCycleStartingDateField = new WizardLockedColumn((int)Item_Fields.LifecycleStartingDate, "LifecycleStartingDate", false, false, false);
            // Maps the ERP's empty-date value 17530101 to 19000101 in the warehouse view, so an
            // unset lifecycle start date reads as the warehouse's own empty date. Any other date
            // passes through unchanged.
            _lifeCycleStartingDateField.SetCustomDwhViewExpression("CASE [Item].LifecycleStartingDate WHEN '17530101' THEN '19000101' ELSE [Item].LifecycleStartingDate END");
            _item.AddLockedColumn(_lifeCycleStartingDateField);
            WizardLockedColumn _lifeCycleEndingDateField = new WizardLockedColumn((int)Item_Fields.LifecycleEndingDate, "LifecycleEndingDate", false, false, false);
            // Same mapping as the starting date: 17530101 becomes 19000101 and every other ending
            // date is kept as it is. The two expressions should stay alike so start and end dates
            // compare on the same empty value.
            _lifeCycleEndingDateField.SetCustomDwhViewExpression("CASE [Item].LifecycleEndingDate WHEN '17530101' THEN '19000101' ELSE [Item].LifecycleEndingDate END");
            _item.AddLockedColumn(_lifeCycleEndingDateField);
            WizardLockedColumn _replenishmentGradeCodeField = new WizardLockedColumn((int)Item_Fields.ReplenishmentGradeCode, "ReplenishmentGradeCode", false, true, true);
            _item.AddLockedColumn(_replenishmentGradeCodeField);
            WizardLockedColumn _itemFamilyCodeField = new WizardLockedColumn((int)Item_Fields.ItemFamilyCode, "ItemFamilyCode", false, true, true);
            _item.AddLockedColumn(_itemFamilyCodeField);
            WizardLockedColumn _unitPriceIncludingVATField = new WizardLockedColumn((int)Item_Fields.UnitPriceIncludingVAT, "UnitPriceIncludingVAT", false, false, false);
            _item.AddLockedColumn(_unitPriceIncludingVATField);
            // The item's own manufacturer code is staged under the name ItemManufacturerCode. That
            // leaves the name ManufacturerCode for the Code column of the manufacturer lookup
            // built further down, so the two columns have different names even though joined rows
            // hold the same value in both.
            WizardLockedColumn _manufacturerCodeField = new WizardLockedColumn((int)Item_Fields.ManufacturerCode, "ItemManufacturerCode", false, true, true);
            _item.AddLockedColumn(_manufacturerCodeField);

            // Every lookup follows one pattern. A stage table is built from an Item_ADL_Tables id,
            // one or two columns are added to it, and one left-join relation to table 27 is
            // attached. In each condition the first argument is the lookup's key field and the
            // second is the item field it must equal.
            WizardLockedStageTable _unitofMeasure = new WizardLockedStageTable((int)Item_ADL_Tables.AD_LS_UnitOfMeasure);
            // This staged column is named BaseUnitOfMeasureDesc, but the code-description
            // expression below reads [UnitofMeasure].Description straight from the joined table
            // and not through this staged name.
            WizardLockedColumn _descField1 = new WizardLockedColumn((int)AD_LS_UnitOfMeasure_Fields.Description, "BaseUnitOfMeasureDesc", false, true, true);
            _unitofMeasure.AddLockedColumn(_descField1);
            // Each lookup table joins to table 27, the item table, with a left join. That way an
            // item whose code has no row in the lookup is still kept, and only the description is
            // NULL. The code-plus-description expressions below rely on that NULL to drop the ' -
            // ' suffix.
            WizardLockedRelation _rel1 = new WizardLockedRelation(27, JoinType.LeftJoin);
            // For example, an item with BaseUnitofMeasure 'PCS' picks up the unit row whose Code
            // is 'PCS'. An item with an empty code matches only a unit row whose Code is also
            // empty, because in SQL '' equals ''.
            _rel1.AddLockedRelatedFieldCondition((int)AD_LS_UnitOfMeasure_Fields.Code, (int)Item_Fields.BaseUnitofMeasure);
            _unitofMeasure.AddLockedTableRelation(_rel1);

            WizardLockedStageTable _InventoryPostingGroup = new WizardLockedStageTable((int)Item_ADL_Tables.AD_LS_InventoryPostingGroup);
            WizardLockedColumn _descField2 = new WizardLockedColumn((int)AD_LS_InventoryPostingGroup_Fields.Description, "InventoryPostingGroupDesc", false, true, true);
            _InventoryPostingGroup.AddLockedColumn(_descField2);
            WizardLockedRelation _rel1_2 = new WizardLockedRelation(27, JoinType.LeftJoin);
            _rel1_2.AddLockedRelatedFieldCondition((int)AD_LS_InventoryPostingGroup_Fields.Code, (int)Item_Fields.InventoryPostingGroup);
            _InventoryPostingGroup.AddLockedTableRelation(_rel1_2);

            WizardLockedStageTable _itemDiscountGroup = new WizardLockedStageTable((int)Item_ADL_Tables.AD_LS_ItemDiscountGroup);
            WizardLockedColumn _descField3 = new WizardLockedColumn((int)AD_LS_ItemDiscountGroup_Fields.Description, "ItemDiscGroupDesc", false, true, true);
            _itemDiscountGroup.AddLockedColumn(_descField3);
            WizardLockedRelation _rel1_3 = new WizardLockedRelation(27, JoinType.LeftJoin);
            _rel1_3.AddLockedRelatedFieldCondition((int)AD_LS_ItemDiscountGroup_Fields.Code, (int)Item_Fields.ItemDiscGroup);
            _itemDiscountGroup.AddLockedTableRelation(_rel1_3);

            WizardLockedStageTable _vendor = new WizardLockedStageTable((int)Item_ADL_Tables.AD_LS_Vendor);
            // The vendor lookup is keyed on No rather than Code, and it contributes Name rather
            // than Description. That is why the vendor expression further down reads
            // [Vendor].Name.
            WizardLockedColumn _descField4 = new WizardLockedColumn((int)AD_LS_Vendor_Fields.Name, "VendorName", false, true, true);
            _vendor.AddLockedColumn(_descField4);
            WizardLockedRelation _rel1_4 = new WizardLockedRelation(27, JoinType.LeftJoin);
            _rel1_4.AddLockedRelatedFieldCondition((int)AD_LS_Vendor_Fields.No, (int)Item_Fields.VendorNo);
            _vendor.AddLockedTableRelation(_rel1_4);

            WizardLockedStageTable _genProdPostingGroup = new WizardLockedStageTable((int)Item_ADL_Tables.AD_LS_GenProdPostingGroup);
            WizardLockedColumn _descField5 = new WizardLockedColumn((int)AD_LS_GenProdPostingGroup_Fields.Description, "GenProdPostingGroupDesc", false, true, true);
            _genProdPostingGroup.AddLockedColumn(_descField5);
            WizardLockedRelation _rel1_5 = new WizardLockedRelation(27, JoinType.LeftJoin);
            _rel1_5.AddLockedRelatedFieldCondition((int)AD_LS_GenProdPostingGroup_Fields.Code, (int)Item_Fields.GenProdPostingGroup);
            _genProdPostingGroup.AddLockedTableRelation(_rel1_5);

            WizardLockedStageTable _itemCategory = new WizardLockedStageTable((int)Item_ADL_Tables.AD_LS_ItemCategory);
            WizardLockedColumn _descField6 = new WizardLockedColumn((int)AD_LS_ItemCategory_Fields.Description, "ItemCategoryDesc", false, true, true);
            _itemCategory.AddLockedColumn(_descField6);
            WizardLockedRelation _rel1_6 = new WizardLockedRelation(27, JoinType.LeftJoin);
            _rel1_6.AddLockedRelatedFieldCondition((int)AD_LS_ItemCategory_Fields.Code, (int)Item_Fields.ItemCategoryCode);
            _itemCategory.AddLockedTableRelation(_rel1_6);

            WizardLockedStageTable _productGroup = new WizardLockedStageTable((int)Item_ADL_Tables.AD_LS_ProductGroup);
            WizardLockedColumn _descField7 = new WizardLockedColumn((int)AD_LS_ProductGroup_Fields.Description, "ProductGroupDesc", false, true, true);
            _productGroup.AddLockedColumn(_descField7);
            WizardLockedRelation _rel1_7 = new WizardLockedRelation(27, JoinType.LeftJoin);
            // Product group is keyed on the item category and the product group code together.
            // Matching on the code alone could join a product group from another category and
            // repeat the item row.
            _rel1_7.AddLockedRelatedFieldCondition((int)AD_LS_ProductGroup_Fields.ItemCategoryCode, (int)Item_Fields.ItemCategoryCode);
            // With both conditions in place, an item with category 'A' and product group 'X' joins
            // only the row with the pair ('A','X'), and a row ('B','X') is ignored. If no
            // ('A','X') row exists, the product group description is NULL and the item row is
            // still kept.
            _rel1_7.AddLockedRelatedFieldCondition((int)AD_LS_ProductGroup_Fields.Code, (int)Item_Fields.ProductGroupCode);
            _productGroup.AddLockedTableRelation(_rel1_7);

            WizardLockedStageTable _manufacturer = new WizardLockedStageTable((int)Item_ADL_Tables.AD_Manufacturer);
            // The manufacturer lookup stages two columns, Code and Name, while each other lookup
            // stages one. The ManufacturerCodeDesc expression later uses both of these columns.
            WizardLockedColumn _descField8 = new WizardLockedColumn((int)AD_Manufacturer_Fields.Code, "ManufacturerCode", false, true, true);
            _manufacturer.AddLockedColumn(_descField8);
            WizardLockedColumn _descField9 = new WizardLockedColumn((int)AD_Manufacturer_Fields.Name, "ManufacturerDesc", false, true, true);
            _manufacturer.AddLockedColumn(_descField9);
            WizardLockedRelation _rel1_8 = new WizardLockedRelation(27, JoinType.LeftJoin);
            // The join matches the manufacturer's Code to the item's ManufacturerCode field, the
            // same field that is staged above as ItemManufacturerCode.
            _rel1_8.AddLockedRelatedFieldCondition((int)AD_Manufacturer_Fields.Code, (int)Item_Fields.ManufacturerCode);
            _manufacturer.AddLockedTableRelation(_rel1_8);

            WizardLockedStageTable _division = new WizardLockedStageTable((int)Item_ADL_Tables.AD_Division);
            WizardLockedColumn _descField10 = new WizardLockedColumn((int)AD_Division_Fields.Description, "DivisionDesc", false, true, true);
            _division.AddLockedColumn(_descField10);
            WizardLockedRelation _rel1_9 = new WizardLockedRelation(27, JoinType.LeftJoin);
            _rel1_9.AddLockedRelatedFieldCondition((int)AD_Division_Fields.Code, (int)Item_Fields.DivisionCode);
            _division.AddLockedTableRelation(_rel1_9);

            WizardLockedStageTable _itemSeason = new WizardLockedStageTable((int)Item_ADL_Tables.AD_Season);
            WizardLockedColumn _descField11 = new WizardLockedColumn((int)AD_Season_Fields.Description, "SeasonDesc", false, true, true);
            _itemSeason.AddLockedColumn(_descField11);
            WizardLockedRelation _rel1_10 = new WizardLockedRelation(27, JoinType.LeftJoin);
            _rel1_10.AddLockedRelatedFieldCondition((int)AD_Season_Fields.Code, (int)Item_Fields.SeasonCode);
            _itemSeason.AddLockedTableRelation(_rel1_10);

            WizardLockedStageTable _itemFamily = new WizardLockedStageTable((int)Item_ADL_Tables.AD_LS_ItemFamily);
            WizardLockedColumn _descField12 = new WizardLockedColumn((int)AD_LS_ItemFamily_Fields.Description, "ItemFamilyDesc", false, true, true);
            _itemFamily.AddLockedColumn(_descField12);
            WizardLockedRelation _rel1_11 = new WizardLockedRelation(27, JoinType.LeftJoin);
            _rel1_11.AddLockedRelatedFieldCondition((int)AD_LS_ItemFamily_Fields.Code, (int)Item_Fields.ItemFamilyCode);
            _itemFamily.AddLockedTableRelation(_rel1_11);

            // Every attribute, hierarchy and table below is added to this one object, and this is
            // the object the method returns. Nothing is stored on the module, so each call yields
            // an independent definition.
            WizardLockedDimFromTable dimRelatedTable = new WizardLockedDimFromTable();
            #region Analytical aggregated values
            // UseOnAnalysis is set on the stage column before it is wrapped as an attribute.
            // Columns added the same way below (cost, dimensions, blocked, country) follow that
            // same order.
            _noField.UseOnAnalysis = true;
            // The No attribute wraps the raw key column. The Item attribute further down wraps a
            // computed number-plus-description string, and both read the same [Item].No value.
            WizardLockedDimensionAttribute _lwNo = new WizardLockedDimensionAttribute("No", _noField);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwNo);
            _descField.UseOnAnalysis = true;
            WizardLockedDimensionAttribute _lwDescription = new WizardLockedDimensionAttribute("Description", _descField);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwDescription);
            // Builds "code - description" for the base unit of measure. An empty or NULL code
            // shows as 'N/A'. When the description is empty or NULL, the NULLIF makes ' - ' + NULL
            // give NULL, so the outer ISNULL drops the whole suffix. For example, code 'PCS' with
            // description 'Pieces' gives 'PCS - Pieces', 'PCS' with '' gives 'PCS', and '' with
            // 'Pieces' gives 'N/A - Pieces'.
            WizardLockedColumn _lwBaseUnitOfMeasureCodeDesc = new WizardLockedColumn("BaseUnitOfMeasureCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].BaseUnitofMeasure, ''), 'N/A') + ISNULL(' - ' + NULLIF([UnitofMeasure].Description, ''), '')", false);
            // The attribute is registered under the display name Base Unit Of Measure, which is
            // separate from the SQL column name BaseUnitOfMeasureCodeDesc. This computed column is
            // never added to a stage table; it only exists wrapped in this attribute.
            WizardLockedDimensionAttribute _lwBaseUnitOfMeasure = new WizardLockedDimensionAttribute("Base Unit Of Measure", _lwBaseUnitOfMeasureCodeDesc);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwBaseUnitOfMeasure);
            // The same code-description pattern is applied to the inventory posting group lookup.
            // For example, an item whose code is 'RESALE' but has no lookup row gets 'RESALE', and
            // 'RESALE' with description 'Resale items' gives 'RESALE - Resale items'. The declared
            // nvarchar(255) has to hold the code, the three-character separator and the
            // description together.
            WizardLockedColumn _lwInventoryPostingGroupCodeDesc = new WizardLockedColumn("InventoryPostingGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].InventoryPostingGroup, ''), 'N/A') + ISNULL(' - ' + NULLIF([InventoryPostingGroup].Description, ''), '')", false);
            WizardLockedDimensionAttribute _lwInventoryPostingGroup = new WizardLockedDimensionAttribute("Inventory Posting Group", _lwInventoryPostingGroupCodeDesc);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwInventoryPostingGroup);
            WizardLockedColumn _lwItemDiscGroupCodeDesc = new WizardLockedColumn("ItemDiscGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].ItemDiscGroup, ''), 'N/A') + ISNULL(' - ' + NULLIF([ItemDiscountGroup].Description, ''), '')", false);
            WizardLockedDimensionAttribute _lwItemDiscGroup = new WizardLockedDimensionAttribute("Disc Group", _lwItemDiscGroupCodeDesc);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwItemDiscGroup);
            // Here the vendor number is paired with the vendor's Name. For example, VendorNo ''
            // with no vendor row gives 'N/A': NULLIF turns '' into NULL, ISNULL replaces that NULL
            // with 'N/A', and the NULL name drops the suffix.
            WizardLockedColumn _lwVendorNoName = new WizardLockedColumn("VendorNoName", "nvarchar(255)", "ISNULL(NULLIF([Item].VendorNo, ''),'N/A') + ISNULL(' - ' + NULLIF([Vendor].Name, ''), '')", false);
            WizardLockedDimensionAttribute _lwVendorNo = new WizardLockedDimensionAttribute("Vendor No", _lwVendorNoName);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwVendorNo);
            // The expression refers to the posting group lookup as [GenProductPostingGroup]. It
            // only resolves if the generated view gives that table exactly this alias, which
            // differs from the enum name AD_LS_GenProdPostingGroup.
            WizardLockedColumn _lwGenProdPostingGroupCodeDesc = new WizardLockedColumn("GenProdPostingGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].GenProdPostingGroup, ''),'N/A') + ISNULL(' - ' + NULLIF([GenProductPostingGroup].Description, ''), '')", false);
            WizardLockedDimensionAttribute _lwGenProdPostingGroup = new WizardLockedDimensionAttribute("Gen Prod Posting Group", _lwGenProdPostingGroupCodeDesc);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwGenProdPostingGroup);
            WizardLockedColumn _lwItemCategoryCodeDesc = new WizardLockedColumn("ItemCategoryCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].ItemCategoryCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([ItemCategory].Description, ''), '')", false);
            WizardLockedDimensionAttribute _lwItemCategoryCode = new WizardLockedDimensionAttribute("Category Code", _lwItemCategoryCodeDesc);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwItemCategoryCode);
            // The registered name Category Product Unique Code differs from the stage column name
            // ProductGroupCode. The text joins the item's product group code to the description of
            // the product group row chosen by the two-field join.
            WizardLockedColumn _lwProductGroupCodeDesc = new WizardLockedColumn("ProductGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].ProductGroupCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([ProductGroup].Description, ''), '')", false);
            WizardLockedDimensionAttribute _lwProductGroupCode = new WizardLockedDimensionAttribute("Category Product Unique Code", _lwProductGroupCodeDesc);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwProductGroupCode);
            // Numeric columns such as Unit Cost are wrapped unchanged, with no 'N/A' substitute.
            // The attribute therefore shows whatever value the stage column holds.
            _unitCostField.UseOnAnalysis = true;
            WizardLockedDimensionAttribute _lwUnitCost = new WizardLockedDimensionAttribute("Unit Cost", _unitCostField);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwUnitCost);
            // Unlike the other code-description columns, the item number has no 'N/A' fallback. It
            // comes from the locked key column No, so the expression assumes it is always filled.
            // If No is NULL, the whole string is NULL.
            WizardLockedColumn _lwNoName = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[Item].No + ISNULL(' - ' + NULLIF([Item].Description, ''), '')", false);
            // For example, No 'I100' with Description 'Chair' gives 'I100 - Chair', and with
            // Description '' gives 'I100'. The description comes from the item row itself, not
            // from a lookup table.
            WizardLockedDimensionAttribute _lwItem = new WizardLockedDimensionAttribute("Item", _lwNoName);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwItem);
            _standardCostField.UseOnAnalysis = true;
            WizardLockedDimensionAttribute _lwStandardCost = new WizardLockedDimensionAttribute("Standard Cost", _standardCostField);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwStandardCost);
            // The aliases r, s, t, u and v are not defined by any stage table or relation in this
            // method. They, and z and j further down, must be supplied by the view that uses these
            // expressions, one alias per attribute slot 1 to 5. An empty or missing attribute code
            // shows as 'N/A'.
            WizardLockedColumn _lw_AttrCode_1_2_3_4_5 = new WizardLockedColumn("AttributeCode_1", "nvarchar(255)", "ISNULL(NULLIF(r.AttributeCode, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwAttrCode_1 = new WizardLockedDimensionAttribute("Attribute Code 1", _lw_AttrCode_1_2_3_4_5);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwAttrCode_1);
            WizardLockedColumn _lw_AttrCode_2_2_3_4_5 = new WizardLockedColumn("AttributeCode_2", "nvarchar(255)", "ISNULL(NULLIF(s.AttributeCode, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwAttrCode_2 = new WizardLockedDimensionAttribute("Attribute Code 2", _lw_AttrCode_2_2_3_4_5);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwAttrCode_2);
            WizardLockedColumn _lw_AttrCode_3_2_3_4_5 = new WizardLockedColumn("AttributeCode_3", "nvarchar(255)", "ISNULL(NULLIF(t.AttributeCode, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwAttrCode_3 = new WizardLockedDimensionAttribute("Attribute Code 3", _lw_AttrCode_3_2_3_4_5);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwAttrCode_3);
            WizardLockedColumn _lw_AttrCode_4_2_3_4_5 = new WizardLockedColumn("AttributeCode_4", "nvarchar(255)", "ISNULL(NULLIF(u.AttributeCode, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwAttrCode_4 = new WizardLockedDimensionAttribute("Attribute Code 4", _lw_AttrCode_4_2_3_4_5);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwAttrCode_4);
            WizardLockedColumn _lw_AttrCode_5_2_3_4_5 = new WizardLockedColumn("AttributeCode_5", "nvarchar(255)", "ISNULL(NULLIF(v.AttributeCode, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwAttrCode_5 = new WizardLockedDimensionAttribute("Attribute Code 5", _lw_AttrCode_5_2_3_4_5);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwAttrCode_5);
            // Attribute values use nvarchar(500), while attribute codes use nvarchar(255). The
            // value for slot n comes from the same alias as the code for slot n, so the Hierarchy
            // 4 to 8 levels pair each code with its own value.
            WizardLockedColumn _lw_AttrVal_1_2_3_4_5 = new WizardLockedColumn("AttributeValue_1", "nvarchar(500)", "ISNULL(NULLIF(r.AttributeValue, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwAttrVal_1 = new WizardLockedDimensionAttribute("Attribute Value 1", _lw_AttrVal_1_2_3_4_5);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwAttrVal_1);
            WizardLockedColumn _lw_AttrVal_2_2_3_4_5 = new WizardLockedColumn("AttributeValue_2", "nvarchar(500)", "ISNULL(NULLIF(s.AttributeValue, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwAttrVal_2 = new WizardLockedDimensionAttribute("Attribute Value 2", _lw_AttrVal_2_2_3_4_5);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwAttrVal_2);
            WizardLockedColumn _lw_AttrVal_3_2_3_4_5 = new WizardLockedColumn("AttributeValue_3", "nvarchar(500)", "ISNULL(NULLIF(t.AttributeValue, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwAttrVal_3 = new WizardLockedDimensionAttribute("Attribute Value 3", _lw_AttrVal_3_2_3_4_5);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwAttrVal_3);
            WizardLockedColumn _lw_AttrVal_4_2_3_4_5 = new WizardLockedColumn("AttributeValue_4", "nvarchar(500)", "ISNULL(NULLIF(u.AttributeValue, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwAttrVal_4 = new WizardLockedDimensionAttribute("Attribute Value 4", _lw_AttrVal_4_2_3_4_5);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwAttrVal_4);
            WizardLockedColumn _lw_AttrVal_5_2_3_4_5 = new WizardLockedColumn("AttributeValue_5", "nvarchar(500)", "ISNULL(NULLIF(v.AttributeValue, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwAttrVal_5 = new WizardLockedDimensionAttribute("Attribute Value 5", _lw_AttrVal_5_2_3_4_5);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwAttrVal_5);
            // Replenishment grade is wrapped as the raw staged code, with no description. None of
            // the stage tables joined above is a lookup for this code.
            _replenishmentGradeCodeField.UseOnAnalysis = true;
            WizardLockedDimensionAttribute _replenishmentGradeCode = new WizardLockedDimensionAttribute("Replenishment Grade Code", _replenishmentGradeCodeField);
            dimRelatedTable.AddLockedAnalyticalAttribute(_replenishmentGradeCode);

            // Season follows the code-description pattern through the [Season] alias. For example,
            // SeasonCode 'SS' with no matching season row gives 'SS', and '' gives 'N/A'.
            WizardLockedColumn _itemSeasonDesc = new WizardLockedColumn("SeasonCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].SeasonCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([Season].Description, ''), '')", false);
            WizardLockedDimensionAttribute _itemSeasonCodeDesc = new WizardLockedDimensionAttribute("Season Code Desc", _itemSeasonDesc);
            dimRelatedTable.AddLockedAnalyticalAttribute(_itemSeasonCodeDesc);
            // Height, width and depth are added in that order, which is the reverse of the order
            // in which their stage columns were created.
            _heightField.UseOnAnalysis = true;
            WizardLockedDimensionAttribute _itemHeight = new WizardLockedDimensionAttribute("Height", _heightField);
            dimRelatedTable.AddLockedAnalyticalAttribute(_itemHeight);
            _widthField.UseOnAnalysis = true;
            WizardLockedDimensionAttribute _itemWidth = new WizardLockedDimensionAttribute("Width", _widthField);
            dimRelatedTable.AddLockedAnalyticalAttribute(_itemWidth);
            _depthField.UseOnAnalysis = true;
            WizardLockedDimensionAttribute _itemDepth = new WizardLockedDimensionAttribute("Depth", _depthField);
            dimRelatedTable.AddLockedAnalyticalAttribute(_itemDepth);
            // Unlike the other attributes, this one has no ISNULL/NULLIF wrapper, so a missing or
            // empty z row shows as NULL or an empty string rather than 'N/A'.
            WizardLockedColumn _warrantyCard = new WizardLockedColumn("WarrantyCard", "nvarchar(255)", "z.Description", false);
            WizardLockedDimensionAttribute _itemWarrantyCard = new WizardLockedDimensionAttribute("Warranty Card", _warrantyCard);
            dimRelatedTable.AddLockedAnalyticalAttribute(_itemWarrantyCard);
            // Both parts come from the Manufacturer lookup rather than from the item's own code.
            // An item with no matching manufacturer row therefore shows 'N/A', even if its code
            // field holds a value.
            WizardLockedColumn _manufacturerCode = new WizardLockedColumn("ManufacturerCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Manufacturer].Code, ''), 'N/A') + ISNULL(' - ' + NULLIF([Manufacturer].Name, ''),'')", false);
            WizardLockedDimensionAttribute _itemManufacturerCode = new WizardLockedDimensionAttribute("Manufacturer Code Desc", _manufacturerCode);
            dimRelatedTable.AddLockedAnalyticalAttribute(_itemManufacturerCode);
            // Blocked is wrapped raw, so its attribute values are exactly what the stage column
            // holds, with no text substitution.
            _blockedField.UseOnAnalysis = true;
            WizardLockedDimensionAttribute _itemBlocked = new WizardLockedDimensionAttribute("Blocked", _blockedField);
            dimRelatedTable.AddLockedAnalyticalAttribute(_itemBlocked);
            // The country of origin attribute uses the bare code with no description, because none
            // of the stage tables here is a country lookup.
            _countryofOriginField.UseOnAnalysis = true;
            WizardLockedDimensionAttribute _itemCountryOfOrigin = new WizardLockedDimensionAttribute("Countryof Origin Code", _countryofOriginField);
            dimRelatedTable.AddLockedAnalyticalAttribute(_itemCountryOfOrigin);

            // The j alias must expose a column that already holds the variant code and
            // description. This module does not build that column, so the fallback only covers
            // empty or NULL values.
            WizardLockedColumn _itemVariantCodeDesc = new WizardLockedColumn("ItemVariantCodeDesc2", "nvarchar(255)", "ISNULL(NULLIF(j.ItemVariantCodeDesc2, ''), 'N/A')", false);
            WizardLockedDimensionAttribute _lwItemVariantCodeDesc2 = new WizardLockedDimensionAttribute("Item Variant Code Desc2", _itemVariantCodeDesc);
            dimRelatedTable.AddLockedAnalyticalAttribute(_lwItemVariantCodeDesc2);

            // Item family and division follow the code-description pattern. They read their
            // descriptions through the [ItemFamily] and [Division] aliases of the lookups joined
            // above; for example, DivisionCode 'D1' with no division row gives 'D1'.
            WizardLockedColumn _itemFamilyCodeDesc = new WizardLockedColumn("ItemFamilyCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].ItemFamilyCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([ItemFamily].Description, ''), '')", false);
            WizardLockedDimensionAttribute _itemFamily_CodeDesc = new WizardLockedDimensionAttribute("Item Family Code Desc", _itemFamilyCodeDesc);
            dimRelatedTable.AddLockedAnalyticalAttribute(_itemFamily_CodeDesc);
            WizardLockedColumn _divisionCodeDesc = new WizardLockedColumn("DivisionCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Item].DivisionCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([Division].Description, ''), '')", false);
            WizardLockedDimensionAttribute _divisionCode_Desc = new WizardLockedDimensionAttribute("Division Code Desc", _divisionCodeDesc);
            dimRelatedTable.AddLockedAnalyticalAttribute(_divisionCode_Desc);
            #endregion Analytical aggregated values

            #region Analytical Hierarchies           
            // Hierarchy levels are named by string and added from top to bottom, so each level
            // must match a level name known to the analysis model. Some names here, such as "Item
            // Category Group" or "Item Vendor", differ from the attribute names registered above,
            // such as "Category Code" or "Vendor No".
            WizardLockedDimensionHierarchy _itemHierarchy = new WizardLockedDimensionHierarchy("Hierarchy");
            // The default hierarchy has two levels, with inventory posting group above item.
            _itemHierarchy.AddLockedLevel("Inventory Posting Group");
            _itemHierarchy.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchy);

            WizardLockedDimensionHierarchy _itemHierarchyInventoryPostingGr = new WizardLockedDimensionHierarchy("Hierarchy 1");
            // Hierarchy 1 has three levels: category, then product group, then item.
            _itemHierarchyInventoryPostingGr.AddLockedLevel("Item Category Group");
            _itemHierarchyInventoryPostingGr.AddLockedLevel("Item Product Group");
            _itemHierarchyInventoryPostingGr.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyInventoryPostingGr);

            WizardLockedDimensionHierarchy _itemHierarchyVendor = new WizardLockedDimensionHierarchy("Hierarchy 2");
            _itemHierarchyVendor.AddLockedLevel("Item Vendor");
            _itemHierarchyVendor.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyVendor);

            WizardLockedDimensionHierarchy _itemHierarchygenproprodpostinggroup = new WizardLockedDimensionHierarchy("Hierarchy 3");
            _itemHierarchygenproprodpostinggroup.AddLockedLevel("Item General product posting group");
            _itemHierarchygenproprodpostinggroup.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchygenproprodpostinggroup);

            WizardLockedDimensionHierarchy _itemHierarchyAttrCode1_ValueOne = new WizardLockedDimensionHierarchy("Hierarchy 4");
            // Hierarchies 4 to 8 share one shape: attribute code n, then attribute value n, then
            // Item, with n running from 1 to 5.
            _itemHierarchyAttrCode1_ValueOne.AddLockedLevel("Item Attribute Code 1");
            _itemHierarchyAttrCode1_ValueOne.AddLockedLevel("Item Attribute Value 1");
            _itemHierarchyAttrCode1_ValueOne.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyAttrCode1_ValueOne);

            WizardLockedDimensionHierarchy _itemHierarchyAttrCode2_ValueTwo = new WizardLockedDimensionHierarchy("Hierarchy 5");
            _itemHierarchyAttrCode2_ValueTwo.AddLockedLevel("Item Attribute Code 2");
            _itemHierarchyAttrCode2_ValueTwo.AddLockedLevel("Item Attribute Value 2");
            _itemHierarchyAttrCode2_ValueTwo.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyAttrCode2_ValueTwo);

            WizardLockedDimensionHierarchy _itemHierarchyAttrCode3_ValueThree = new WizardLockedDimensionHierarchy("Hierarchy 6");
            _itemHierarchyAttrCode3_ValueThree.AddLockedLevel("Item Attribute Code 3");
            _itemHierarchyAttrCode3_ValueThree.AddLockedLevel("Item Attribute Value 3");
            _itemHierarchyAttrCode3_ValueThree.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyAttrCode3_ValueThree);

            WizardLockedDimensionHierarchy _itemHierarchyAttrCode4_ValueFour = new WizardLockedDimensionHierarchy("Hierarchy 7");
            _itemHierarchyAttrCode4_ValueFour.AddLockedLevel("Item Attribute Code 4");
            _itemHierarchyAttrCode4_ValueFour.AddLockedLevel("Item Attribute Value 4");
            _itemHierarchyAttrCode4_ValueFour.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyAttrCode4_ValueFour);

            WizardLockedDimensionHierarchy _itemHierarchyAttrCode5_ValueFive = new WizardLockedDimensionHierarchy("Hierarchy 8");
            _itemHierarchyAttrCode5_ValueFive.AddLockedLevel("Item Attribute Code 5");
            _itemHierarchyAttrCode5_ValueFive.AddLockedLevel("Item Attribute Value 5");
            _itemHierarchyAttrCode5_ValueFive.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyAttrCode5_ValueFive);

            // Hierarchy 9 is the only one with a level below Item, namely Item Variant, so it ends
            // at the variant rather than at the item.
            WizardLockedDimensionHierarchy _itemHierarchyItemVariant = new WizardLockedDimensionHierarchy("Hierarchy 9");
            // Division sits above category and product group here, which gives five levels, the
            // deepest hierarchy in this method.
            _itemHierarchyItemVariant.AddLockedLevel("Division");
            _itemHierarchyItemVariant.AddLockedLevel("Item Category Group");
            _itemHierarchyItemVariant.AddLockedLevel("Item Product Group");
            _itemHierarchyItemVariant.AddLockedLevel("Item");
            _itemHierarchyItemVariant.AddLockedLevel("Item Variant");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyItemVariant);

            // Hierarchies 10 to 15 each have two levels, a single grouping level above Item.
            WizardLockedDimensionHierarchy _itemHierarchySeason = new WizardLockedDimensionHierarchy("Hierarchy 10");
            _itemHierarchySeason.AddLockedLevel("Season");
            _itemHierarchySeason.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchySeason);

            WizardLockedDimensionHierarchy _itemHierarchyItemFamily = new WizardLockedDimensionHierarchy("Hierarchy 11");
            _itemHierarchyItemFamily.AddLockedLevel("Item Family");
            _itemHierarchyItemFamily.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyItemFamily);

            WizardLockedDimensionHierarchy _itemHierarchyItemManufacturer = new WizardLockedDimensionHierarchy("Hierarchy 12");
            _itemHierarchyItemManufacturer.AddLockedLevel("Manufacturer");
            _itemHierarchyItemManufacturer.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyItemManufacturer);

            WizardLockedDimensionHierarchy _itemHierarchyItemCountryOofOrigin = new WizardLockedDimensionHierarchy("Hierarchy 13");
            _itemHierarchyItemCountryOofOrigin.AddLockedLevel("Country of Origin Code");
            _itemHierarchyItemCountryOofOrigin.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyItemCountryOofOrigin);

            WizardLockedDimensionHierarchy _itemHierarchyItemReplenishmentGrade = new WizardLockedDimensionHierarchy("Hierarchy 14");
            _itemHierarchyItemReplenishmentGrade.AddLockedLevel("Replenishment Grade");
            _itemHierarchyItemReplenishmentGrade.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyItemReplenishmentGrade);

            WizardLockedDimensionHierarchy _itemHierarchyItemDisGroup = new WizardLockedDimensionHierarchy("Hierarchy 15");
            _itemHierarchyItemDisGroup.AddLockedLevel("Item Discount Group");
            _itemHierarchyItemDisGroup.AddLockedLevel("Item");
            dimRelatedTable.AddLockedAnalyticalHierarchy(_itemHierarchyItemDisGroup);
            #endregion Analytical Hierarchies
            #region Stage Tables
            // The item table is registered first, ahead of the lookups that join to it through
            // table id 27. Each lookup table has to be added here, or its relation and columns are
            // not part of the dimension.
            dimRelatedTable.AddLockedTable(_item);
            // The eleven lookup tables are added in the same order in which they were built above.
            // Each one already has its relation to table 27 attached before it is added.
            dimRelatedTable.AddLockedTable(_unitofMeasure);
            dimRelatedTable.AddLockedTable(_InventoryPostingGroup);
            dimRelatedTable.AddLockedTable(_itemDiscountGroup);
            dimRelatedTable.AddLockedTable(_vendor);
            dimRelatedTable.AddLockedTable(_genProdPostingGroup);
            dimRelatedTable.AddLockedTable(_itemCategory);
            dimRelatedTable.AddLockedTable(_productGroup);
            dimRelatedTable.AddLockedTable(_manufacturer);
            dimRelatedTable.AddLockedTable(_division);
            dimRelatedTable.AddLockedTable(_itemSeason);
            dimRelatedTable.AddLockedTable(_itemFamily);
            #endregion Stage Tables
            // The returned object carries 34 analytical attributes, 16 hierarchies and 12 stage
            // tables.
            return dimRelatedTable;
        }
        /// <summary>
        /// These warehouse column names are fixed and locked beyond the stage columns defined
        /// above. They cover the variant, the extended variant dimensions 1 and 2, and the five
        /// attribute code-value pairs that line up with the attribute slots 1 to 5.
        /// </summary>
        public override List<string> OtherLockedStdDwhColumns
        {
            get
            {
                // A new list of 18 names is built on every get, so adding or removing names on the
                // returned list has no effect on later reads.
                return new List<string>() { "BI4Type", "ItemVariantCode", "ItemCodeVariantCode", "ItemVariantFramework",
                    "ItemVariantDesc2"
                    , "ExtVarDim_1_BaseScale", "ExtVarDim_1_SubScale", "ExtVarVal_1_Value", "ExtVarVal_1Comp_Value"
                    , "ExtVarDim_2_BaseScale", "ExtVarDim_2_SubScale", "ExtVarVal_2_Value", "ExtVarVal_2Comp_Value"
                    , "AttributeCodeValue_1", "AttributeCodeValue_2", "AttributeCodeValue_3", "AttributeCodeValue_4", "AttributeCodeValue_5"};
            }
        }        
        #endregion Analysis Methods
    }
}
