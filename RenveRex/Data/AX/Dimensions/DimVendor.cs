/*
 * Describes a vendor dimension to the module framework and hands it two prebuilt
 * table-and-attribute configurations. The constructor fills the file and namespace settings that
 * the DimensionModule base exposes. The overridden properties return a fixed name, identifier,
 * description and deployment answer, plus a settable display color. SetWizardLocked60Propertis and
 * SetWizardLocked62Propertis each assemble a fresh WizardLockedDimFromTable from stage tables,
 * columns, relations, computed attributes, five hierarchies and one index column. The 62 builder
 * differs only by adding tables 2952 and 2954, chained from table 505. Neither builder reads
 * instance state, so they can be called in any order and any number of times.
 */
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.ComponentModel.Composition;
using System.Windows.Media;


namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// The ModuleUsage metadata registers the class under the module name "DimVendor" as a
    /// dimension instance whose module type is DimensionModule. [Export] makes the class a MEF
    /// export, so a composition container can discover and create it without a direct reference.
    /// The attribute's ModuleName "DimVendor" is not the same string as the "Vendor" returned by
    /// Name and AnalyticalObjectId.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVendor", ModuleID = "93", InstanceType = InstanceType.Dimension, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVendor : DimensionModule
    {
        /// <summary>
        /// Backing store for ModuleColor. Each instance starts at DarkBlue and keeps whatever a
        /// caller later assigns, because nothing in this class resets it.
        /// </summary>
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// The base constructor runs first and these assignments run after it, so the values set
        /// here replace anything the base may have put in the same properties.
        /// </summary>
        public DimVendor() : base()
        {

            // The deployment, process and analysis settings are plain file names with no directory
            // part. ModuleNamespace is stored exactly as written, including its trailing period.
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Vendor.";
            this.AnalysisFile = "Vendor.xml";
            this.TranslationOptionsFile = "";
        }

        /// <summary>
        /// Description of the Vendor dimension Module
        /// </summary>
        public override string Description
        {
            // Returns the same empty string on every call, so this module has no description text.
            get { return ""; }
        }

        /// <summary>
        /// Name of the Vendor dimension Module
        /// </summary>
        public override string Name
        {
            // Fixed display name. It equals the AnalyticalObjectId value but not the ModuleName
            // given in the class attribute.
            get { return "Vendor"; }
        }

        /// <summary>
        /// Always returns false, so this override never uses the null or true values that the bool?
        /// return type allows.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// The color of the Vendor dimension Module 
        /// </summary>
        public override Color ModuleColor
        {
            // The getter and setter go straight to the color field with no validation or
            // notification, so an assignment only affects later reads on the same instance.
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Fixed identifier with the same value as Name. The two are separate literals, so editing
        /// one leaves the other unchanged.
        /// </summary>
        public override string AnalyticalObjectId
        {
            get { return "Vendor"; }
        }

        /// <summary>
        /// Builds the locked dimension definition from scratch on each call and returns it. Nothing
        /// is cached, so two calls give two independent object graphs, and edits to one result
        /// never reach the next. Table 505 is the root: it holds the key column and eight code
        /// columns. Each of the eight description tables that follow carries one description column
        /// and a relation pointing back to 505. The second number of each related-field pair equals
        /// the column number of the matching code column on 505. For example, table 490 relates on
        /// 7, which is the number given to VendorGroup.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLocked60Propertis()
        {
            // Root table of the definition. Unlike every other stage table in this method,
            // SetUnlocked is never called on it.
            WizardLockedStageTable wizardLockedStageTable_0 = new WizardLockedStageTable(505);

            // Column 1 "No" is the only column here on which neither SetUnlocked nor
            // DeselectOnAnalysis is called. It is also the only one whose three flags are all
            // false, where every other column passes false, true, true. This same object is reused
            // later for the "No" attribute and as the index, so any change to its arguments
            // reaches all three places.
            WizardLockedColumn wizardLockedColumn_0 = new WizardLockedColumn(1, "No", false, false, false);
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_0);

            // Every code column on 505 follows the same steps: construct it with flags false,
            // true, true, call SetUnlocked and then DeselectOnAnalysis, and add it to the root.
            // Its number, 7, is the value that the relation for table 490 matches.
            WizardLockedColumn wizardLockedColumn_1 = new WizardLockedColumn(7, "VendorGroup", false, true, true);
            wizardLockedColumn_1.SetUnlocked();
            wizardLockedColumn_1.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_1);

            // Column number 32 is the value that the relation for table 228 matches.
            WizardLockedColumn wizardLockedColumn_2 = new WizardLockedColumn(32, "VendorMarkgroup", false, true, true);
            wizardLockedColumn_2.SetUnlocked();
            wizardLockedColumn_2.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_2);

            // Column number 53 is the value that the relation for table 714 matches.
            WizardLockedColumn wizardLockedColumn_3 = new WizardLockedColumn(53, "VendorItemBuyerGroup", false, true, true);
            wizardLockedColumn_3.SetUnlocked();
            wizardLockedColumn_3.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_3);

            // Column number 18 is the value that the relation for table 312 matches.
            WizardLockedColumn wizardLockedColumn_4 = new WizardLockedColumn(18, "VendorPriceGroup", false, true, true);
            wizardLockedColumn_4.SetUnlocked();
            wizardLockedColumn_4.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_4);

            // Column 94 is matched alone by the relation for table 8149. The relation for table
            // 8151 matches it together with column 95, added next.
            WizardLockedColumn wizardLockedColumn_5 = new WizardLockedColumn(94, "VendorSegmentGroup", false, true, true);
            wizardLockedColumn_5.SetUnlocked();
            wizardLockedColumn_5.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_5);

            WizardLockedColumn wizardLockedColumn_6 = new WizardLockedColumn(95, "VendorSubSegmentGroup", false, true, true);
            wizardLockedColumn_6.SetUnlocked();
            wizardLockedColumn_6.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_6);

            // Column 10 is matched by the relation for table 47, and column 8 below is matched by
            // the relation for table 276.
            WizardLockedColumn wizardLockedColumn_7 = new WizardLockedColumn(10, "CurrencyCode", false, true, true);
            wizardLockedColumn_7.SetUnlocked();
            wizardLockedColumn_7.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_7);

            // This is the last code column on the root, giving table 505 nine columns in all,
            // counting the key.
            WizardLockedColumn wizardLockedColumn_8 = new WizardLockedColumn(8, "PaymentTermsCode", false, true, true);
            wizardLockedColumn_8.SetUnlocked();
            wizardLockedColumn_8.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_8);


            // Description table for VendorGroup. The table, its single column and its relation are
            // all unlocked, and every description table in this method repeats that pattern.
            WizardLockedStageTable wizardLockedStageTable_1 = new WizardLockedStageTable(490);
            wizardLockedStageTable_1.SetUnlocked();

            // The description column is numbered 2 on table 490 itself. That number is local to
            // 490 and is unrelated to column 2 on any other table.
            WizardLockedColumn wizardLockedColumn_1_0 = new WizardLockedColumn(2, "VendorGroupDesc", false, true, true);
            wizardLockedColumn_1_0.SetUnlocked();
            wizardLockedColumn_1_0.DeselectOnAnalysis();
            wizardLockedStageTable_1.AddLockedColumn(wizardLockedColumn_1_0);


            // The relation names 505 as its target and matches the value 7, the VendorGroup column
            // number there. If column 7 on the root were renumbered, this pair would have to
            // change with it.
            WizardLockedRelation wizardLockedStageTableRelation_1 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_1.AddLockedRelatedFieldCondition(1, 7);
            wizardLockedStageTableRelation_1.SetUnlocked();

            wizardLockedStageTable_1.AddLockedTableRelation(wizardLockedStageTableRelation_1);

            // Description table for VendorMarkgroup, built in the same order as the others: table,
            // column, then relation.
            WizardLockedStageTable wizardLockedStageTable_2 = new WizardLockedStageTable(228);
            wizardLockedStageTable_2.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_2_0 = new WizardLockedColumn(3, "VendorMarkgroupDesc", false, true, true);
            wizardLockedColumn_2_0.SetUnlocked();
            wizardLockedColumn_2_0.DeselectOnAnalysis();
            wizardLockedStageTable_2.AddLockedColumn(wizardLockedColumn_2_0);

            // Besides the related pair on column 32, this relation adds a fixed-field condition
            // with arguments 1 and 2. It therefore holds two conditions, where the VendorGroup
            // relation holds one.
            WizardLockedRelation wizardLockedStageTableRelation_2 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_2.AddLockedRelatedFieldCondition(2, 32);
            wizardLockedStageTableRelation_2.AddLockedFixedFieldCondition(1, 2);
            wizardLockedStageTableRelation_2.SetUnlocked();

            wizardLockedStageTable_2.AddLockedTableRelation(wizardLockedStageTableRelation_2);

            // Description table for VendorItemBuyerGroup. Its column is numbered 1 within table
            // 714.
            WizardLockedStageTable wizardLockedStageTable_3 = new WizardLockedStageTable(714);
            wizardLockedStageTable_3.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_3_0 = new WizardLockedColumn(1, "VendorItemBuyerGroupDesc", false, true, true);
            wizardLockedColumn_3_0.SetUnlocked();
            wizardLockedColumn_3_0.DeselectOnAnalysis();
            wizardLockedStageTable_3.AddLockedColumn(wizardLockedColumn_3_0);

            // A single related pair, on column 53 of the root.
            WizardLockedRelation wizardLockedStageTableRelation_3 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_3.AddLockedRelatedFieldCondition(2, 53);
            wizardLockedStageTableRelation_3.SetUnlocked();

            wizardLockedStageTable_3.AddLockedTableRelation(wizardLockedStageTableRelation_3);

            // Description table for VendorPriceGroup.
            WizardLockedStageTable wizardLockedStageTable_4 = new WizardLockedStageTable(312);
            wizardLockedStageTable_4.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_4_0 = new WizardLockedColumn(4, "VendorPriceGroupDesc", false, true, true);
            wizardLockedColumn_4_0.SetUnlocked();
            wizardLockedColumn_4_0.DeselectOnAnalysis();
            wizardLockedStageTable_4.AddLockedColumn(wizardLockedColumn_4_0);

            // One related pair on column 18 plus two fixed-field conditions, (2, 0) and (1, 2).
            // With three conditions, this is the largest relation in the method.
            WizardLockedRelation wizardLockedStageTableRelation_4 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_4.AddLockedRelatedFieldCondition(3, 18);
            wizardLockedStageTableRelation_4.AddLockedFixedFieldCondition(2, 0);
            wizardLockedStageTableRelation_4.AddLockedFixedFieldCondition(1, 2);
            wizardLockedStageTableRelation_4.SetUnlocked();

            wizardLockedStageTable_4.AddLockedTableRelation(wizardLockedStageTableRelation_4);

            // Description table for VendorSegmentGroup. Its own column is numbered 8002.
            WizardLockedStageTable wizardLockedStageTable_5 = new WizardLockedStageTable(8149);
            wizardLockedStageTable_5.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_5_0 = new WizardLockedColumn(8002, "VendorSegmentGroupDesc", false, true, true);
            wizardLockedColumn_5_0.SetUnlocked();
            wizardLockedColumn_5_0.DeselectOnAnalysis();
            wizardLockedStageTable_5.AddLockedColumn(wizardLockedColumn_5_0);

            // Related on 94, the VendorSegmentGroup column number on 505.
            WizardLockedRelation wizardLockedStageTableRelation_5 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_5.AddLockedRelatedFieldCondition(8001, 94);
            wizardLockedStageTableRelation_5.SetUnlocked();

            wizardLockedStageTable_5.AddLockedTableRelation(wizardLockedStageTableRelation_5);

            // Description table for VendorSubSegmentGroup.
            WizardLockedStageTable wizardLockedStageTable_6 = new WizardLockedStageTable(8151);
            wizardLockedStageTable_6.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_6_0 = new WizardLockedColumn(8003, "VendorSubSegmentGroupDesc", false, true, true);
            wizardLockedColumn_6_0.SetUnlocked();
            wizardLockedColumn_6_0.DeselectOnAnalysis();
            wizardLockedStageTable_6.AddLockedColumn(wizardLockedColumn_6_0);

            // This is the only relation with two related-field pairs. It uses both 95
            // (VendorSubSegmentGroup) and 94 (VendorSegmentGroup) from the root.
            WizardLockedRelation wizardLockedStageTableRelation_6 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_6.AddLockedRelatedFieldCondition(8002, 95);
            wizardLockedStageTableRelation_6.AddLockedRelatedFieldCondition(8001, 94);
            wizardLockedStageTableRelation_6.SetUnlocked();

            wizardLockedStageTable_6.AddLockedTableRelation(wizardLockedStageTableRelation_6);

            // Description table for CurrencyCode.
            WizardLockedStageTable wizardLockedStageTable_7 = new WizardLockedStageTable(47);
            wizardLockedStageTable_7.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_7_0 = new WizardLockedColumn(2, "CurrencyDesc", false, true, true);
            wizardLockedColumn_7_0.SetUnlocked();
            wizardLockedColumn_7_0.DeselectOnAnalysis();
            wizardLockedStageTable_7.AddLockedColumn(wizardLockedColumn_7_0);

            // Related on 10, the CurrencyCode column number on 505.
            WizardLockedRelation wizardLockedStageTableRelation_7 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_7.AddLockedRelatedFieldCondition(1, 10);
            wizardLockedStageTableRelation_7.SetUnlocked();

            wizardLockedStageTable_7.AddLockedTableRelation(wizardLockedStageTableRelation_7);

            // Description table for PaymentTermsCode, the last of the eight.
            WizardLockedStageTable wizardLockedStageTable_8 = new WizardLockedStageTable(276);
            wizardLockedStageTable_8.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_8_0 = new WizardLockedColumn(4, "PaymentTermsDesc", false, true, true);
            wizardLockedColumn_8_0.SetUnlocked();
            wizardLockedColumn_8_0.DeselectOnAnalysis();
            wizardLockedStageTable_8.AddLockedColumn(wizardLockedColumn_8_0);

            // Related on 8, the PaymentTermsCode column number on 505.
            WizardLockedRelation wizardLockedStageTableRelation_8 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_8.AddLockedRelatedFieldCondition(1, 8);
            wizardLockedStageTableRelation_8.SetUnlocked();

            wizardLockedStageTable_8.AddLockedTableRelation(wizardLockedStageTableRelation_8);

            // Container that collects attributes, hierarchies, tables and the index. The stage
            // tables built above are attached to it only after every attribute and hierarchy has
            // been added.
            WizardLockedDimFromTable wizardLockedDimFromTable_0 = new WizardLockedDimFromTable();

            // Reuses the root's key column object rather than constructing a new one. As a result,
            // the "No" attribute, the root table's column and the index all refer to one instance.
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0 = new WizardLockedDimensionAttribute("No", wizardLockedColumn_0);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0);

            // Computed attributes use the column overload taking a name, an SQL type and a T-SQL
            // expression, and none of them is added to a stage table. Here the account number is
            // always present, and " - " plus the name is appended only when the name is non-empty.
            // NULLIF turns '' into NULL, ' - ' + NULL yields NULL under SQL Server's default null
            // concatenation, and ISNULL then turns that into ''. Example: account V001 named
            // Supplies gives "V001 - Supplies"; with an empty name it gives just "V001".
            WizardLockedColumn wizardLockedColumn_0_1 = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[VENDTABLE].ACCOUNTNUM + ISNULL(' - ' + NULLIF(b.NAME, ''), '')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_1 = new WizardLockedDimensionAttribute("No Name Desc", wizardLockedColumn_0_1);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_1);

            // When the country code is NULL or '', the value falls back to CountryCode + ' - ' +
            // CountryName from setup.Company for the same CompanyID and DataSourceID. Otherwise
            // the code is joined to SHORTNAME from the translation table, in the language read
            // from setup.Instance. That scalar subquery must return at most one row, or SQL Server
            // raises an error. If several translation rows match, TOP 1 keeps one of them. If none
            // matches, the ELSE branch yields NULL. Example: code DE with short name Germany gives
            // "DE - Germany".
            WizardLockedColumn wizardLockedColumn_0_2 = new WizardLockedColumn("CountryCodeDesc", "nvarchar(255)", "CASE WHEN e.COUNTRYREGIONID IS NULL OR e.COUNTRYREGIONID = '' THEN (SELECT TOP 1 CountryCodeDesc = CountryCode + ' - ' + CountryName FROM setup.Company WHERE CompanyID = [VENDTABLE].CompanyID AND DataSourceID = [VENDTABLE].DataSourceID) ELSE e.COUNTRYREGIONID + ' - ' + (SELECT TOP 1 SHORTNAME FROM stage.LOGISTICSADDRESSCOUNTRYREGIONTRANSLATION WHERE e.COUNTRYREGIONID = COUNTRYREGIONID AND LANGUAGEID = (SELECT LanguageCode FROM setup.Instance) AND CompanyID = [VENDTABLE].CompanyID AND DataSourceID = [VENDTABLE].DataSourceID) END");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_2 = new WizardLockedDimensionAttribute("Country Code Desc", wizardLockedColumn_0_2);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_2);

            // An empty or NULL state shows as 'N/A', and " - " plus the name follows only when the
            // name is non-empty. Example: state WA named Washington gives "WA - Washington"; no
            // state and no name gives "N/A".
            WizardLockedColumn wizardLockedColumn_0_3 = new WizardLockedColumn("StateCodeDesc", "nvarchar(255)", "ISNULL(NULLIF(e.STATE, ''), 'N/A') + ISNULL(' - ' + NULLIF(f.NAME, ''), '')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_3 = new WizardLockedDimensionAttribute("State Code Desc", wizardLockedColumn_0_3);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_3);

            // Unlike the state expression, both sides default to 'N/A' and the separator is always
            // present, so the result always contains " - ". Example: group 10 with an empty name
            // gives "10 - N/A". The bracketed table names must resolve in whatever query embeds
            // this text, because here they are only characters inside a string.
            WizardLockedColumn wizardLockedColumn_0_4 = new WizardLockedColumn("VendorGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].VENDGROUP, ''), 'N/A') + ' - ' + ISNULL(NULLIF([VENDGROUP].NAME, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_4 = new WizardLockedDimensionAttribute("Vendor Group Code Desc", wizardLockedColumn_0_4);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_4);

            // Same 'N/A' pattern, applied to MARKUPGROUP on the vendor side and the TXT column on
            // the group side.
            WizardLockedColumn wizardLockedColumn_0_13 = new WizardLockedColumn("VendorMarkgroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].MARKUPGROUP, ''), 'N/A') + ' - ' + ISNULL(NULLIF([MARKUPGROUP].TXT, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_13 = new WizardLockedDimensionAttribute("Vendor Markgroup Code Desc", wizardLockedColumn_0_13);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_13);

            // Same pattern for the sub segment. The numeric suffixes on these variables do not
            // follow attribute order; only the order of the AddLockedAnalyticalAttribute calls
            // sets the order of addition.
            WizardLockedColumn wizardLockedColumn_0_6 = new WizardLockedColumn("VendorSubSegmentGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].SUBSEGMENTID, ''), 'N/A') + ' - ' + ISNULL(NULLIF([SMMBUSRELSUBSEGMENTGROUP].SUBSEGMENTDESCRIPTION, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_6 = new WizardLockedDimensionAttribute("Vendor Sub Segment Group Code Desc", wizardLockedColumn_0_6);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_6);

            // Same pattern for the segment group, over SEGMENTID and DESCRIPTION.
            WizardLockedColumn wizardLockedColumn_0_14 = new WizardLockedColumn("VendorSegmentGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].SEGMENTID, ''), 'N/A') + ' - ' + ISNULL(NULLIF([SMMBUSRELSEGMENTGROUP].DESCRIPTION, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_14 = new WizardLockedDimensionAttribute("Vendor Segment Group Code Desc", wizardLockedColumn_0_14);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_14);

            // Same pattern for the price group, over PRICEGROUP and the group's NAME.
            WizardLockedColumn wizardLockedColumn_0_15 = new WizardLockedColumn("VendorPriceGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].PRICEGROUP, ''), 'N/A') + ' - ' + ISNULL(NULLIF([PRICEDISCGROUP].NAME, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_15 = new WizardLockedDimensionAttribute("Vendor Price Group Code Desc", wizardLockedColumn_0_15);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_15);

            // Item buyer group, the last computed attribute. Together with "No", the container now
            // holds ten attributes.
            WizardLockedColumn wizardLockedColumn_0_16 = new WizardLockedColumn("VendorItemBuyerGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].ITEMBUYERGROUPID, ''), 'N/A') + ' - ' + ISNULL(NULLIF([INVENTBUYERGROUP].DESCRIPTION, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_16 = new WizardLockedDimensionAttribute("Vendor Item Buyer Group Code Desc", wizardLockedColumn_0_16);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_16);

            // Five hierarchies are added. In each one the levels are display strings added in call
            // order, and "Vendor" is always last. Level strings such as "Vendor Group" are not
            // identical to any attribute name passed above, such as "Vendor Group Code Desc".
            WizardLockedDimensionHierarchy wizardLockedDimensionHierarchy_0 = new WizardLockedDimensionHierarchy("Hierarchy");
            wizardLockedDimensionHierarchy_0.AddLockedLevel("Vendor Group");
            wizardLockedDimensionHierarchy_0.AddLockedLevel("Vendor");
            wizardLockedDimFromTable_0.AddLockedAnalyticalHierarchy(wizardLockedDimensionHierarchy_0);

            // A two-level hierarchy with "Country" above "Vendor".
            WizardLockedDimensionHierarchy wizardLockedDimensionHierarchy_1 = new WizardLockedDimensionHierarchy("Hierarchy 1");
            wizardLockedDimensionHierarchy_1.AddLockedLevel("Country");
            wizardLockedDimensionHierarchy_1.AddLockedLevel("Vendor");
            wizardLockedDimFromTable_0.AddLockedAnalyticalHierarchy(wizardLockedDimensionHierarchy_1);

            // A two-level hierarchy with "Vendor Markgroup" above "Vendor".
            WizardLockedDimensionHierarchy wizardLockedDimensionHierarchy_2 = new WizardLockedDimensionHierarchy("Hierarchy 2");
            wizardLockedDimensionHierarchy_2.AddLockedLevel("Vendor Markgroup");
            wizardLockedDimensionHierarchy_2.AddLockedLevel("Vendor");
            wizardLockedDimFromTable_0.AddLockedAnalyticalHierarchy(wizardLockedDimensionHierarchy_2);


            WizardLockedDimensionHierarchy wizardLockedDimensionHierarchy_3 = new WizardLockedDimensionHierarchy("Hierarchy 3");



            // A two-level hierarchy with "Vendor Price Group" above "Vendor".
            wizardLockedDimensionHierarchy_3.AddLockedLevel("Vendor Price Group");
            wizardLockedDimensionHierarchy_3.AddLockedLevel("Vendor");
            wizardLockedDimFromTable_0.AddLockedAnalyticalHierarchy(wizardLockedDimensionHierarchy_3);

            WizardLockedDimensionHierarchy wizardLockedDimensionHierarchy_4 = new WizardLockedDimensionHierarchy("Hierarchy 4");



            // The only three-level hierarchy: segment group, then sub segment group, then vendor.
            wizardLockedDimensionHierarchy_4.AddLockedLevel("Vendor Segment Group");
            wizardLockedDimensionHierarchy_4.AddLockedLevel("Vendor Sub Segment Group");
            wizardLockedDimensionHierarchy_4.AddLockedLevel("Vendor");
            wizardLockedDimFromTable_0.AddLockedAnalyticalHierarchy(wizardLockedDimensionHierarchy_4);

            // Tables are attached root first, followed by the description tables in the same order
            // their code columns were added to 505. This places the root ahead of every table
            // whose relation names it.
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_0);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_1);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_2);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_3);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_4);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_5);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_6);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_7);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_8);
            // The index is the same key column object used by the root table and the "No"
            // attribute.
            wizardLockedDimFromTable_0.AddLockedIndex(wizardLockedColumn_0);

            // The returned container is the only reference this method keeps to the graph, so the
            // caller owns it outright.
            return wizardLockedDimFromTable_0;
        }


        /// <summary>
        /// Performs the same build as the 60 method with one addition. Table 2952 relates to 505,
        /// and table 2954 relates to 2952, forming a two-step chain. Neither chained table gets
        /// columns or SetUnlocked calls, so they contribute only relations. All other columns,
        /// tables, attributes, hierarchies and the index use the same arguments as in the 60
        /// method, so a change meant for both definitions has to be made in both methods.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLocked62Propertis()
        {
            // The root table and its nine columns match the 60 method exactly, including the key
            // column that is later reused for the attribute and the index.
            WizardLockedStageTable wizardLockedStageTable_0 = new WizardLockedStageTable(505);

            WizardLockedColumn wizardLockedColumn_0 = new WizardLockedColumn(1, "No", false, false, false);
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_0);

            WizardLockedColumn wizardLockedColumn_1 = new WizardLockedColumn(7, "VendorGroup", false, true, true);
            wizardLockedColumn_1.SetUnlocked();
            wizardLockedColumn_1.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_1);

            WizardLockedColumn wizardLockedColumn_2 = new WizardLockedColumn(32, "VendorMarkgroup", false, true, true);
            wizardLockedColumn_2.SetUnlocked();
            wizardLockedColumn_2.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_2);

            WizardLockedColumn wizardLockedColumn_3 = new WizardLockedColumn(53, "VendorItemBuyerGroup", false, true, true);
            wizardLockedColumn_3.SetUnlocked();
            wizardLockedColumn_3.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_3);

            WizardLockedColumn wizardLockedColumn_4 = new WizardLockedColumn(18, "VendorPriceGroup", false, true, true);
            wizardLockedColumn_4.SetUnlocked();
            wizardLockedColumn_4.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_4);

            WizardLockedColumn wizardLockedColumn_5 = new WizardLockedColumn(94, "VendorSegmentGroup", false, true, true);
            wizardLockedColumn_5.SetUnlocked();
            wizardLockedColumn_5.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_5);

            WizardLockedColumn wizardLockedColumn_6 = new WizardLockedColumn(95, "VendorSubSegmentGroup", false, true, true);
            wizardLockedColumn_6.SetUnlocked();
            wizardLockedColumn_6.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_6);

            WizardLockedColumn wizardLockedColumn_7 = new WizardLockedColumn(10, "CurrencyCode", false, true, true);
            wizardLockedColumn_7.SetUnlocked();
            wizardLockedColumn_7.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_7);

            WizardLockedColumn wizardLockedColumn_8 = new WizardLockedColumn(8, "PaymentTermsCode", false, true, true);
            wizardLockedColumn_8.SetUnlocked();
            wizardLockedColumn_8.DeselectOnAnalysis();
            wizardLockedStageTable_0.AddLockedColumn(wizardLockedColumn_8);

            // Table 2952 has no columns. SetUnlocked is never called on it or on 2954, which
            // matches the root rather than the description tables.
            WizardLockedStageTable wizardLockedStageTable_1 = new WizardLockedStageTable(2952);

            // Relates to 505 on the pair (7, 120), plus fixed-field conditions (1139, 1) and (20,
            // 1). Unlike the description relations, the second number of this related pair is not
            // one of the column numbers registered on 505 in this method.
            WizardLockedRelation wizardLockedStageTableRelation_1 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_1.AddLockedRelatedFieldCondition(7, 120);
            wizardLockedStageTableRelation_1.AddLockedFixedFieldCondition(1139, 1);
            wizardLockedStageTableRelation_1.AddLockedFixedFieldCondition(20, 1);
            wizardLockedStageTableRelation_1.SetUnlocked();

            wizardLockedStageTable_1.AddLockedTableRelation(wizardLockedStageTableRelation_1);

            // Second link of the chain. No column is added to it.
            WizardLockedStageTable wizardLockedStageTable_1_0 = new WizardLockedStageTable(2954);

            // The only relation in this file whose target is not 505. Because it points at 2952,
            // table 2954 reaches the root only through 2952.
            WizardLockedRelation wizardLockedStageTableRelation_1_0 = new WizardLockedRelation(2952);
            wizardLockedStageTableRelation_1_0.AddLockedRelatedFieldCondition(65534, 8);
            wizardLockedStageTableRelation_1_0.AddLockedFixedFieldCondition(6, 1);
            wizardLockedStageTableRelation_1_0.SetUnlocked();

            wizardLockedStageTable_1_0.AddLockedTableRelation(wizardLockedStageTableRelation_1_0);


            // The same VendorGroup description table as in the 60 method. Here it is named with
            // _1_1 because _1 holds table 2952.
            WizardLockedStageTable wizardLockedStageTable_1_1 = new WizardLockedStageTable(490);
            wizardLockedStageTable_1_1.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_1_1 = new WizardLockedColumn(2, "VendorGroupDesc", false, true, true);
            wizardLockedColumn_1_1.SetUnlocked();
            wizardLockedColumn_1_1.DeselectOnAnalysis();
            wizardLockedStageTable_1_1.AddLockedColumn(wizardLockedColumn_1_1);


            WizardLockedRelation wizardLockedStageTableRelation_1_1 = new WizardLockedRelation(505);
            // Still matches 7 on the root, so the VendorGroup description link does not pass
            // through the new chain.
            wizardLockedStageTableRelation_1_1.AddLockedRelatedFieldCondition(1, 7);
            wizardLockedStageTableRelation_1_1.SetUnlocked();

            wizardLockedStageTable_1_1.AddLockedTableRelation(wizardLockedStageTableRelation_1_1);

            // From here down to the container, every table, column and relation is built with the
            // same arguments as in the 60 method.
            WizardLockedStageTable wizardLockedStageTable_2 = new WizardLockedStageTable(228);
            wizardLockedStageTable_2.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_2_0 = new WizardLockedColumn(3, "VendorMarkgroupDesc", false, true, true);
            wizardLockedColumn_2_0.SetUnlocked();
            wizardLockedColumn_2_0.DeselectOnAnalysis();
            wizardLockedStageTable_2.AddLockedColumn(wizardLockedColumn_2_0);

            WizardLockedRelation wizardLockedStageTableRelation_2 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_2.AddLockedRelatedFieldCondition(2, 32);
            wizardLockedStageTableRelation_2.AddLockedFixedFieldCondition(1, 2);
            wizardLockedStageTableRelation_2.SetUnlocked();

            wizardLockedStageTable_2.AddLockedTableRelation(wizardLockedStageTableRelation_2);

            WizardLockedStageTable wizardLockedStageTable_3 = new WizardLockedStageTable(714);
            wizardLockedStageTable_3.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_3_0 = new WizardLockedColumn(1, "VendorItemBuyerGroupDesc", false, true, true);
            wizardLockedColumn_3_0.SetUnlocked();
            wizardLockedColumn_3_0.DeselectOnAnalysis();
            wizardLockedStageTable_3.AddLockedColumn(wizardLockedColumn_3_0);

            WizardLockedRelation wizardLockedStageTableRelation_3 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_3.AddLockedRelatedFieldCondition(2, 53);
            wizardLockedStageTableRelation_3.SetUnlocked();

            wizardLockedStageTable_3.AddLockedTableRelation(wizardLockedStageTableRelation_3);

            WizardLockedStageTable wizardLockedStageTable_4 = new WizardLockedStageTable(312);
            wizardLockedStageTable_4.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_4_0 = new WizardLockedColumn(4, "VendorPriceGroupDesc", false, true, true);
            wizardLockedColumn_4_0.SetUnlocked();
            wizardLockedColumn_4_0.DeselectOnAnalysis();
            wizardLockedStageTable_4.AddLockedColumn(wizardLockedColumn_4_0);

            WizardLockedRelation wizardLockedStageTableRelation_4 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_4.AddLockedRelatedFieldCondition(3, 18);
            wizardLockedStageTableRelation_4.AddLockedFixedFieldCondition(2, 0);
            wizardLockedStageTableRelation_4.AddLockedFixedFieldCondition(1, 2);
            wizardLockedStageTableRelation_4.SetUnlocked();

            wizardLockedStageTable_4.AddLockedTableRelation(wizardLockedStageTableRelation_4);

            WizardLockedStageTable wizardLockedStageTable_5 = new WizardLockedStageTable(8149);
            wizardLockedStageTable_5.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_5_0 = new WizardLockedColumn(8002, "VendorSegmentGroupDesc", false, true, true);
            wizardLockedColumn_5_0.SetUnlocked();
            wizardLockedColumn_5_0.DeselectOnAnalysis();
            wizardLockedStageTable_5.AddLockedColumn(wizardLockedColumn_5_0);

            WizardLockedRelation wizardLockedStageTableRelation_5 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_5.AddLockedRelatedFieldCondition(8001, 94);
            wizardLockedStageTableRelation_5.SetUnlocked();

            wizardLockedStageTable_5.AddLockedTableRelation(wizardLockedStageTableRelation_5);

            WizardLockedStageTable wizardLockedStageTable_6 = new WizardLockedStageTable(8151);
            wizardLockedStageTable_6.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_6_0 = new WizardLockedColumn(8003, "VendorSubSegmentGroupDesc", false, true, true);
            wizardLockedColumn_6_0.SetUnlocked();
            wizardLockedColumn_6_0.DeselectOnAnalysis();
            wizardLockedStageTable_6.AddLockedColumn(wizardLockedColumn_6_0);

            WizardLockedRelation wizardLockedStageTableRelation_6 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_6.AddLockedRelatedFieldCondition(8002, 95);
            wizardLockedStageTableRelation_6.AddLockedRelatedFieldCondition(8001, 94);
            wizardLockedStageTableRelation_6.SetUnlocked();

            wizardLockedStageTable_6.AddLockedTableRelation(wizardLockedStageTableRelation_6);

            WizardLockedStageTable wizardLockedStageTable_7 = new WizardLockedStageTable(47);
            wizardLockedStageTable_7.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_7_0 = new WizardLockedColumn(2, "CurrencyDesc", false, true, true);
            wizardLockedColumn_7_0.SetUnlocked();
            wizardLockedColumn_7_0.DeselectOnAnalysis();
            wizardLockedStageTable_7.AddLockedColumn(wizardLockedColumn_7_0);

            WizardLockedRelation wizardLockedStageTableRelation_7 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_7.AddLockedRelatedFieldCondition(1, 10);
            wizardLockedStageTableRelation_7.SetUnlocked();

            wizardLockedStageTable_7.AddLockedTableRelation(wizardLockedStageTableRelation_7);

            WizardLockedStageTable wizardLockedStageTable_8 = new WizardLockedStageTable(276);
            wizardLockedStageTable_8.SetUnlocked();

            WizardLockedColumn wizardLockedColumn_8_0 = new WizardLockedColumn(4, "PaymentTermsDesc", false, true, true);
            wizardLockedColumn_8_0.SetUnlocked();
            wizardLockedColumn_8_0.DeselectOnAnalysis();
            wizardLockedStageTable_8.AddLockedColumn(wizardLockedColumn_8_0);

            WizardLockedRelation wizardLockedStageTableRelation_8 = new WizardLockedRelation(505);
            wizardLockedStageTableRelation_8.AddLockedRelatedFieldCondition(1, 8);
            wizardLockedStageTableRelation_8.SetUnlocked();

            wizardLockedStageTable_8.AddLockedTableRelation(wizardLockedStageTableRelation_8);

            // The container, its ten attributes and its five hierarchies below match the 60 method
            // call for call.
            WizardLockedDimFromTable wizardLockedDimFromTable_0 = new WizardLockedDimFromTable();

            // The key column object is again shared by the attribute, the root table and the
            // index.
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0 = new WizardLockedDimensionAttribute("No", wizardLockedColumn_0);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0);

            // Same expression as in the 60 method: the account number, plus " - " and the name
            // only when the name is non-empty.
            WizardLockedColumn wizardLockedColumn_0_1 = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[VENDTABLE].ACCOUNTNUM + ISNULL(' - ' + NULLIF(b.NAME, ''), '')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_1 = new WizardLockedDimensionAttribute("No Name Desc", wizardLockedColumn_0_1);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_1);

            // Same fallback between the company country and the translated short name as in the 60
            // method.
            WizardLockedColumn wizardLockedColumn_0_2 = new WizardLockedColumn("CountryCodeDesc", "nvarchar(255)", "CASE WHEN e.COUNTRYREGIONID IS NULL OR e.COUNTRYREGIONID = '' THEN (SELECT TOP 1 CountryCodeDesc = CountryCode + ' - ' + CountryName FROM setup.Company WHERE CompanyID = [VENDTABLE].CompanyID AND DataSourceID = [VENDTABLE].DataSourceID) ELSE e.COUNTRYREGIONID + ' - ' + (SELECT TOP 1 SHORTNAME FROM stage.LOGISTICSADDRESSCOUNTRYREGIONTRANSLATION WHERE e.COUNTRYREGIONID = COUNTRYREGIONID AND LANGUAGEID = (SELECT LanguageCode FROM setup.Instance) AND CompanyID = [VENDTABLE].CompanyID AND DataSourceID = [VENDTABLE].DataSourceID) END");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_2 = new WizardLockedDimensionAttribute("Country Code Desc", wizardLockedColumn_0_2);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_2);

            WizardLockedColumn wizardLockedColumn_0_3 = new WizardLockedColumn("StateCodeDesc", "nvarchar(255)", "ISNULL(NULLIF(e.STATE, ''), 'N/A') + ISNULL(' - ' + NULLIF(f.NAME, ''), '')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_3 = new WizardLockedDimensionAttribute("State Code Desc", wizardLockedColumn_0_3);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_3);

            WizardLockedColumn wizardLockedColumn_0_4 = new WizardLockedColumn("VendorGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].VENDGROUP, ''), 'N/A') + ' - ' + ISNULL(NULLIF([VENDGROUP].NAME, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_4 = new WizardLockedDimensionAttribute("Vendor Group Code Desc", wizardLockedColumn_0_4);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_4);

            WizardLockedColumn wizardLockedColumn_0_13 = new WizardLockedColumn("VendorMarkgroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].MARKUPGROUP, ''), 'N/A') + ' - ' + ISNULL(NULLIF([MARKUPGROUP].TXT, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_13 = new WizardLockedDimensionAttribute("Vendor Markgroup Code Desc", wizardLockedColumn_0_13);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_13);

            WizardLockedColumn wizardLockedColumn_0_6 = new WizardLockedColumn("VendorSubSegmentGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].SUBSEGMENTID, ''), 'N/A') + ' - ' + ISNULL(NULLIF([SMMBUSRELSUBSEGMENTGROUP].SUBSEGMENTDESCRIPTION, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_6 = new WizardLockedDimensionAttribute("Vendor Sub Segment Group Code Desc", wizardLockedColumn_0_6);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_6);

            WizardLockedColumn wizardLockedColumn_0_14 = new WizardLockedColumn("VendorSegmentGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].SEGMENTID, ''), 'N/A') + ' - ' + ISNULL(NULLIF([SMMBUSRELSEGMENTGROUP].DESCRIPTION, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_14 = new WizardLockedDimensionAttribute("Vendor Segment Group Code Desc", wizardLockedColumn_0_14);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_14);

            WizardLockedColumn wizardLockedColumn_0_15 = new WizardLockedColumn("VendorPriceGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].PRICEGROUP, ''), 'N/A') + ' - ' + ISNULL(NULLIF([PRICEDISCGROUP].NAME, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_15 = new WizardLockedDimensionAttribute("Vendor Price Group Code Desc", wizardLockedColumn_0_15);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_15);

            WizardLockedColumn wizardLockedColumn_0_16 = new WizardLockedColumn("VendorItemBuyerGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([VENDTABLE].ITEMBUYERGROUPID, ''), 'N/A') + ' - ' + ISNULL(NULLIF([INVENTBUYERGROUP].DESCRIPTION, ''), 'N/A')");
            WizardLockedDimensionAttribute wizardLockedDimensionAttribute_0_16 = new WizardLockedDimensionAttribute("Vendor Item Buyer Group Code Desc", wizardLockedColumn_0_16);
            wizardLockedDimFromTable_0.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute_0_16);

            // The five hierarchies repeat the 60 method's level names and order.
            WizardLockedDimensionHierarchy wizardLockedDimensionHierarchy_0 = new WizardLockedDimensionHierarchy("Hierarchy");
            wizardLockedDimensionHierarchy_0.AddLockedLevel("Vendor Group");
            wizardLockedDimensionHierarchy_0.AddLockedLevel("Vendor");
            wizardLockedDimFromTable_0.AddLockedAnalyticalHierarchy(wizardLockedDimensionHierarchy_0);

            WizardLockedDimensionHierarchy wizardLockedDimensionHierarchy_1 = new WizardLockedDimensionHierarchy("Hierarchy 1");
            wizardLockedDimensionHierarchy_1.AddLockedLevel("Country");
            wizardLockedDimensionHierarchy_1.AddLockedLevel("Vendor");
            wizardLockedDimFromTable_0.AddLockedAnalyticalHierarchy(wizardLockedDimensionHierarchy_1);

            WizardLockedDimensionHierarchy wizardLockedDimensionHierarchy_2 = new WizardLockedDimensionHierarchy("Hierarchy 2");
            wizardLockedDimensionHierarchy_2.AddLockedLevel("Vendor Markgroup");
            wizardLockedDimensionHierarchy_2.AddLockedLevel("Vendor");
            wizardLockedDimFromTable_0.AddLockedAnalyticalHierarchy(wizardLockedDimensionHierarchy_2);


            WizardLockedDimensionHierarchy wizardLockedDimensionHierarchy_3 = new WizardLockedDimensionHierarchy("Hierarchy 3");



            wizardLockedDimensionHierarchy_3.AddLockedLevel("Vendor Price Group");
            wizardLockedDimensionHierarchy_3.AddLockedLevel("Vendor");
            wizardLockedDimFromTable_0.AddLockedAnalyticalHierarchy(wizardLockedDimensionHierarchy_3);

            WizardLockedDimensionHierarchy wizardLockedDimensionHierarchy_4 = new WizardLockedDimensionHierarchy("Hierarchy 4");



            wizardLockedDimensionHierarchy_4.AddLockedLevel("Vendor Segment Group");
            wizardLockedDimensionHierarchy_4.AddLockedLevel("Vendor Sub Segment Group");
            wizardLockedDimensionHierarchy_4.AddLockedLevel("Vendor");
            wizardLockedDimFromTable_0.AddLockedAnalyticalHierarchy(wizardLockedDimensionHierarchy_4);

            // Tables are attached as root, then 2952, then 2954, then the description tables. Each
            // chained table therefore comes after the table its relation names.
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_0);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_1);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_1_0);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_1_1);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_2);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_3);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_4);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_5);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_6);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_7);
            wizardLockedDimFromTable_0.AddLockedTable(wizardLockedStageTable_8);
            // The key column is the only index, the same as in the 60 method.
            wizardLockedDimFromTable_0.AddLockedIndex(wizardLockedColumn_0);

            // Like the 60 method, this returns a newly built graph on each call.
            return wizardLockedDimFromTable_0;
        }
    }
}
