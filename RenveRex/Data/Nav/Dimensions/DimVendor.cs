/*
 * Defines the Vendor dimension module. The constructor fills in base-class file and namespace
 * settings, and the simple overrides return a fixed name, an analytical object id and a settable
 * color. SetWizardLockedPropertis builds a new locked wizard model on every call. It creates one
 * main stage table and seven lookup stage tables, and each lookup is joined back through a field
 * number that also numbers a column of the main table. It then wraps chosen columns and computed
 * SQL expressions as named attributes, stacks those names into seven hierarchies, and attaches the
 * tables and an index on No.
 */
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// The attribute tags the class with ModuleID "35" and DimensionModule as module type, and
    /// [Export] lets a MEF container discover it as a part of type DimVendor.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVendor", ModuleID = "35", InstanceType = InstanceType.SolutionInstance, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimVendor : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Backing store for ModuleColor: each instance starts as DarkBlue and keeps whatever the
        /// setter last assigned.
        /// </summary>
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// Base-class settings are set here, so they are in place before any property or
        /// SetWizardLockedPropertis is used on the instance.
        /// </summary>
        public DimVendor()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Vendor.";
            AnalysisFile = "Vendor.xml";
            TranslationOptionsFile = "";
            // Unlike the VerticalSoft modules further down, this constructor also sets
            // friendlyName and marks the module editable.
            this.friendlyName = "Vendor";
            this._isEditable = true;
        }
        #region Properties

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
                return "Vendor";
            }
        }
        /// <summary>
        /// Always returns false and never null, so callers of this nullable override always see the
        /// module as not deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
            }
        }
        /// <summary>
        /// Returns the same text as Name, but both are separate literals, so changing one leaves
        /// the other as it is.
        /// </summary>
        public override string AnalyticalObjectId
        {
            get
            {
                return "Vendor";
            }
        }
        #endregion

        /// <summary>
        /// Each call builds a fresh model in three steps: first stage tables and columns, then
        /// attributes and hierarchies, and last the tables and index attached to the result. Column
        /// objects such as ColNo are passed by reference into both a stage table and an attribute,
        /// so the same instance appears in both places.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            // Every WizardLockedRelation below is also created with 23, the number passed here, so
            // changing this number means changing all seven relations as well.
            var TransformationTable = new WizardLockedStageTable( 23);
            TransformationTable.SetLocked();
            // No is the only column created not-null and the only column passed to SetLocked. Its
            // UseOnAnalysis starts false here and is switched to true further down, before its
            // attribute is made.
            var ColNo = new WizardLockedColumn( 1, "No", notNull: true) { UseOnAnalysis = false, IsLocked = true };
            ColNo.SetLocked();    
            TransformationTable.AddLockedColumn(ColNo);
            // From Name on, the plain columns carry the opposite flags to No and CountryCode:
            // UseOnAnalysis is true and IsLocked is false.
            var ColVendorName = new WizardLockedColumn( 2, "Name", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable.AddLockedColumn(ColVendorName);
            // CountryCode is locked and kept off analysis, but it gets a custom view expression.
            // An empty or NULL vendor code falls back to m.CountryCode, and if that is empty or
            // NULL too, the result is 'N/A'. Example: '' and 'DE' give 'DE'; '' and NULL give
            // 'N/A'.
            var ColCountryCode = new WizardLockedColumn( 35, "CountryCode", notNull: false) { UseOnAnalysis = false, IsLocked = true };
            ColCountryCode.SetCustomDwhViewExpression("COALESCE(NULLIF([Vendor].CountryCode, ''), NULLIF(m.CountryCode, ''), 'N/A')");
            TransformationTable.AddLockedColumn(ColCountryCode);
            var ColTerritoryCode = new WizardLockedColumn( 15, "TerritoryCode", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable.AddLockedColumn(ColTerritoryCode);
            var ColVendorPostingGroup = new WizardLockedColumn( 21, "VendorPostingGroupCodeDesc", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable.AddLockedColumn(ColVendorPostingGroup);
            var ColGenBusPostingGroup = new WizardLockedColumn( 88, "GenBusPostingGroup", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable.AddLockedColumn(ColGenBusPostingGroup);

            var ColCity = new WizardLockedColumn( 7, "City", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable.AddLockedColumn(ColCity);

            var ColPurchaserCode = new WizardLockedColumn( 29, "PurchaserCode", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable.AddLockedColumn(ColPurchaserCode);
            var ColPaymentTerms = new WizardLockedColumn( 27, "PaymentTermsCode", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable.AddLockedColumn(ColPaymentTerms);
            var ColResponsibilityCenter = new WizardLockedColumn( 5700, "ResponsibilityCenter", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable.AddLockedColumn(ColResponsibilityCenter);
            var ColCurrency = new WizardLockedColumn( 22, "CurrencyCode", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable.AddLockedColumn(ColCurrency);
            
            // Seven lookup stage tables follow, all built the same way. Each has one description
            // column and an inner relation created with 23. Its condition pairs 1 with a number
            // used in the main table: 35 CountryCode, 15 TerritoryCode, 29 PurchaserCode, 27
            // PaymentTermsCode, 88 GenBusPostingGroup, 5700 ResponsibilityCenter and 22
            // CurrencyCode. Unlike the main table, none of these tables is passed to SetLocked.
            var TransformationTable2 = new WizardLockedStageTable( 9);
            // CountryDesc follows the same fallback chain as CountryCode: [Country].Name if it is
            // not empty, else m.CountryName, else 'N/A'.
            var ColCountry = new WizardLockedColumn( 2, "CountryDesc", notNull: false) { UseOnAnalysis = false, IsLocked = true };
            ColCountry.SetCustomDwhViewExpression("COALESCE(NULLIF([Country].Name, ''), NULLIF(m.CountryName, ''), 'N/A')");
            TransformationTable2.AddLockedColumn(ColCountry);
            var TableRelation2 = new WizardLockedRelation( 23, JoinType.Inner);
            TableRelation2.AddLockedRelatedFieldCondition( 1, 35);
            TransformationTable2.AddLockedTableRelation(TableRelation2);

            var TransformationTable3 = new WizardLockedStageTable( 286);
            var ColTerritory = new WizardLockedColumn( 2, "TerritoryDesc", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable3.AddLockedColumn(ColTerritory);
            var TableRelation3 = new WizardLockedRelation( 23, JoinType.Inner);
            TableRelation3.AddLockedRelatedFieldCondition( 1, 15);
            TransformationTable3.AddLockedTableRelation(TableRelation3);

            var TransformationTable4 = new WizardLockedStageTable( 13);
            var ColSalesPersonPurchaser = new WizardLockedColumn( 2, "PurchaserDesc", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable4.AddLockedColumn(ColSalesPersonPurchaser);
            var TableRelation4 = new WizardLockedRelation( 23, JoinType.Inner);
            TableRelation4.AddLockedRelatedFieldCondition( 1, 29);
            TransformationTable4.AddLockedTableRelation(TableRelation4);

            var TransformationTable5 = new WizardLockedStageTable( 3);
            var ColPaymentTerms1 = new WizardLockedColumn( 5, "PaymentTermsDesc", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable5.AddLockedColumn(ColPaymentTerms1);
            var TableRelation5 = new WizardLockedRelation( 23, JoinType.Inner);
            TableRelation5.AddLockedRelatedFieldCondition( 1, 27);
            TransformationTable5.AddLockedTableRelation(TableRelation5);

            var TransformationTable6 = new WizardLockedStageTable( 250);
            var ColGenBusPostingGroup1 = new WizardLockedColumn( 2, "GenBusPostingGroupDesc", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable6.AddLockedColumn(ColGenBusPostingGroup1);
            var TableRelation6 = new WizardLockedRelation( 23, JoinType.Inner);
            TableRelation6.AddLockedRelatedFieldCondition( 1, 88);
            TransformationTable6.AddLockedTableRelation(TableRelation6);

            var TransformationTable7 = new WizardLockedStageTable( 5714);
            var ColResponsibilityCenter1 = new WizardLockedColumn( 2, "ResponsibilityCenterDesc", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable7.AddLockedColumn(ColResponsibilityCenter1);
            var TableRelation7 = new WizardLockedRelation( 23, JoinType.Inner);
            TableRelation7.AddLockedRelatedFieldCondition( 1, 5700);
            TransformationTable7.AddLockedTableRelation(TableRelation7);

            var TransformationTable8 = new WizardLockedStageTable(4);
            // Here the description column is numbered 15, not 2 or 5 as in the other lookups. This
            // 15 belongs to this lookup table and is separate from TerritoryCode's 15 in the main
            // table.
            var ColCurrency1 = new WizardLockedColumn( 15, "CurrencyDesc", notNull: false) { UseOnAnalysis = true, IsLocked = false };
            TransformationTable8.AddLockedColumn(ColCurrency1);
            var TableRelation8 = new WizardLockedRelation( 23, JoinType.Inner);
            TableRelation8.AddLockedRelatedFieldCondition( 1, 22);
            TransformationTable8.AddLockedTableRelation(TableRelation8);

            // Attributes are added in display order. Each pairs a display name, which the
            // hierarchies below repeat as text, with either a main-table column or a new computed
            // nvarchar(255) column.
            var DimensionTable = new WizardLockedDimFromTable();
            // ColNo was created with UseOnAnalysis false and was already added to the main table.
            // The flag is turned on here, just before the object becomes the No attribute.
            ColNo.UseOnAnalysis = true;
            var DimAttrFieldNo = new WizardLockedDimensionAttribute("No", ColNo);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldNo);
            ColVendorName.UseOnAnalysis = true;
            var DimAttrFieldVendorName = new WizardLockedDimensionAttribute("Vendor Name", ColVendorName);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldVendorName);
            // The computed value is the code from the CountryCode chain, then ' - ' and the name
            // from [Country].Name or m.CountryName. The second NULLIF compares with ' - ' because
            // an empty m.CountryName still leaves the prefix; that case becomes NULL and the
            // COALESCE ends at ''. Example: 'DE' with 'Germany' gives 'DE - Germany'; no code and
            // NULL names give 'N/A'.
            var CountryCodeDesc =      new WizardLockedColumn("CountryCodeDesc", "nvarchar(255)", "COALESCE(NULLIF([Vendor].CountryCode, ''), NULLIF(m.CountryCode, ''), 'N/A') + COALESCE(NULLIF(' - ' + [Country].Name, ''), NULLIF(' - ' + m.CountryName, ' - '), '')", notNull: false);
            var DimAttrFieldDescriptionCountry = new WizardLockedDimensionAttribute("Country", CountryCodeDesc);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldDescriptionCountry);
            // The code-plus-description columns from here on share one shape:
            // ISNULL(NULLIF(code,''),'N/A'), then ' - ' and the lookup text only when that text is
            // neither NULL nor empty. Example: 'EU' with an empty name gives 'EU'; an empty code
            // with name 'North' gives 'N/A - North'.
            var TerritoryCodeDesc =      new WizardLockedColumn("TerritoryCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Vendor].TerritoryCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([Territory].Name, ''), '')", notNull: false);
            var DimAttrFieldDescriptionTerritory = new WizardLockedDimensionAttribute("Territory", TerritoryCodeDesc);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldDescriptionTerritory);
            ColVendorPostingGroup.UseOnAnalysis = true;
            var DimAttrFieldPostingGroup = new WizardLockedDimensionAttribute("Posting Group", ColVendorPostingGroup);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldPostingGroup);
            var GenBusPostingGroupCodeDesc =      new WizardLockedColumn("GenBusPostingGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Vendor].GenBusPostingGroup, ''), 'N/A') + ISNULL(' - ' + NULLIF([GenBusinessPostingGroup].Description, ''), '')", notNull: false);
            var DimAttrFieldDescriptionGenBusPostGrp = new WizardLockedDimensionAttribute("Gen Bus Posting Group", GenBusPostingGroupCodeDesc);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldDescriptionGenBusPostGrp);
            // NoNameDesc joins No and Name in the same way but has no 'N/A' fallback for the No
            // part. Its display name "Vendor" is the last level of every hierarchy below.
            var NoName = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[Vendor].No + ISNULL(' - ' + NULLIF([Vendor].Name, ''), '')", notNull: false);
            var DimAttrFieldNoName = new WizardLockedDimensionAttribute("Vendor", NoName);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldNoName);
            ColCity.UseOnAnalysis = true;
            var DimAttrFieldCity = new WizardLockedDimensionAttribute("City", ColCity);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldCity);
            var PurchaserCodeDesc =      new WizardLockedColumn("PurchaserCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Vendor].PurchaserCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([SalespersonPurchaser].Name, ''), '')", notNull: false);
            var DimAttrFieldDescriptionPersonPurchaser = new WizardLockedDimensionAttribute("Purchaser", PurchaserCodeDesc);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldDescriptionPersonPurchaser);
            var PaymentTermsCodeDesc =      new WizardLockedColumn("PaymentTermsCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Vendor].PaymentTermsCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([PaymentTerms].Description, ''), '')", notNull: false);
            var DimAttrFieldDescriptionPaymentTerms = new WizardLockedDimensionAttribute("Payment Terms", PaymentTermsCodeDesc);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldDescriptionPaymentTerms);
            var ResponsibilityCenterCodeDesc =      new WizardLockedColumn("ResponsibilityCenterCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Vendor].ResponsibilityCenter, ''), 'N/A') + ISNULL(' - ' + NULLIF([ResponsibilityCenter].Name, ''), '')", notNull: false);
            var DimAttrFieldDescriptionResponsibilityCenter = new WizardLockedDimensionAttribute("Responsibility Center", ResponsibilityCenterCodeDesc);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldDescriptionResponsibilityCenter);
            var CurrencyCodeDesc =      new WizardLockedColumn("CurrencyCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Vendor].CurrencyCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([Currency].Description, ''), '')", notNull: false);
            var DimAttrFieldDescriptionCurrency = new WizardLockedDimensionAttribute("Currency", CurrencyCodeDesc);
            DimensionTable.AddLockedAnalyticalAttribute(DimAttrFieldDescriptionCurrency);

            // Each of the seven hierarchies ends at the Vendor level, and its levels are added
            // from top to bottom. The level strings are spelled exactly like the attribute display
            // names above, so a renamed attribute needs the same change here.
            var Hierarchy = new WizardLockedDimensionHierarchy("Hierarchy Vendor By Posting Group");
            Hierarchy.AddLockedLevel("Posting Group");
            Hierarchy.AddLockedLevel("Vendor");
            DimensionTable.AddLockedAnalyticalHierarchy(Hierarchy);

            // This is the only hierarchy with more than two levels: Country, Territory, City, then
            // Vendor.
            var Hierarchy2 = new WizardLockedDimensionHierarchy("Hierarchy Vendor By Country Territory City");
            Hierarchy2.AddLockedLevel("Country");
            Hierarchy2.AddLockedLevel("Territory");
            Hierarchy2.AddLockedLevel("City");
            Hierarchy2.AddLockedLevel("Vendor");
            DimensionTable.AddLockedAnalyticalHierarchy(Hierarchy2);

            var Hierarchy3 = new WizardLockedDimensionHierarchy("Hierarchy Vendor By Gen Bus Posting Group");
            Hierarchy3.AddLockedLevel("Gen Bus Posting Group");
            Hierarchy3.AddLockedLevel("Vendor");
            DimensionTable.AddLockedAnalyticalHierarchy(Hierarchy3);

            var Hierarchy4 = new WizardLockedDimensionHierarchy("Hierarchy Vendor By Currency");
            Hierarchy4.AddLockedLevel("Currency");
            Hierarchy4.AddLockedLevel("Vendor");
            DimensionTable.AddLockedAnalyticalHierarchy(Hierarchy4);

            var Hierarchy5 = new WizardLockedDimensionHierarchy("Hierarchy Vendor By Payment Terms");
            Hierarchy5.AddLockedLevel("Payment Terms");
            Hierarchy5.AddLockedLevel("Vendor");
            DimensionTable.AddLockedAnalyticalHierarchy(Hierarchy5);

            var Hierarchy6 = new WizardLockedDimensionHierarchy("Hierarchy Vendor By Purchaser");
            Hierarchy6.AddLockedLevel("Purchaser");
            Hierarchy6.AddLockedLevel("Vendor");
            DimensionTable.AddLockedAnalyticalHierarchy(Hierarchy6);

            var Hierarchy7 = new WizardLockedDimensionHierarchy("Hierarchy Vendor By Responsibility Center");
            Hierarchy7.AddLockedLevel("Responsibility Center");
            Hierarchy7.AddLockedLevel("Vendor");
            DimensionTable.AddLockedAnalyticalHierarchy(Hierarchy7);
            
            // Tables are attached only after the attributes and hierarchies: the main table first,
            // then the seven lookups in the order they were built.
            DimensionTable.AddLockedTable(TransformationTable);
            DimensionTable.AddLockedTable(TransformationTable2);
            DimensionTable.AddLockedTable(TransformationTable3);
            DimensionTable.AddLockedTable(TransformationTable4);
            DimensionTable.AddLockedTable(TransformationTable5);
            DimensionTable.AddLockedTable(TransformationTable6);
            DimensionTable.AddLockedTable(TransformationTable7);
            DimensionTable.AddLockedTable(TransformationTable8);
            // The index uses the same ColNo object that backs the No attribute and the main
            // table's only not-null column.
            DimensionTable.AddLockedIndex(ColNo);
            
            return DimensionTable;
        }
    }
}
