/*
 * Registers the customer dimension as a MEF export, gives it fixed module metadata, and builds its
 * locked wizard definition in SetWizardLockedPropertis. That definition has a main stage table
 * numbered 18 that holds the customer columns. Eight lookup stage tables each left-join back to
 * table 18 on one of its code fields. Analytical attributes either reuse a stage column or compose
 * a "code - description" SQL expression with 'N/A' fallbacks, and hierarchies chain those
 * attributes by name. Every override returns a fixed value except ModuleColor, which reads and
 * writes the instance's color field.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using CustomizationUsageAttribute = RenveRex.Data.Module.ModuleUsageAttribute;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ModuleName repeats the class name, and ModuleType ties the registration to DimensionModule;
    /// [Export] makes the class discoverable through System.ComponentModel.Composition.
    /// </summary>
    [CustomizationUsage(ModuleName = "DimCustomer", ModuleID = "4", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCustomer : DimensionModule
    {
        /// <summary>
        /// Starts as DarkBlue and is the only storage behind ModuleColor, so a color set through
        /// the property lasts for this instance only.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimCustomer()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Customer.";
            AnalysisFile = "Customer.xml";
            TranslationOptionsFile = "";

            this.friendlyName = "Customer";
            // Set to true here, whereas DimDataSource and DimDate leave it at whatever the base
            // class holds.
            this._isEditable = true;
        }

        public override string Description
        {
            // An empty string, never null, so callers can use it without a null check.
            get { return ""; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always false; the nullable return type allows null, but this override never produces
            // it.
            return false;
        }

        public override string Name
        {
            get { return "Customer"; }
        }

        public override Color ModuleColor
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
        /// The same text as Name.
        /// </summary>
        public override string AnalyticalObjectId => "Customer";

        /// <summary>
        /// Creates every table, column, relation, attribute and hierarchy with new on each call, so
        /// two calls return definitions that share no objects.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            // Only this main table is passed to SetLocked; none of the lookup tables built below
            // are.
            WizardLockedStageTable t0 = new WizardLockedStageTable(18);
            t0.SetLocked();

            // Field 1, "No", is the only column whose first flag is true and the only column
            // locked. It is later reused as an attribute and registered as the table's index.
            WizardLockedColumn c0 = new WizardLockedColumn(1, "No", true, false, false);
            c0.SetLocked();
            t0.AddLockedColumn(c0);

            WizardLockedColumn c1 = new WizardLockedColumn(2, "Name", false, true, true);
            t0.AddLockedColumn(c1);

            WizardLockedColumn cCountryCode = new WizardLockedColumn(35, "CountryCode", false, false, false);
            // Falls back twice on an empty or NULL code: for example, [Customer].CountryCode ''
            // and m.CountryCode 'ES' give 'ES', and both empty give 'N/A'.
            cCountryCode.SetCustomDwhViewExpression("COALESCE(NULLIF([Customer].CountryCode, ''), NULLIF(m.CountryCode, ''), 'N/A')");
            t0.AddLockedColumn(cCountryCode);

            // Each field number below, except 7 (City) and 21, is the second number in one lookup
            // table's relation condition further down, which is how each description table is
            // matched to its code.
            WizardLockedColumn c6 = new WizardLockedColumn(15, "TerritoryCode", false, true, true);
            t0.AddLockedColumn(c6);

            WizardLockedColumn c15 = new WizardLockedColumn(23, "CustomerPriceGroup", false, true, true);
            t0.AddLockedColumn(c15);

            WizardLockedColumn c16 = new WizardLockedColumn(34, "CustomerDiscGroup", false, true, true);
            t0.AddLockedColumn(c16);

            WizardLockedColumn c17 = new WizardLockedColumn(21, "CustomerPostingGroupCodeDesc", false, true, true);
            t0.AddLockedColumn(c17);

            WizardLockedColumn c18 = new WizardLockedColumn(88, "GenBusPostingGroup", false, true, true);
            t0.AddLockedColumn(c18);

            WizardLockedColumn c20 = new WizardLockedColumn(7, "City", false, true, true);
            t0.AddLockedColumn(c20);

            WizardLockedColumn c21 = new WizardLockedColumn(29, "SalespersonCode", false, true, true);
            t0.AddLockedColumn(c21);

            WizardLockedColumn c22 = new WizardLockedColumn(5700, "ResponsibilityCenter", false, true, true);
            t0.AddLockedColumn(c22);

            WizardLockedColumn c23 = new WizardLockedColumn(27, "PaymentTermsCode", false, true, true);
            t0.AddLockedColumn(c23);

            // Each lookup table follows one shape: a single description column plus a LeftOuter
            // relation to table 18. With a left outer join, a customer whose code has no match
            // keeps its row, and the description comes through as NULL for the fallback
            // expressions to handle.
            WizardLockedStageTable t1 = new WizardLockedStageTable(9);
            WizardLockedColumn c93 = new WizardLockedColumn(2, "CountryDesc", false, false, false);
            // The same two-step fallback as the code: a missing [Country].Name falls to
            // m.CountryName, then to 'N/A'.
            c93.SetCustomDwhViewExpression("COALESCE(NULLIF([Country].Name, ''), NULLIF(m.CountryName, ''), 'N/A')");
            t1.AddLockedColumn(c93);

            WizardLockedRelation c94 = new WizardLockedRelation(18, JoinType.LeftOuter);
            // The 35 is the field number given to CountryCode on t0; the other relations use 15,
            // 23, 34, 88, 29, 5700 and 27 in the same place.
            c94.AddLockedRelatedFieldCondition(1, 35);
            t1.AddLockedTableRelation(c94);

            WizardLockedStageTable t6 = new WizardLockedStageTable(286);
            WizardLockedColumn c56 = new WizardLockedColumn(2, "TerritoryDesc", false, true, true);
            t6.AddLockedColumn(c56);

            WizardLockedRelation c57 = new WizardLockedRelation(18, JoinType.LeftOuter);
            c57.AddLockedRelatedFieldCondition(1, 15);
            t6.AddLockedTableRelation(c57);

            WizardLockedStageTable t15 = new WizardLockedStageTable(6);
            // This description column uses field 10, while the other lookup tables use 2 or 5.
            WizardLockedColumn c92 = new WizardLockedColumn(10, "CustomerPriceGroupDesc", false, true, true);
            t15.AddLockedColumn(c92);

            WizardLockedRelation c151 = new WizardLockedRelation(18, JoinType.LeftOuter);
            c151.AddLockedRelatedFieldCondition(1, 23);
            t15.AddLockedTableRelation(c151);

            WizardLockedStageTable t16 = new WizardLockedStageTable(340);
            WizardLockedColumn c158 = new WizardLockedColumn(2, "CustomerDiscGroupDesc", false, true, true);
            t16.AddLockedColumn(c158);

            WizardLockedRelation c159 = new WizardLockedRelation(18, JoinType.LeftOuter);
            c159.AddLockedRelatedFieldCondition(1, 34);
            t16.AddLockedTableRelation(c159);

            WizardLockedStageTable t17 = new WizardLockedStageTable(250);
            WizardLockedColumn c165 = new WizardLockedColumn(2, "GenBusPostingGroupDesc", false, true, true);
            t17.AddLockedColumn(c165);

            WizardLockedRelation c166 = new WizardLockedRelation(18, JoinType.LeftOuter);
            c166.AddLockedRelatedFieldCondition(1, 88);
            t17.AddLockedTableRelation(c166);


            WizardLockedStageTable t19 = new WizardLockedStageTable(13);
            WizardLockedColumn c180 = new WizardLockedColumn(2, "SalespersonDesc", false, false, false);
            t19.AddLockedColumn(c180);

            WizardLockedRelation c181 = new WizardLockedRelation(18, JoinType.LeftOuter);
            c181.AddLockedRelatedFieldCondition(1, 29);
            t19.AddLockedTableRelation(c181);

            WizardLockedStageTable t21 = new WizardLockedStageTable(5714);

            WizardLockedColumn c191 = new WizardLockedColumn(2, "ResponsibilityCenterDesc", false, true, true);
            t21.AddLockedColumn(c191);

            WizardLockedRelation c192 = new WizardLockedRelation(18, JoinType.LeftOuter);
            c192.AddLockedRelatedFieldCondition(1, 5700);
            t21.AddLockedTableRelation(c192);

            WizardLockedStageTable t22 = new WizardLockedStageTable(3);

            // Column c202 carries the payment terms description from this table.
            WizardLockedColumn c202 = new WizardLockedColumn(5, "PaymentTerms", false, false, false);
            t22.AddLockedColumn(c202);

            WizardLockedRelation c203 = new WizardLockedRelation(18, JoinType.LeftOuter);
            c203.AddLockedRelatedFieldCondition(1, 27);
            t22.AddLockedTableRelation(c203);

            // The result is filled in this order: attributes first, then hierarchies, then tables
            // and the index.
            WizardLockedDimFromTable result = new WizardLockedDimFromTable();

            // UseOnAnalysis is set only on the stage columns passed straight into attributes (c0,
            // c1, c17, c20). The computed attribute columns are built separately below.
            c0.UseOnAnalysis = true;
            WizardLockedDimensionAttribute attNo = new WizardLockedDimensionAttribute("No", c0);
            result.AddLockedAnalyticalAttribute(attNo);

            c1.UseOnAnalysis = true;
            // The display name "Customer Name" differs from the attribute "Customer" defined
            // further down, which is the one every hierarchy uses as its last level.
            WizardLockedDimensionAttribute attName = new WizardLockedDimensionAttribute("Customer Name", c1);
            result.AddLockedAnalyticalAttribute(attName);

            // Computed column built from a name, a SQL type, an expression and a flag. Example:
            // CountryCode 'ES' with no [Country] row and m.CountryName 'Spain' gives 'ES - Spain';
            // if m.CountryName is '', then ' - ' equals the NULLIF target, so the suffix becomes
            // '' and the value is 'ES'.
            WizardLockedColumn attCountry = new WizardLockedColumn(
                "CountryCodeDesc",
                "nvarchar(255)",
                "COALESCE(NULLIF([Customer].CountryCode, ''), NULLIF(m.CountryCode, ''), 'N/A') + COALESCE(NULLIF(' - ' + [Country].Name, ''), NULLIF(' - ' + m.CountryName, ' - '), '')",
                false
            );
            WizardLockedDimensionAttribute attCountryDim = new WizardLockedDimensionAttribute("Country", attCountry);
            result.AddLockedAnalyticalAttribute(attCountryDim);

            // The pattern shared by the remaining computed columns: code 'T1' with name 'North'
            // gives 'T1 - North', code '' with a NULL name gives 'N/A', and a code with an empty
            // name gives just the code.
            WizardLockedColumn attTerritory = new WizardLockedColumn(
                "TerritoryCodeDesc",
                "nvarchar(255)",
                "ISNULL(NULLIF([Customer].TerritoryCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([Territory].Name, ''), '')",
                false
            );
            WizardLockedDimensionAttribute attTerritoryDim = new WizardLockedDimensionAttribute("Territory", attTerritory);
            result.AddLockedAnalyticalAttribute(attTerritoryDim);

            WizardLockedColumn attPriceGroup = new WizardLockedColumn(
                "CustomerPriceGroupCodeDesc",
                "nvarchar(255)",
                "ISNULL(NULLIF([Customer].CustomerPriceGroup, ''), 'N/A') + ISNULL(' - ' + NULLIF([CustomerPriceGroup].Description, ''), '')",
                false
            );
            WizardLockedDimensionAttribute attPriceGroupDim = new WizardLockedDimensionAttribute("Price Group", attPriceGroup);
            result.AddLockedAnalyticalAttribute(attPriceGroupDim);

            WizardLockedColumn attDiscGroup = new WizardLockedColumn(
                "CustomerDiscGroupCodeDesc",
                "nvarchar(255)",
                "ISNULL(NULLIF([Customer].CustomerDiscGroup, ''), 'N/A') + ISNULL(' - ' + NULLIF([CustomerDiscountGroup].Description, ''), '')",
                false
            );
            WizardLockedDimensionAttribute attDiscGroupDim = new WizardLockedDimensionAttribute("Disc Group", attDiscGroup);
            result.AddLockedAnalyticalAttribute(attDiscGroupDim);

            // Posting Group reuses stage column c17 as stored, with no joined description and no
            // 'N/A' fallback.
            c17.UseOnAnalysis = true;
            WizardLockedDimensionAttribute attPostingGroup = new WizardLockedDimensionAttribute("Posting Group", c17);
            result.AddLockedAnalyticalAttribute(attPostingGroup);

            WizardLockedColumn attGenBusPostingGroup = new WizardLockedColumn(
                "GenBusPostingGroupCodeDesc",
                "nvarchar(255)",
                "ISNULL(NULLIF([Customer].GenBusPostingGroup, ''), 'N/A') + ISNULL(' - ' + NULLIF([GenBusinessPostingGroup].Description, ''), '')",
                false
            );
            WizardLockedDimensionAttribute attGenBusPostingGroupDim = new WizardLockedDimensionAttribute("Gen Bus Posting Group", attGenBusPostingGroup);
            result.AddLockedAnalyticalAttribute(attGenBusPostingGroupDim);

            WizardLockedColumn attCustomer = new WizardLockedColumn(
                "NoNameDesc",
                "nvarchar(255)",
                "[Customer].[No] + ISNULL(' - ' + NULLIF([Customer].Name, ''), '')",
                false
            );
            WizardLockedDimensionAttribute attCustomerDim = new WizardLockedDimensionAttribute("Customer", attCustomer);
            result.AddLockedAnalyticalAttribute(attCustomerDim);

            c20.UseOnAnalysis = true;
            WizardLockedDimensionAttribute attCity = new WizardLockedDimensionAttribute("City", c20);
            result.AddLockedAnalyticalAttribute(attCity);

            WizardLockedColumn attSalesperson = new WizardLockedColumn(
                "SalespersonCodeDesc",
                "nvarchar(255)",
                "ISNULL(NULLIF([Customer].SalespersonCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([SalespersonPurchaser].Name, ''), '')",
                false
            );
            WizardLockedDimensionAttribute attSalespersonDim = new WizardLockedDimensionAttribute("Salesperson", attSalesperson);
            result.AddLockedAnalyticalAttribute(attSalespersonDim);

            WizardLockedColumn attResponsibilityCenter = new WizardLockedColumn(
                "ResponsibilityCenterCodeDesc",
                "nvarchar(255)",
                "ISNULL(NULLIF([Customer].ResponsibilityCenter, ''), 'N/A') + ISNULL(' - ' + NULLIF([ResponsibilityCenter].Name, ''), '')",
                false
            );
            WizardLockedDimensionAttribute attResponsibilityCenterDim = new WizardLockedDimensionAttribute("Responsibility Center", attResponsibilityCenter);
            result.AddLockedAnalyticalAttribute(attResponsibilityCenterDim);

            WizardLockedColumn attPaymentTerms = new WizardLockedColumn(
                "PaymentTermsCodeDesc",
                "nvarchar(255)",
                "ISNULL(NULLIF([Customer].PaymentTermsCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([PaymentTerms].Description, ''), '')",
                false
            );
            WizardLockedDimensionAttribute attPaymentTermsDim = new WizardLockedDimensionAttribute("Payment Terms", attPaymentTerms);
            result.AddLockedAnalyticalAttribute(attPaymentTermsDim);


            // Levels are added from top to bottom, and each level string is spelled exactly like
            // an attribute name added above. "Customer" here is the NoNameDesc attribute, not
            // "Customer Name".
            WizardLockedDimensionHierarchy hierarchyByPostingGroup = new WizardLockedDimensionHierarchy("Hierarchy Customer By Posting Group");
            hierarchyByPostingGroup.AddLockedLevel("Posting Group");
            hierarchyByPostingGroup.AddLockedLevel("Customer");
            result.AddLockedAnalyticalHierarchy(hierarchyByPostingGroup);

            // The only hierarchy with more than two levels: Country, then Territory, then City,
            // then Customer.
            WizardLockedDimensionHierarchy hierarchyByCountryTerritoryCity = new WizardLockedDimensionHierarchy("Hierarchy Customer By Country Territory City");
            hierarchyByCountryTerritoryCity.AddLockedLevel("Country");
            hierarchyByCountryTerritoryCity.AddLockedLevel("Territory");
            hierarchyByCountryTerritoryCity.AddLockedLevel("City");
            hierarchyByCountryTerritoryCity.AddLockedLevel("Customer");
            result.AddLockedAnalyticalHierarchy(hierarchyByCountryTerritoryCity);

            WizardLockedDimensionHierarchy hierarchyByGenBusPostingGroup = new WizardLockedDimensionHierarchy("Hierarchy Customer By Gen Bus Posting Group");
            hierarchyByGenBusPostingGroup.AddLockedLevel("Gen Bus Posting Group");
            hierarchyByGenBusPostingGroup.AddLockedLevel("Customer");
            result.AddLockedAnalyticalHierarchy(hierarchyByGenBusPostingGroup);

            WizardLockedDimensionHierarchy hierarchyByGenDiscGroup = new WizardLockedDimensionHierarchy("Hierarchy Customer By Discount Group");
            hierarchyByGenDiscGroup.AddLockedLevel("Disc Group");
            hierarchyByGenDiscGroup.AddLockedLevel("Customer");
            result.AddLockedAnalyticalHierarchy(hierarchyByGenDiscGroup);

            WizardLockedDimensionHierarchy hierarchyByPriceGroup = new WizardLockedDimensionHierarchy("Hierarchy Customer By Price Group");
            hierarchyByPriceGroup.AddLockedLevel("Price Group");
            hierarchyByPriceGroup.AddLockedLevel("Customer");
            result.AddLockedAnalyticalHierarchy(hierarchyByPriceGroup);

            WizardLockedDimensionHierarchy hierarchyByPaymentTerms = new WizardLockedDimensionHierarchy("Hierarchy Customer By Payment Terms");
            hierarchyByPaymentTerms.AddLockedLevel("Payment Terms");
            hierarchyByPaymentTerms.AddLockedLevel("Customer");
            result.AddLockedAnalyticalHierarchy(hierarchyByPaymentTerms);

            WizardLockedDimensionHierarchy hierarchyByResposabilityCenter = new WizardLockedDimensionHierarchy("Hierarchy Customer By Responsibility Center");
            hierarchyByResposabilityCenter.AddLockedLevel("Responsibility Center");
            hierarchyByResposabilityCenter.AddLockedLevel("Customer");
            result.AddLockedAnalyticalHierarchy(hierarchyByResposabilityCenter);

            WizardLockedDimensionHierarchy hierarchyBySalesperson = new WizardLockedDimensionHierarchy("Hierarchy Customer By Salesperson");
            hierarchyBySalesperson.AddLockedLevel("Salesperson");
            hierarchyBySalesperson.AddLockedLevel("Customer");
            result.AddLockedAnalyticalHierarchy(hierarchyBySalesperson);

            // t0 is added first, followed by the lookup tables whose relations all point at table
            // 18.
            result.AddLockedTable(t0);
            result.AddLockedTable(t1);
            result.AddLockedTable(t6);
            result.AddLockedTable(t15);
            result.AddLockedTable(t16);
            result.AddLockedTable(t17);
            result.AddLockedTable(t19);
            result.AddLockedTable(t21);
            result.AddLockedTable(t22);

            // c0 ("No", field 1) is the locked column registered as the index.
            result.AddLockedIndex(c0);

            return result;
        }

    }
}
