/*
 * Defines the Customer dimension module that is exported through MEF, with fixed file names, fixed
 * names and a color kept per instance. It builds its locked wizard definition on request, in
 * SetWizardLocked60Propertis. That method first creates the staged tables: table 77 with its
 * columns, then lookup tables that each carry one relation back to table 77, or, for table 2954,
 * to table 2952. Next it wraps staged columns or SQL expression columns in analytical attributes
 * and builds hierarchies that refer to those attributes by string name. Last, it registers every
 * table and then the key column as an index. The same column objects are passed to tables,
 * attributes and the index, and nothing is cached between calls.
 */
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Media;
using RenveRex.Utility.Collections;


namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// Exported through MEF and registered as a multi-instance dimension module, so more than one
    /// Customer dimension can be configured.
    /// </summary>
    [ModuleUsage(ModuleName = "DimCustomer", ModuleID = "67", InstanceType = InstanceType.Multi, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCustomer : DimensionModule
    {
        /// <summary>
        /// Each instance keeps its own color, starting as dark blue. ModuleColor reads and writes
        /// only this field. Because the field is not static, a color set on one Customer dimension
        /// instance leaves any other instance unchanged.
        /// </summary>
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// The constructor sets the deployment, process and analysis file names, and the module
        /// namespace, that the base DimensionModule works with. TranslationOptionsFile is set to an
        /// empty value.
        /// </summary>
        public DimCustomer()
        {
            base.DeploymentFile = "DeploymentFlow.xml";
            base.ProcessFile = "ProcessFlow.xml";
            // The namespace value ends in a dot, as the namespaces of the other modules in this
            // document do. Keep the dot when editing it.
            base.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Customer.";
            // Unlike DimCompany, this constructor assigns no TabularAnalysisFile, so that property
            // keeps whatever the base constructor leaves in it.
            base.AnalysisFile = "Customer.xml";
            base.TranslationOptionsFile = "";
        }


        public override string Description
        {
            // Returns an empty string rather than null. Unlike the production cube's Description,
            // it does no resource lookup.
            get { return "" ; }
        }

        public override string Name
        {
            // This "Customer", the one in AnalyticalObjectId and the leaf attribute name used by
            // the hierarchies are separate literals. Changing one leaves the others as they are.
            get { return "Customer"; }
        }

        /// <summary>
        /// Always false, never null. The method is protected, so only code in the class hierarchy
        /// can call it, while the production cube's version is public and returns null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// A plain pass-through to the color field, with no checks, so any Color value is stored
        /// exactly as given and returned by the next read.
        /// </summary>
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

        public override string AnalyticalObjectId
        {
            // Returns a fixed id that does not depend on any configuration, so every instance
            // reports the same value.
            get { return "Customer"; }
        }

        /// <summary>
        /// Builds the full locked definition: the staged source tables and their joins, the
        /// analytical attributes, the hierarchies and the index. Each call returns a new object, so
        /// callers never share state through it.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLocked60Propertis()
        {
            #region Locked tables and columns
            #region CUSTTABLE
            // Table 77 is the root of the definition. Every relation built below names 77 as the
            // table it joins to, except the DIRPARTYTABLE relation, which names 2952. Unlike the
            // lookup tables further down, this table is never marked unlocked, and it is the first
            // table added to the dimension at the end.
            WizardLockedStageTable tblPaymTerm = new WizardLockedStageTable(77);
            // The key column of table 77. It is the only column created with the flags true,
            // false, false and the only one left locked. It backs the CustomerNo attribute and is
            // also the single index added at the end of the method.
            WizardLockedColumn colAccountNum = new WizardLockedColumn(1, "No", true, false, false);
            // colAccountNum is the same object that later backs the CustomerNo attribute and is
            // passed to AddLockedIndex. Changing its constructor flags therefore changes all three
            // uses at once.
            tblPaymTerm.AddLockedColumn(colAccountNum);
            // From here on, every descriptive column of table 77 is unlocked. Most are also
            // deselected on analysis, so they are staged but not shown until a user picks them.
            WizardLockedColumn colCustGroup = new WizardLockedColumn(7, "CustomerGroup", false, true, true);
            // Every descriptive column in this method gets its flags set before AddLockedColumn is
            // called. The order of the SetUnlocked and DeselectOnAnalysis calls varies from column
            // to column.
            colCustGroup.DeselectOnAnalysis();
            colCustGroup.SetUnlocked();
            // Field 7 is also the table 77 side of the CUSTGROUP join. The staged group code and
            // the looked-up group description therefore depend on the same field id.
            tblPaymTerm.AddLockedColumn(colCustGroup);
            // Field 22 is matched by two separate joins to table 312: PRICEDISCGROUP with fixed
            // value 0 and PRICEDISCGROUP1 with fixed value 1. This one column is therefore the key
            // for both the price group and the discount group lookups.
            WizardLockedColumn colPriceGroup = new WizardLockedColumn(22, "CustomerPriceGroup", false, true, true);
            colPriceGroup.SetUnlocked();
            colPriceGroup.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colPriceGroup);
            // Field 44 is matched by field 2 of table 36 in the COMMISSIONCUSTOMERGROUP region.
            // The CommissionGroup attribute combines both sides.
            WizardLockedColumn colCommissionGroup = new WizardLockedColumn(44, "CustomerCommissionGroup", false, true, true);
            colCommissionGroup.DeselectOnAnalysis();
            colCommissionGroup.SetUnlocked();
            tblPaymTerm.AddLockedColumn(colCommissionGroup);
            // Field 96 is matched by field 1 of table 6064 in the INVENTSITE region. The resulting
            // Site attribute is the top level of Hierarchy 19.
            WizardLockedColumn colInventSite = new WizardLockedColumn(96, "CustomerSite", false, true, true);
            colInventSite.DeselectOnAnalysis();
            colInventSite.SetUnlocked();
            tblPaymTerm.AddLockedColumn(colInventSite);
            // Field 65 is matched by field 1 of table 928 in the LINEOFBUSINESS region, which
            // feeds the Business attribute and Hierarchy 4.
            WizardLockedColumn colLineOfBusiness = new WizardLockedColumn(65, "CustomerBusiness", false, true, true);
            colLineOfBusiness.SetUnlocked();
            colLineOfBusiness.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colLineOfBusiness);
            // Field 110 appears in two joins: the segment join and the first field pair of the
            // subsegment join. Renumbering it means changing both relations.
            WizardLockedColumn colCYSSMBUSREL = new WizardLockedColumn(110, "CustomerSegment", false, true, true);
            colCYSSMBUSREL.SetUnlocked();
            colCYSSMBUSREL.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colCYSSMBUSREL);
            // Field 111 is the second field pair of the subsegment join, where it is matched by
            // field 8002 of table 8151.
            WizardLockedColumn colCYSSMBUSRELSUB = new WizardLockedColumn(111, "CustomerSubSegment", false, true, true);
            colCYSSMBUSRELSUB.SetUnlocked();
            colCYSSMBUSRELSUB.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colCYSSMBUSRELSUB);
            // Field 115 is matched by field 8001 of table 8146. The segment and sales district
            // joins also use field id 8001 on their lookup side.
            WizardLockedColumn colCYSSMBUSRELChain = new WizardLockedColumn(115, "CustomerChain", false, true, true);
            colCYSSMBUSRELChain.SetUnlocked();
            colCYSSMBUSRELChain.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colCYSSMBUSRELChain);
            // Field 66 is matched by field 1 of table 929 in the DESTINATIONCODE region, which
            // feeds the DestinationCode attribute and Hierarchy 5.
            WizardLockedColumn colDestinationCode = new WizardLockedColumn(66, "CustomerDestination", false, true, true);
            colDestinationCode.SetUnlocked();
            colDestinationCode.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colDestinationCode);
            // Currency is unlocked but not deselected, because it is exposed directly as the
            // Currency attribute further down.
            WizardLockedColumn colCurrency = new WizardLockedColumn(11, "CustomerCurrency", false, true, true);
            // No relation in this method uses field 11 of table 77, so the currency has no
            // looked-up description.
            colCurrency.SetUnlocked();
            tblPaymTerm.AddLockedColumn(colCurrency);
            // Field 43 is matched by field 2 of table 70, not field 1. In that lookup table, field
            // 1 is the staged description.
            WizardLockedColumn colPaymMode = new WizardLockedColumn(43, "CustomerPaymMode", false, true, true);
            colPaymMode.SetUnlocked();
            colPaymMode.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colPaymMode);
            // Left selected on analysis because it is used directly as the IDNumber attribute.
            WizardLockedColumn colIDNumber = new WizardLockedColumn(122, "CustomerIDNumber", false, true, true);
            // Like the currency, field 122 has no lookup join in this method.
            colIDNumber.SetUnlocked();
            tblPaymTerm.AddLockedColumn(colIDNumber);
            // Field 46 is matched by field 6 of table 277 in the PAYMSCHED region.
            WizardLockedColumn colPaymSched = new WizardLockedColumn(46, "CustomerPaymSched", false, true, true);
            colPaymSched.SetUnlocked();
            colPaymSched.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colPaymSched);
            // Left selected on analysis because it is used directly as the CreditRating attribute.
            WizardLockedColumn colCreditRating = new WizardLockedColumn(40, "CustomerCreditRating", false, true, true);
            // No relation uses field 40, so the credit rating has no looked-up description.
            colCreditRating.SetUnlocked();
            tblPaymTerm.AddLockedColumn(colCreditRating);
            // Field 42 is matched by field 1 of table 76 in the CUSTSTATISTICSGROUP region.
            WizardLockedColumn colStatGroup = new WizardLockedColumn(42, "CustomerStatGroup", false, true, true);
            colStatGroup.SetUnlocked();
            colStatGroup.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colStatGroup);
            // Field 109 is matched by field 8001 of table 8147 in the SMMBUSRELSALESDISTRICTGROUP
            // region, which feeds Hierarchy 14.
            WizardLockedColumn colSalesDistrict = new WizardLockedColumn(109, "SalesDistrict", false, true, true);
            colSalesDistrict.SetUnlocked();
            colSalesDistrict.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colSalesDistrict);
            // Field 30 is matched by field 2 of table 228. That join also fixes field 1 of table
            // 228 to 1.
            WizardLockedColumn colMarkupGroup = new WizardLockedColumn(30, "ChargesGroup", false, true, true);
            colMarkupGroup.SetUnlocked();
            colMarkupGroup.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colMarkupGroup);
            // Field 27 is matched by field 1 of table 158. Its description becomes the Warehouse
            // attribute, which sits under Site in Hierarchy 19.
            WizardLockedColumn colInventLocation = new WizardLockedColumn(27, "CustomerWarehouse", false, true, true);
            colInventLocation.SetUnlocked();
            colInventLocation.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colInventLocation);
            // Field 61 is matched by field 3 of table 769 in the INVENTITEMCUSTOMERGROUP region.
            WizardLockedColumn colCustItemGroup = new WizardLockedColumn(61, "ItemCustomerGroup", false, true, true);
            colCustItemGroup.SetUnlocked();
            colCustItemGroup.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colCustItemGroup);
            // Field 13 is matched by field 2 of table 38 in the COMMISSIONSALESGROUP region, which
            // feeds the SalesGroup attribute.
            WizardLockedColumn colSalesGroup = new WizardLockedColumn(13, "CustomerSalesGroup", false, true, true);
            colSalesGroup.SetUnlocked();
            colSalesGroup.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colSalesGroup);
            // Field 51 is matched by field 1 of table 732 in the SALESPOOL region.
            WizardLockedColumn colSalesPool = new WizardLockedColumn(51, "CustomerSalesPool", false, true, true);
            colSalesPool.SetUnlocked();
            colSalesPool.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colSalesPool);
            //OrderEntryDeadlineGroupId
            WizardLockedColumn colOrderEntryDeadlineGroupId = new WizardLockedColumn(97, "OrderEntryDeadline", false, true, true);
            // Field 97 is matched by field 1 of table 1571 in the INVENTORDERENTRYDEADLINEGROUP
            // region.
            colOrderEntryDeadlineGroupId.SetUnlocked();
            colOrderEntryDeadlineGroupId.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colOrderEntryDeadlineGroupId);
            //MultilineDisc
            WizardLockedColumn colMultilineDisc = new WizardLockedColumn(23, "MultilineDiscount", false, true, true);
            // Field 23 is matched by field 3 of the table 312 copy in PRICEDISCGROUP2, with fixed
            // value 2 on field 2.
            colMultilineDisc.SetUnlocked();
            colMultilineDisc.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colMultilineDisc);
            //EndDisc
            WizardLockedColumn colEndDisc = new WizardLockedColumn(24, "TotalDiscount", false, true, true);
            // Field 24 is matched in the same way by the copy in PRICEDISCGROUP3, also with fixed
            // value 2 on field 2.
            colEndDisc.SetUnlocked();
            colEndDisc.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colEndDisc);
            //Line
            WizardLockedColumn colLinedDisc = new WizardLockedColumn(8, "LineDiscount", false, true, true);
            // Field 8 is matched by the copy in PRICEDISCGROUP4, again with value 2. The three
            // table 312 joins that use value 2 are told apart only by the table 77 field they
            // match: 23, 24 or 8.
            colLinedDisc.SetUnlocked();
            colLinedDisc.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colLinedDisc);
            //PaymDayGroupId custpaymdayid
            WizardLockedColumn colPaymDayGroupId = new WizardLockedColumn(64, "CustomerPaymentDay", false, true, true);
            // Field 64 is matched by field 1 of table 875 in the CUSTPAYMDAY region.
            colPaymDayGroupId.SetUnlocked();
            colPaymDayGroupId.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colPaymDayGroupId);
            //NetDisc
            WizardLockedColumn colNetDisc = new WizardLockedColumn(10, "CashDiscount", false, true, true);
            // Field 10 is matched by field 1 of table 34 in the CASHDISC region.
            colNetDisc.SetUnlocked();
            colNetDisc.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colNetDisc);
            //BankCentralBankPurposeCode
            WizardLockedColumn colBankCentralBankPurposeCode = new WizardLockedColumn(74, "CentralBankPurposeCode", false, true, true);
            // Field 74 is matched by field 1 of table 1142 in the BANKCENTRALBANKPURPOSECODE
            // region.
            colBankCentralBankPurposeCode.SetUnlocked();
            colBankCentralBankPurposeCode.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colBankCentralBankPurposeCode);
            //DlvTerm
            WizardLockedColumn colDlvTerm = new WizardLockedColumn(28, "DeliveryTerms", false, true, true);
            // Field 28 is matched by field 1 of table 93 in the DLVTERM region, which feeds
            // Hierarchy 17.
            colDlvTerm.SetUnlocked();
            colDlvTerm.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colDlvTerm);
            //DlvMode
            WizardLockedColumn colDlvMode = new WizardLockedColumn(29, "DeliveryMode", false, true, true);
            // Field 29 is matched by field 1 of table 92 in the DLVMODE region, which feeds the
            // ModeofDelivery attribute and Hierarchy 18.
            colDlvMode.SetUnlocked();
            colDlvMode.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colDlvMode);
            //SalesCalendarId
            WizardLockedColumn colSalesCalendarId = new WizardLockedColumn(90, "ReceiptCalendar", false, true, true);
            // Field 90 is the table 77 side of the WORKCALENDARTABLE join.
            colSalesCalendarId.SetUnlocked();
            colSalesCalendarId.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colSalesCalendarId);
            //TaxGroup
            WizardLockedColumn colTaxGroup = new WizardLockedColumn(41, "SalesTaxGroup", false, true, true);
            // Field 41 is matched by field 1 of table 431 in the TAXGROUPHEADING region, which
            // feeds Hierarchy 12.
            colTaxGroup.SetUnlocked();
            colTaxGroup.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colTaxGroup);
            //VATNum
            WizardLockedColumn colVATNum = new WizardLockedColumn(25, "TaxExemptNumber", false, true, true);
            // Field 25 is matched by field 1 of table 791 in the TAXVATNUMTABLE region.
            colVATNum.SetUnlocked();
            colVATNum.DeselectOnAnalysis();
            tblPaymTerm.AddLockedColumn(colVATNum);
            // Created with the flags false, false, false and never deselected. It is exposed as
            // the InvoicingAndDeliveryOnHold attribute as is, with no description lookup.
            WizardLockedColumn colInvoicingDelivery = new WizardLockedColumn(14, "InvoicingDelivery", false, false, false);
            // No relation in this method matches field 14, so this column has no lookup table of
            // its own.
            colInvoicingDelivery.SetUnlocked();
            tblPaymTerm.AddLockedColumn(colInvoicingDelivery);
            #endregion

            #region CUSTPARAMETER
            // The region name CUSTPARAMETER is kept as it stands; the table id is 2952. It joins
            // table 77 through field 7 matched against field 121, filtered by two fixed
            // conditions.
            WizardLockedStageTable tblLogExch = new WizardLockedStageTable(2952);
            // The second argument of AddLockedRelatedFieldCondition is a field of table 77, the
            // table built in the CUSTTABLE region. The first argument is the matching field of the
            // table being joined. The lookups below follow the same order; for instance
            // relCustGroup pairs field 1 with field 7, which is colCustGroup.
            WizardLockedRelation relLogisticsElectronicAddress = new WizardLockedRelation(77, JoinType.Inner);
            relLogisticsElectronicAddress.AddLockedRelatedFieldCondition(7, 121);
            // Fixed field conditions compare a field of the joined table with a constant. They
            // narrow the join so that each customer row picks up at most the intended related
            // rows.
            relLogisticsElectronicAddress.AddLockedFixedFieldCondition(1139, 1);
            // Both fixed conditions apply together with the field pairing. Field 1139 and field 20
            // of table 2952 must each equal 1 for a row to take part.
            relLogisticsElectronicAddress.AddLockedFixedFieldCondition(20, 1);
            // The relation is attached to the table being joined, tblLogExch. Its constructor
            // argument, 77, names the table it joins to. Every join in this method follows that
            // pattern.
            tblLogExch.AddLockedTableRelation(relLogisticsElectronicAddress);
            #endregion

            #region DIRPARTYTABLE
            // Neither table 2952 nor table 2954 stages any column. They take part only as join
            // targets and stay locked, as table 77 does.
            WizardLockedStageTable tblDirParty = new WizardLockedStageTable(2954);
            // This table joins to the one from the CUSTPARAMETER region (2952), not to table 77
            // directly. tblLogExch must therefore stay in the dimension for this join to resolve.
            WizardLockedRelation relParty = new WizardLockedRelation(2952, JoinType.Inner);
            // The related field here is 65534, a value far outside the range of ordinary field ids
            // used in this method. The same id appears in the HCMWORKER join, so keep the two
            // consistent when changing either one.
            relParty.AddLockedRelatedFieldCondition(65534, 8);
            // Besides the field pairing, field 6 of table 2954 is fixed to 1.
            relParty.AddLockedFixedFieldCondition(6, 1);
            tblDirParty.AddLockedTableRelation(relParty);
            #endregion

            #region HCMWORKER
            // Table 5116 joins table 77 directly and stays locked, even though its only staged
            // column is unlocked and deselected.
            WizardLockedStageTable tblHCMWorker = new WizardLockedStageTable(5116);
            WizardLockedColumn colEmplResponsible = new WizardLockedColumn(11, "EmployeeResponsible", false, true, true);
            colEmplResponsible.SetUnlocked();
            colEmplResponsible.DeselectOnAnalysis();
            // The EmployeeResponsible attribute is built from a SQL expression on [HCMWORKER] and
            // alias vv, not from this staged column object.
            tblHCMWorker.AddLockedColumn(colEmplResponsible);
            WizardLockedRelation relHCMWorker = new WizardLockedRelation(77, JoinType.Inner);
            // As in the DIRPARTYTABLE join, field 65534 of this table is matched, here against
            // field 177 of table 77.
            relHCMWorker.AddLockedRelatedFieldCondition(65534, 177);
            // Attaching the relation here makes table 5116 a direct child of table 77, independent
            // of the 2952 and 2954 chain.
            tblHCMWorker.AddLockedTableRelation(relHCMWorker);
            #endregion

            #region CUSTGROUP
            // Each lookup table below follows the same shape. The table, its description column
            // and its join to table 77 are all unlocked, so a user can drop or change the lookup
            // without touching the customer key.
            WizardLockedStageTable tblCustGroup = new WizardLockedStageTable(57);
            tblCustGroup.SetUnlocked();
            WizardLockedColumn colName = new WizardLockedColumn(2, "CustomerGroupDesc", false, true, true);
            colName.SetUnlocked();
            colName.DeselectOnAnalysis();
            tblCustGroup.AddLockedColumn(colName);
            WizardLockedRelation relCustGroup = new WizardLockedRelation(77, JoinType.Inner);
            relCustGroup.AddLockedRelatedFieldCondition(1, 7);
            relCustGroup.SetUnlocked();
            // As in every lookup region, the relation is unlocked before it is attached to its
            // table.
            tblCustGroup.AddLockedTableRelation(relCustGroup);
            #endregion

            #region PRICEDISCGROUP
            // Table 312 is staged five times in this method. Each copy is its own
            // WizardLockedStageTable with its own column and relation. All five stage field 4,
            // under a different column name each time.
            WizardLockedStageTable tblPriceDiscGroup = new WizardLockedStageTable(312);
            tblPriceDiscGroup.SetUnlocked();
            WizardLockedColumn colPriceDiscGroup = new WizardLockedColumn(4, "CustomerPriceGroupDesc", false, true, true);
            colPriceDiscGroup.SetUnlocked();
            colPriceDiscGroup.DeselectOnAnalysis();
            tblPriceDiscGroup.AddLockedColumn(colPriceDiscGroup);
            WizardLockedRelation relPriceDiscGroup = new WizardLockedRelation(77, JoinType.Inner);
            relPriceDiscGroup.AddLockedRelatedFieldCondition(3, 22);
            // Table 312 is joined four more times below. Each join differs in the table 77 field
            // it matches (22, 23, 24, 8) and in the fixed value on field 2 (0 here, 1 for
            // PRICEDISCGROUP1, 2 for the others). That is the only thing that keeps the joins
            // apart. Changing one of these constants can make two attributes read the same group
            // rows.
            relPriceDiscGroup.AddLockedFixedFieldCondition(2, 0);
            // Every table 312 join also fixes field 1 to 1, so that condition does not tell the
            // five joins apart.
            relPriceDiscGroup.AddLockedFixedFieldCondition(1, 1);
            relPriceDiscGroup.SetUnlocked();
            tblPriceDiscGroup.AddLockedTableRelation(relPriceDiscGroup);
            #endregion

            #region COMMISSIONCUSTOMERGROUP
            // Here the description is field 1 and the join key is field 2, the reverse of lookup
            // tables such as 57 and 928.
            WizardLockedStageTable tblCommissionCustomerGroup = new WizardLockedStageTable(36);
            tblCommissionCustomerGroup.SetUnlocked();
            WizardLockedColumn colCommissionGroupName = new WizardLockedColumn(1, "CustomerCommissionGroupDesc", false, true, true);
            colCommissionGroupName.SetUnlocked();
            colCommissionGroupName.DeselectOnAnalysis();
            tblCommissionCustomerGroup.AddLockedColumn(colCommissionGroupName);
            WizardLockedRelation relCommissionCustomerGroup = new WizardLockedRelation(77, JoinType.Inner);
            relCommissionCustomerGroup.AddLockedRelatedFieldCondition(2, 44);
            relCommissionCustomerGroup.SetUnlocked();
            tblCommissionCustomerGroup.AddLockedTableRelation(relCommissionCustomerGroup);
            #endregion

            //PriceDiscGroup1 - discount group
            #region PRICEDISCGROUP1
            WizardLockedStageTable tblCustDiscGroup = new WizardLockedStageTable(312);
            // This is the second copy of table 312. Its column is named CustomerDiscGroupDesc
            // rather than CustomerPriceGroupDesc, though both copies stage field 4.
            tblCustDiscGroup.SetUnlocked();
            WizardLockedColumn colCustDiscGroup = new WizardLockedColumn(4, "CustomerDiscGroupDesc", false, true, true);
            colCustDiscGroup.SetUnlocked();
            colCustDiscGroup.DeselectOnAnalysis();
            tblCustDiscGroup.AddLockedColumn(colCustDiscGroup);
            WizardLockedRelation relCustDiscGroup = new WizardLockedRelation(77, JoinType.Inner);
            relCustDiscGroup.AddLockedRelatedFieldCondition(3, 22);
            relCustDiscGroup.AddLockedFixedFieldCondition(2, 1);
            relCustDiscGroup.AddLockedFixedFieldCondition(1, 1);
            relCustDiscGroup.SetUnlocked();
            tblCustDiscGroup.AddLockedTableRelation(relCustDiscGroup);
            #endregion

            #region INVENTSITE
            WizardLockedStageTable tblInventSite = new WizardLockedStageTable(6064);
            tblInventSite.SetUnlocked();
            WizardLockedColumn colInventSiteName = new WizardLockedColumn(2, "CustomerSiteDesc", false, true, true);
            colInventSiteName.SetUnlocked();
            colInventSiteName.DeselectOnAnalysis();
            tblInventSite.AddLockedColumn(colInventSiteName);
            WizardLockedRelation relInventSite = new WizardLockedRelation(77, JoinType.Inner);
            // Field 1 of table 6064 is paired with field 96 of table 77. The staged description is
            // field 2.
            relInventSite.AddLockedRelatedFieldCondition(1, 96);
            relInventSite.SetUnlocked();
            tblInventSite.AddLockedTableRelation(relInventSite);
            #endregion

            #region LINEOFBUSINESS
            WizardLockedStageTable tblLineOfBusiness = new WizardLockedStageTable(928);
            tblLineOfBusiness.SetUnlocked();
            WizardLockedColumn colLineOfBusinessDesc = new WizardLockedColumn(2, "CustomerBusinessDesc", false, true, true);
            colLineOfBusinessDesc.SetUnlocked();
            colLineOfBusinessDesc.DeselectOnAnalysis();
            tblLineOfBusiness.AddLockedColumn(colLineOfBusinessDesc);
            WizardLockedRelation relLineOfBusiness = new WizardLockedRelation(77, JoinType.Inner);
            relLineOfBusiness.AddLockedRelatedFieldCondition(1, 65);
            relLineOfBusiness.SetUnlocked();
            tblLineOfBusiness.AddLockedTableRelation(relLineOfBusiness);
            #endregion

            #region SMMBUSRELSEGMENTGROUP
            // Table 8149 uses field ids in the 8000 range: 8002 is the description and 8001 the
            // join key. Tables 8146 and 8147 use the same two ids in the same roles.
            WizardLockedStageTable tblSegmentGroup = new WizardLockedStageTable(8149);
            tblSegmentGroup.SetUnlocked();
            WizardLockedColumn colSegmentGroup = new WizardLockedColumn(8002, "CustomerSegmentDesc", false, true, true);
            colSegmentGroup.SetUnlocked();
            colSegmentGroup.DeselectOnAnalysis();
            tblSegmentGroup.AddLockedColumn(colSegmentGroup);
            WizardLockedRelation relSegmentGroup = new WizardLockedRelation(77, JoinType.Inner);
            relSegmentGroup.AddLockedRelatedFieldCondition(8001, 110);
            relSegmentGroup.SetUnlocked();
            tblSegmentGroup.AddLockedTableRelation(relSegmentGroup);
            #endregion

            #region SMMBUSRELSUBSEGMENTGROUP
            // Table 8151 stages field 8003, while its field 8002 serves as the second join key.
            WizardLockedStageTable tblSubSegmentGroup = new WizardLockedStageTable(8151);
            tblSubSegmentGroup.SetUnlocked();
            WizardLockedColumn colSubSegmentGroup = new WizardLockedColumn(8003, "CustomerSubSegmentDesc", false, true, true);
            colSubSegmentGroup.SetUnlocked();
            colSubSegmentGroup.DeselectOnAnalysis();
            tblSubSegmentGroup.AddLockedColumn(colSubSegmentGroup);
            WizardLockedRelation relSubSegmentGroup = new WizardLockedRelation(77, JoinType.Inner);
            // This join uses two field pairs, so a subsegment matches only within its own segment
            // (field 110) as well as its own id (field 111).
            relSubSegmentGroup.AddLockedRelatedFieldCondition(8001, 110);
            relSubSegmentGroup.AddLockedRelatedFieldCondition(8002, 111);
            relSubSegmentGroup.SetUnlocked();
            tblSubSegmentGroup.AddLockedTableRelation(relSubSegmentGroup);
            #endregion

            #region SMMBUSRELCHAINGROUP
            // The chain lookup has the same shape as the segment lookup: description 8002 and key
            // 8001. Only the table id and the table 77 field, 115, differ.
            WizardLockedStageTable tblChainGroup = new WizardLockedStageTable(8146);
            tblChainGroup.SetUnlocked();
            WizardLockedColumn colChainGroup = new WizardLockedColumn(8002, "CustomerChainDesc", false, true, true);
            colChainGroup.SetUnlocked();
            colChainGroup.DeselectOnAnalysis();
            tblChainGroup.AddLockedColumn(colChainGroup);
            WizardLockedRelation relChainGroup = new WizardLockedRelation(77, JoinType.Inner);
            relChainGroup.AddLockedRelatedFieldCondition(8001, 115);
            relChainGroup.SetUnlocked();
            tblChainGroup.AddLockedTableRelation(relChainGroup);
            #endregion

            #region DESTINATIONCODE
            WizardLockedStageTable tblDestinationCode = new WizardLockedStageTable(929);
            tblDestinationCode.SetUnlocked();
            WizardLockedColumn colDestinationCodeDesc = new WizardLockedColumn(2, "CustomerDestinationDesc", false, true, true);
            colDestinationCodeDesc.SetUnlocked();
            colDestinationCodeDesc.DeselectOnAnalysis();
            tblDestinationCode.AddLockedColumn(colDestinationCodeDesc);
            WizardLockedRelation relDestinationCode = new WizardLockedRelation(77, JoinType.Inner);
            relDestinationCode.AddLockedRelatedFieldCondition(1, 66);
            relDestinationCode.SetUnlocked();
            tblDestinationCode.AddLockedTableRelation(relDestinationCode);
            #endregion

            #region CUSTSTATISTICSGROUP
            WizardLockedStageTable tblCustStatisticsGroup = new WizardLockedStageTable(76);
            tblCustStatisticsGroup.SetUnlocked();
            WizardLockedColumn colCustStatisticsGroup = new WizardLockedColumn(2, "CustomerStatGroupDesc", false, true, true);
            colCustStatisticsGroup.SetUnlocked();
            colCustStatisticsGroup.DeselectOnAnalysis();
            tblCustStatisticsGroup.AddLockedColumn(colCustStatisticsGroup);
            WizardLockedRelation relCustStatisticsGroup = new WizardLockedRelation(77, JoinType.Inner);
            relCustStatisticsGroup.AddLockedRelatedFieldCondition(1, 42);
            relCustStatisticsGroup.SetUnlocked();
            tblCustStatisticsGroup.AddLockedTableRelation(relCustStatisticsGroup);
            #endregion

            #region SMMBUSRELSALESDISTRICTGROUP
            WizardLockedStageTable tblSalesDistrictGroup = new WizardLockedStageTable(8147);
            tblSalesDistrictGroup.SetUnlocked();
            WizardLockedColumn colSalesDistrictGroup = new WizardLockedColumn(8002, "SalesDistrictDesc", false, true, true);
            colSalesDistrictGroup.SetUnlocked();
            colSalesDistrictGroup.DeselectOnAnalysis();
            tblSalesDistrictGroup.AddLockedColumn(colSalesDistrictGroup);
            WizardLockedRelation relSalesDistrictGroup = new WizardLockedRelation(77, JoinType.Inner);
            relSalesDistrictGroup.AddLockedRelatedFieldCondition(8001, 109);
            relSalesDistrictGroup.SetUnlocked();
            tblSalesDistrictGroup.AddLockedTableRelation(relSalesDistrictGroup);
            #endregion

            #region MARKUPGROUP
            // Table 228 stages field 3 and joins on field 2. Its field 1 is fixed to 1, the same
            // fixed condition the table 312 joins use.
            WizardLockedStageTable tblMarkupGroup = new WizardLockedStageTable(228);
            tblMarkupGroup.SetUnlocked();
            WizardLockedColumn colMarkupGroupTxt = new WizardLockedColumn(3, "ChargesGroupDesc", false, true, true);
            colMarkupGroupTxt.SetUnlocked();
            colMarkupGroupTxt.DeselectOnAnalysis();
            tblMarkupGroup.AddLockedColumn(colMarkupGroupTxt);
            WizardLockedRelation relMarkupGroup = new WizardLockedRelation(77, JoinType.Inner);
            relMarkupGroup.AddLockedRelatedFieldCondition(2, 30);
            relMarkupGroup.AddLockedFixedFieldCondition(1, 1);
            relMarkupGroup.SetUnlocked();
            tblMarkupGroup.AddLockedTableRelation(relMarkupGroup);
            #endregion

            #region INVENTLOCATION
            WizardLockedStageTable tblInventLocation = new WizardLockedStageTable(158);
            tblInventLocation.SetUnlocked();
            WizardLockedColumn colInventLocationName = new WizardLockedColumn(2, "CustomerWarehouseDesc", false, true, true);
            colInventLocationName.SetUnlocked();
            colInventLocationName.DeselectOnAnalysis();
            tblInventLocation.AddLockedColumn(colInventLocationName);
            WizardLockedRelation relInventLocation = new WizardLockedRelation(77, JoinType.Inner);
            relInventLocation.AddLockedRelatedFieldCondition(1, 27);
            relInventLocation.SetUnlocked();
            tblInventLocation.AddLockedTableRelation(relInventLocation);
            #endregion

            #region PAYMTERM
            // Two columns are staged from this table: the id (field 1) and the description (field
            // 4). The PaymentTerms attribute is built from these two alone, not from a code column
            // on table 77.
            WizardLockedStageTable tblPaymTerm1 = new WizardLockedStageTable(276);
            tblPaymTerm1.SetUnlocked();
            WizardLockedColumn colName1 = new WizardLockedColumn(1, "CustomerPaymTerm", false, true, true);
            colName1.SetUnlocked();
            colName1.DeselectOnAnalysis();
            tblPaymTerm1.AddLockedColumn(colName1);
            WizardLockedColumn colName11 = new WizardLockedColumn(4, "CustomerPaymTermDesc", false, true, true);
            colName11.SetUnlocked();
            colName11.DeselectOnAnalysis();

            // Both columns of table 276 are added to the same table object before its relation.
            // Each is unlocked and deselected, so neither is shown until a user selects it.
            tblPaymTerm1.AddLockedColumn(colName11);
            WizardLockedRelation relPaymTerm = new WizardLockedRelation(77, JoinType.Inner);
            // Field 1 of the payment terms table matches field 9 of table 77. There is no staged
            // column on table 77 for field 9, so the join condition is the only link.
            relPaymTerm.AddLockedRelatedFieldCondition(1, 9);
            relPaymTerm.SetUnlocked();
            tblPaymTerm1.AddLockedTableRelation(relPaymTerm);
            #endregion

            #region CUSTPAYMMODETABLE
            WizardLockedStageTable tblCustPaymMode = new WizardLockedStageTable(70);
            tblCustPaymMode.SetUnlocked();
            WizardLockedColumn colCustPaymMode = new WizardLockedColumn(1, "CustomerPaymModeDesc", false, true, true);
            colCustPaymMode.SetUnlocked();
            colCustPaymMode.DeselectOnAnalysis();
            tblCustPaymMode.AddLockedColumn(colCustPaymMode);
            WizardLockedRelation relCustPaymMode = new WizardLockedRelation(77, JoinType.Inner);
            relCustPaymMode.AddLockedRelatedFieldCondition(2, 43);
            relCustPaymMode.SetUnlocked();
            tblCustPaymMode.AddLockedTableRelation(relCustPaymMode);
            #endregion

            #region PAYMSCHED
            // Table 277 stages field 9 and joins on field 6. Neither the description nor the key
            // is field 1 or 2 here.
            WizardLockedStageTable tblPaymSched = new WizardLockedStageTable(277);
            tblPaymSched.SetUnlocked();
            WizardLockedColumn colPaymSched1 = new WizardLockedColumn(9, "CustomerPaymSchedDesc", false, true, true);
            colPaymSched1.SetUnlocked();
            colPaymSched1.DeselectOnAnalysis();
            tblPaymSched.AddLockedColumn(colPaymSched1);
            WizardLockedRelation relPaymSched = new WizardLockedRelation(77, JoinType.Inner);
            relPaymSched.AddLockedRelatedFieldCondition(6, 46);
            relPaymSched.SetUnlocked();
            tblPaymSched.AddLockedTableRelation(relPaymSched);
            #endregion

            #region INVENTITEMCUSTOMERGROUP
            // Table 769 stages field 4 and joins on field 3, like the table 312 lookups but
            // without any fixed condition.
            WizardLockedStageTable tblInventItemCustomerGroup = new WizardLockedStageTable(769);
            tblInventItemCustomerGroup.SetUnlocked();
            WizardLockedColumn colInventItemCustomerGroup = new WizardLockedColumn(4, "ItemCustomerGroupDesc", false, true, true);
            colInventItemCustomerGroup.SetUnlocked();
            colInventItemCustomerGroup.DeselectOnAnalysis();
            tblInventItemCustomerGroup.AddLockedColumn(colInventItemCustomerGroup);
            WizardLockedRelation relInventItemCustomerGroup = new WizardLockedRelation(77, JoinType.Inner);
            relInventItemCustomerGroup.AddLockedRelatedFieldCondition(3, 61);
            relInventItemCustomerGroup.SetUnlocked();
            tblInventItemCustomerGroup.AddLockedTableRelation(relInventItemCustomerGroup);
            #endregion

            #region COMMISSIONSALESGROUP
            // Table 38 has the same shape as table 36: description in field 1, join key in field
            // 2.
            WizardLockedStageTable tblCommissionSalesGroup = new WizardLockedStageTable(38);
            tblCommissionSalesGroup.SetUnlocked();
            WizardLockedColumn colCommissionSalesGroup = new WizardLockedColumn(1, "CustomerSalesGroupDesc", false, true, true);
            colCommissionSalesGroup.SetUnlocked();
            colCommissionSalesGroup.DeselectOnAnalysis();
            tblCommissionSalesGroup.AddLockedColumn(colCommissionSalesGroup);
            WizardLockedRelation relCommissionSalesGroup = new WizardLockedRelation(77, JoinType.Inner);
            relCommissionSalesGroup.AddLockedRelatedFieldCondition(2, 13);
            relCommissionSalesGroup.SetUnlocked();
            tblCommissionSalesGroup.AddLockedTableRelation(relCommissionSalesGroup);
            #endregion

            #region SALESPOOL
            WizardLockedStageTable tblSalesPool = new WizardLockedStageTable(732);
            tblSalesPool.SetUnlocked();
            WizardLockedColumn colSalesPool1 = new WizardLockedColumn(2, "CustomerSalesPoolDesc", false, true, true);
            colSalesPool1.SetUnlocked();
            colSalesPool1.DeselectOnAnalysis();
            tblSalesPool.AddLockedColumn(colSalesPool1);
            WizardLockedRelation relSalesPool = new WizardLockedRelation(77, JoinType.Inner);
            relSalesPool.AddLockedRelatedFieldCondition(1, 51);
            relSalesPool.SetUnlocked();
            tblSalesPool.AddLockedTableRelation(relSalesPool);
            #endregion

            #region INVENTORDERENTRYDEADLINEGROUP
            WizardLockedStageTable tblInventorderEntryDeadlineGroup = new WizardLockedStageTable(1571);
            tblInventorderEntryDeadlineGroup.SetUnlocked();
            WizardLockedColumn colInventorderEntryDeadlineGroupName = new WizardLockedColumn(2, "OrderEntryDeadlineDesc", false, true, true);
            colInventorderEntryDeadlineGroupName.SetUnlocked();
            colInventorderEntryDeadlineGroupName.DeselectOnAnalysis();
            tblInventorderEntryDeadlineGroup.AddLockedColumn(colInventorderEntryDeadlineGroupName);
            WizardLockedRelation relInventorderEntryDeadlineGroup = new WizardLockedRelation(77, JoinType.Inner);
            relInventorderEntryDeadlineGroup.AddLockedRelatedFieldCondition(1, 97);
            relInventorderEntryDeadlineGroup.SetUnlocked();
            tblInventorderEntryDeadlineGroup.AddLockedTableRelation(relInventorderEntryDeadlineGroup);
            #endregion
            //PriceDiscGroup2 --MultilineDisc
            #region PRICEDISCGROUP2
            WizardLockedStageTable tblPriceDiscGroup1 = new WizardLockedStageTable(312);
            // This is the third copy of table 312, for the multiline discount. It stages field 4
            // under its own column name.
            tblPriceDiscGroup1.SetUnlocked();
            WizardLockedColumn colPriceDiscGroup1 = new WizardLockedColumn(4, "MultilineDiscountDesc", false, true, true);
            colPriceDiscGroup1.SetUnlocked();
            colPriceDiscGroup1.DeselectOnAnalysis();
            tblPriceDiscGroup1.AddLockedColumn(colPriceDiscGroup1);
            // The MultilineDiscount lookup. It matches field 23 (colMultilineDisc) with fixed
            // value 2 on field 2.
            WizardLockedRelation relPriceDiscGroup1 = new WizardLockedRelation(77, JoinType.Inner);
            relPriceDiscGroup1.AddLockedRelatedFieldCondition(3, 23);
            relPriceDiscGroup1.AddLockedFixedFieldCondition(2, 2);
            relPriceDiscGroup1.AddLockedFixedFieldCondition(1, 1);
            relPriceDiscGroup1.SetUnlocked();
            tblPriceDiscGroup1.AddLockedTableRelation(relPriceDiscGroup1);
            #endregion
            //PriceDiscGroup3 - ENDDISC
            #region PRICEDISCGROUP3
            WizardLockedStageTable tblPriceDiscGroup2 = new WizardLockedStageTable(312);
            tblPriceDiscGroup2.SetUnlocked();
            WizardLockedColumn colPriceDiscGroup2 = new WizardLockedColumn(4, "TotalDiscountDesc", false, true, true);
            colPriceDiscGroup2.SetUnlocked();
            colPriceDiscGroup2.DeselectOnAnalysis();
            tblPriceDiscGroup2.AddLockedColumn(colPriceDiscGroup2);
            // The TotalDiscount lookup. It matches field 24 (colEndDisc) with fixed value 2 on
            // field 2.
            WizardLockedRelation relPriceDiscGroup2 = new WizardLockedRelation(77, JoinType.Inner);
            relPriceDiscGroup2.AddLockedRelatedFieldCondition(3, 24);
            relPriceDiscGroup2.AddLockedFixedFieldCondition(2, 2);
            relPriceDiscGroup2.AddLockedFixedFieldCondition(1, 1);
            relPriceDiscGroup2.SetUnlocked();
            tblPriceDiscGroup2.AddLockedTableRelation(relPriceDiscGroup2);
            #endregion
            //PriceDiscGroup4 - LINEDISC
            #region PRICEDISCGROUP4
            WizardLockedStageTable Test39 = new WizardLockedStageTable(312);
            // Test39 is the fifth copy of table 312. It is built, unlocked and added exactly like
            // the other copies.
            Test39.SetUnlocked();
            WizardLockedColumn colPriceDiscGroup3 = new WizardLockedColumn(4, "LineDiscountDesc", false, true, true);
            colPriceDiscGroup3.SetUnlocked();
            colPriceDiscGroup3.DeselectOnAnalysis();
            Test39.AddLockedColumn(colPriceDiscGroup3);
            // The LineDiscount lookup. It matches field 8 (colLinedDisc) with fixed value 2 on
            // field 2.
            WizardLockedRelation relPriceDiscGroup3 = new WizardLockedRelation(77, JoinType.Inner);
            relPriceDiscGroup3.AddLockedRelatedFieldCondition(3, 8);
            relPriceDiscGroup3.AddLockedFixedFieldCondition(2, 2);
            relPriceDiscGroup3.AddLockedFixedFieldCondition(1, 1);
            relPriceDiscGroup3.SetUnlocked();
            Test39.AddLockedTableRelation(relPriceDiscGroup3);
            #endregion
            //CUSTPAYMDAY
            #region CUSTPAYMDAY
            WizardLockedStageTable Test40 = new WizardLockedStageTable(875);
            // Test40 through Test47 are ordinary lookup tables with the same shape as CUSTGROUP.
            // Only their ids, field numbers and column names differ.
            Test40.SetUnlocked();
            WizardLockedColumn colCustPaymDay = new WizardLockedColumn(2, "CustomerPaymentDayDesc", false, true, true);
            colCustPaymDay.SetUnlocked();
            colCustPaymDay.DeselectOnAnalysis();
            Test40.AddLockedColumn(colCustPaymDay);
            WizardLockedRelation relCustPaymDay = new WizardLockedRelation(77, JoinType.Inner);
            relCustPaymDay.AddLockedRelatedFieldCondition(1, 64);
            relCustPaymDay.SetUnlocked();
            Test40.AddLockedTableRelation(relCustPaymDay);
            #endregion
            //CASHDISC
            #region CASHDISC
            WizardLockedStageTable Test41 = new WizardLockedStageTable(34);
            // Table 34 stages field 7 as its description. No other lookup table in this method
            // stages field 7.
            Test41.SetUnlocked();
            WizardLockedColumn colCashDisc = new WizardLockedColumn(7, "CashDiscountDesc", false, true, true);
            colCashDisc.SetUnlocked();
            colCashDisc.DeselectOnAnalysis();
            Test41.AddLockedColumn(colCashDisc);
            WizardLockedRelation relCashDisc = new WizardLockedRelation(77, JoinType.Inner);
            relCashDisc.AddLockedRelatedFieldCondition(1, 10);
            relCashDisc.SetUnlocked();
            Test41.AddLockedTableRelation(relCashDisc);
            #endregion
            #region BANKCENTRALBANKPURPOSECODE
            WizardLockedStageTable Test42 = new WizardLockedStageTable(1142);
            Test42.SetUnlocked();
            WizardLockedColumn colbankcentralbankpurposecode = new WizardLockedColumn(2, "CentralBankPurposeCodeDesc", false, true, true);
            colbankcentralbankpurposecode.SetUnlocked();
            colbankcentralbankpurposecode.DeselectOnAnalysis();
            Test42.AddLockedColumn(colbankcentralbankpurposecode);
            WizardLockedRelation relBankcentralbankpurposecode = new WizardLockedRelation(77, JoinType.Inner);
            relBankcentralbankpurposecode.AddLockedRelatedFieldCondition(1, 74);
            relBankcentralbankpurposecode.SetUnlocked();
            Test42.AddLockedTableRelation(relBankcentralbankpurposecode);
            #endregion
            //DLVTERM
            #region DLVTERM
            WizardLockedStageTable Test43 = new WizardLockedStageTable(93);
            Test43.SetUnlocked();
            WizardLockedColumn colDlvTerm1 = new WizardLockedColumn(2, "DeliveryTermsDesc", false, true, true);
            colDlvTerm1.SetUnlocked();
            colDlvTerm1.DeselectOnAnalysis();
            Test43.AddLockedColumn(colDlvTerm1);
            WizardLockedRelation relDlvTerm = new WizardLockedRelation(77, JoinType.Inner);
            relDlvTerm.AddLockedRelatedFieldCondition(1, 28);
            relDlvTerm.SetUnlocked();
            Test43.AddLockedTableRelation(relDlvTerm);
            #endregion
            //DLVMODE
            #region DLVMODE
            WizardLockedStageTable Test44 = new WizardLockedStageTable(92);
            Test44.SetUnlocked();
            WizardLockedColumn colDlvMode3 = new WizardLockedColumn(2, "DeliveryModeDesc", false, true, true);
            colDlvMode3.SetUnlocked();
            colDlvMode3.DeselectOnAnalysis();
            Test44.AddLockedColumn(colDlvMode3);
            WizardLockedRelation relDlvMode = new WizardLockedRelation(77, JoinType.Inner);
            relDlvMode.AddLockedRelatedFieldCondition(1, 29);
            relDlvMode.SetUnlocked();
            Test44.AddLockedTableRelation(relDlvMode);
            #endregion
            //WORKCALENDARTABLE
            #region WORKCALENDARTABLE
            WizardLockedStageTable Test45 = new WizardLockedStageTable(509);
            // Table 509 stages field 1 as its description while joining on field 3, so its key and
            // its description are different fields.
            Test45.SetUnlocked();
            WizardLockedColumn colWorkCalendarTable = new WizardLockedColumn(1, "ReceiptCalendarDesc", false, true, true);
            colWorkCalendarTable.SetUnlocked();
            colWorkCalendarTable.DeselectOnAnalysis();
            Test45.AddLockedColumn(colWorkCalendarTable);
            WizardLockedRelation relWorkCalendarTable = new WizardLockedRelation(77, JoinType.Inner);
            // The calendar table joins on its field 3, not field 1 as most lookups here do.
            relWorkCalendarTable.AddLockedRelatedFieldCondition(3, 90);
            relWorkCalendarTable.SetUnlocked();
            Test45.AddLockedTableRelation(relWorkCalendarTable);
            #endregion
            //TAXGROUPHEADING
            #region TAXGROUPHEADING
            WizardLockedStageTable Test46 = new WizardLockedStageTable(431);
            Test46.SetUnlocked();
            WizardLockedColumn colTaxGroupHeading = new WizardLockedColumn(2, "SalesTaxGroupDesc", false, true, true);
            colTaxGroupHeading.SetUnlocked();
            colTaxGroupHeading.DeselectOnAnalysis();
            Test46.AddLockedColumn(colTaxGroupHeading);
            WizardLockedRelation relTaxGroupHeading = new WizardLockedRelation(77, JoinType.Inner);
            relTaxGroupHeading.AddLockedRelatedFieldCondition(1, 41);
            relTaxGroupHeading.SetUnlocked();
            Test46.AddLockedTableRelation(relTaxGroupHeading);
            #endregion
            //TAXVATNUMTABLE
            #region TAXVATNUMTABLE
            WizardLockedStageTable Test47 = new WizardLockedStageTable(791);
            Test47.SetUnlocked();
            WizardLockedColumn colTaxVATNumTable = new WizardLockedColumn(2, "TaxExemptNumberDesc", false, true, true);
            colTaxVATNumTable.SetUnlocked();
            colTaxVATNumTable.DeselectOnAnalysis();
            Test47.AddLockedColumn(colTaxVATNumTable);
            WizardLockedRelation relTaxVATNumTable = new WizardLockedRelation(77, JoinType.Inner);
            relTaxVATNumTable.AddLockedRelatedFieldCondition(1, 25);
            relTaxVATNumTable.SetUnlocked();
            Test47.AddLockedTableRelation(relTaxVATNumTable);

            #endregion
            #endregion

            #region dimension attributes and hierarchies definition
            // Everything below builds the analytical side. Attributes wrap either a staged column
            // or a SQL expression column, and hierarchies refer to attributes by their string
            // names.
            WizardLockedDimFromTable lockedDimCustomer = new WizardLockedDimFromTable();

            // The CustomerNo attribute uses the locked key column directly, so it is always
            // present.
            WizardLockedDimensionAttribute myAttribute1 = new WizardLockedDimensionAttribute("CustomerNo", colAccountNum);
            // Attributes are added in the order of these calls, starting with CustomerNo. Each
            // call passes its own WizardLockedDimensionAttribute object.
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute1);

            // When the address has no country, the value falls back to the country code and name
            // of the customer's own company row in setup.Company, so blank addresses still land
            // under a country in the Country level of Hierarchy 1. Otherwise the code is joined to
            // the short name in the language set on setup.Instance. For example 'DE' gives 'DE -
            // Germany' when a translation row exists. TOP 1 keeps each subquery scalar if several
            // rows match.
            WizardLockedColumn cboCountryCodeDesc = new WizardLockedColumn("CountryCodeDesc", "nvarchar(255)",
                @"CASE WHEN e.COUNTRYREGIONID IS NULL OR e.COUNTRYREGIONID = '' THEN (SELECT TOP 1 CountryCodeDesc = CountryCode + ' - ' + CountryName FROM setup.Company WHERE CompanyID = [CUSTTABLE].CompanyID AND DataSourceID = [CUSTTABLE].DataSourceID) ELSE e.COUNTRYREGIONID + ' - ' + (SELECT TOP 1 SHORTNAME FROM stage.LOGISTICSADDRESSCOUNTRYREGIONTRANSLATION WHERE e.COUNTRYREGIONID = COUNTRYREGIONID AND LANGUAGEID = (SELECT LanguageCode FROM setup.Instance) AND CompanyID = [CUSTTABLE].CompanyID AND DataSourceID = [CUSTTABLE].DataSourceID) END", false);
            // The attribute name given here ('Country') is the string that Hierarchy 1 uses as its
            // top level. If you rename an attribute, update every AddLockedLevel call that uses
            // that name.
            WizardLockedDimensionAttribute myAttribute1123 = new WizardLockedDimensionAttribute("Country", cboCountryCodeDesc);
            // Country is the top level of Hierarchy 1 and appears in no other hierarchy.
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute1123);

            // The account number is always shown. The name part is added only when it is present:
            // 'C001' with name 'Contoso' gives 'C001 - Contoso', and 'C001' with an empty or NULL
            // name gives just 'C001'. NULLIF turns '' into NULL, so ' - ' + NULL is NULL and
            // ISNULL drops the separator.
            WizardLockedColumn cboCustomer = new WizardLockedColumn("NoNameDesc", "nvarchar(255)",
                @"[CUSTTABLE].ACCOUNTNUM + ISNULL(' - ' + NULLIF(b.NAME, ''), '')", false);
            // 'Customer' is the leaf level of almost every hierarchy below. Renaming it means
            // changing all of those level names too.
            WizardLockedDimensionAttribute myAttribute141 = new WizardLockedDimensionAttribute("Customer", cboCustomer);
            // Hierarchies refer to this attribute by the string 'Customer'. Its column name,
            // NoNameDesc, is a separate string used nowhere else in this method.
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute141);

            // The code and description pattern used by most attributes below works like this. An
            // empty or NULL code becomes 'N/A', and the ' - description' suffix is appended only
            // when the description is non-empty. For example 'G1' with 'Retail' gives 'G1 -
            // Retail', 'G1' with no match gives 'G1', and '' gives 'N/A'.
            WizardLockedColumn cboDiscGroupCode2 = new WizardLockedColumn("CustomerDiscGroupCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].PRICEGROUP, ''), 'N/A') + ISNULL(' - ' + NULLIF([PRICEDISCGROUP1].NAME, ''), '')", false);
            // The code part reads [CUSTTABLE].PRICEGROUP, the same code column as the PriceGroup
            // attribute, and the name part comes from [PRICEDISCGROUP1]. The two attributes differ
            // only in the name part. DiscountGroup is not a level in any hierarchy.
            WizardLockedDimensionAttribute myAttribute28 = new WizardLockedDimensionAttribute("DiscountGroup", cboDiscGroupCode2);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute28);


            WizardLockedColumn cboCommissionGroupCodeDesc = new WizardLockedColumn("CustomerCommissionGroupCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].COMMISSIONGROUP, ''), 'N/A') + ISNULL(' - ' + NULLIF([COMMISSIONCUSTOMERGROUP].NAME, ''), '')", false);
            // CommissionGroup is the top level of Hierarchy 2. Its name part comes from
            // [COMMISSIONCUSTOMERGROUP].NAME.
            WizardLockedDimensionAttribute myAttribute15 = new WizardLockedDimensionAttribute("CommissionGroup", cboCommissionGroupCodeDesc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute15);


            WizardLockedColumn cboPriceGroup = new WizardLockedColumn("CustomerPriceGroupCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].PRICEGROUP, ''), 'N/A') + ISNULL(' - ' + NULLIF([PRICEDISCGROUP].NAME, ''), '')", false);

            // PriceGroup is the top level of Hierarchy 3.
            WizardLockedDimensionAttribute myAttribute35 = new WizardLockedDimensionAttribute("PriceGroup", cboPriceGroup);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute35);


            // Unlike the other code and description attributes, a missing group name here yields
            // the suffix 'N/A' rather than nothing. For example 'G1' with no CUSTGROUP row gives
            // 'G1N/A'.
            WizardLockedColumn CoCustGroup = new WizardLockedColumn("CustomerGroupCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].CUSTGROUP, ''), 'N/A') + ISNULL(' - ' + NULLIF([CUSTGROUP].NAME, ''), 'N/A')", false);
            // CustomerGroup is the top of the hierarchy named "Hierarchy". Traced through the
            // expression, an empty code with no group row gives 'N/AN/A': both the NULLIF on the
            // code and the NULL suffix fall back to 'N/A'.
            WizardLockedDimensionAttribute myAttribute36 = new WizardLockedDimensionAttribute("CustomerGroup", CoCustGroup);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute36);

            WizardLockedColumn cboState = new WizardLockedColumn("StateCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF(e.STATE, ''), 'N/A') + ISNULL(' - ' + NULLIF([LOGISTICSADDRESSSTATE].NAME, ''), '')", false);
            // State is level two of Hierarchy 1. Its code comes from alias e, the same alias the
            // Country expression reads COUNTRYREGIONID from.
            WizardLockedDimensionAttribute myAttribute37 = new WizardLockedDimensionAttribute("State", cboState);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute37);

            WizardLockedColumn CoLineOfBusiness = new WizardLockedColumn("CustomerBusinessCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].LINEOFBUSINESSID, ''), 'N/A') + ISNULL(' - ' + NULLIF([LINEOFBUSINESS].DESCRIPTION, ''), '')", false);
            // Business is the top of Hierarchy 4. Its description is read from the DESCRIPTION
            // column rather than NAME.
            WizardLockedDimensionAttribute myAttribute38 = new WizardLockedDimensionAttribute("Business", CoLineOfBusiness);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute38);


            WizardLockedColumn cboDestinationCode = new WizardLockedColumn("CustomerDestinationCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].DESTINATIONCODEID, ''), 'N/A') + ISNULL(' - ' + NULLIF([DESTINATIONCODE].DESCRIPTION, ''), '')", false);
            // DestinationCode is the top of Hierarchy 5. It also reads its description from
            // DESCRIPTION.
            WizardLockedDimensionAttribute myAttribute39 = new WizardLockedDimensionAttribute("DestinationCode", cboDestinationCode);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute39);

            // Address, CustomerName, County and City show 'N/A' for an empty or NULL value, so
            // blanks group into one member instead of splitting between '' and NULL.
            WizardLockedColumn LoHouseSubLocation = new WizardLockedColumn("CustomerAddress", "nvarchar(255)",
                @"ISNULL(NULLIF(e.ADDRESS, ''), 'N/A')", false);
            // Address is not a level in any hierarchy, so it is available only as a flat
            // attribute.
            WizardLockedDimensionAttribute myAttribute40 = new WizardLockedDimensionAttribute("Address", LoHouseSubLocation);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute40);

            WizardLockedColumn LoHouseLocation = new WizardLockedColumn("Name", "nvarchar(255)",
                @"ISNULL(NULLIF(b.NAME, ''), 'N/A')", false);
            // The column is named "Name" and the attribute "CustomerName". The Customer attribute
            // reads the same b.NAME, but drops the suffix instead of showing 'N/A'.
            WizardLockedDimensionAttribute myAttribute41 = new WizardLockedDimensionAttribute("CustomerName", LoHouseLocation);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute41);

            // Attributes built from staged columns, such as this one, IDNumber and CreditRating,
            // show the raw value with no 'N/A' substitution.
            WizardLockedDimensionAttribute myAttribute42 = new WizardLockedDimensionAttribute("Currency", colCurrency);

            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute42);

            // Both parts of this attribute come from the joined payment terms table. If the join
            // finds no row, the result is 'N/A'.
            WizardLockedColumn cboPaymTerm = new WizardLockedColumn("CustomerPaymTermCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([PAYMTERM].PAYMTERMID, ''), 'N/A') + ISNULL(' - ' + NULLIF([PAYMTERM].DESCRIPTION, ''), '')", false);
            // PaymentTerms is the top of Hierarchy 7.
            WizardLockedDimensionAttribute myAttribute43 = new WizardLockedDimensionAttribute("PaymentTerms", cboPaymTerm);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute43);

            WizardLockedColumn cboCustPaymModeCode = new WizardLockedColumn("CustomerPaymModeCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].PAYMMODE, ''), 'N/A') + ISNULL(' - ' + NULLIF([CUSTPAYMMODETABLE].NAME, ''), '')", false);
            // PaymentMethod is the top of Hierarchy 8. Its code comes from the PAYMMODE field of
            // [CUSTTABLE].
            WizardLockedDimensionAttribute myAttribute44 = new WizardLockedDimensionAttribute("PaymentMethod", cboCustPaymModeCode);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute44);

            WizardLockedDimensionAttribute myAttribute45 = new WizardLockedDimensionAttribute("IDNumber", colIDNumber);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute45);


            WizardLockedColumn cboCustPaymSchedCode = new WizardLockedColumn("CustomerPaymSchedCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].PAYMSCHED, ''), 'N/A') + ISNULL(' - ' + NULLIF([PAYMSCHED].DESCRIPTION, ''), '')", false);
            // PaymentSchedule is not a level in any hierarchy.
            WizardLockedDimensionAttribute myAttribute46 = new WizardLockedDimensionAttribute("PaymentSchedule", cboCustPaymSchedCode);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute46);

            WizardLockedDimensionAttribute myAttribute47 = new WizardLockedDimensionAttribute("CreditRating", colCreditRating);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute47);


            WizardLockedColumn cboCustomerStatGroupCode = new WizardLockedColumn("CustomerStatGroupCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].STATISTICSGROUP, ''), 'N/A') + ISNULL(' - ' + NULLIF([CUSTSTATISTICSGROUP].STATGROUPNAME, ''), '')", false);
            // StatisticsGroup is the top of Hierarchy 9. Its description column is STATGROUPNAME.
            WizardLockedDimensionAttribute myAttribute48 = new WizardLockedDimensionAttribute("StatisticsGroup", cboCustomerStatGroupCode);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute48);



            // The code comes from the worker table joined through field 65534. A worker with no
            // personnel number shows 'N/A'.
            WizardLockedColumn cboCoTemplate = new WizardLockedColumn("EmployeeResponsibleCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([HCMWORKER].PERSONNELNUMBER, ''), 'N/A') + ISNULL(' - ' + NULLIF(vv.NAME, ''), '')", false);
            // EmployeeResponsible is not a level in any hierarchy. The name part reads alias vv.
            // For example, 'E01' with no name gives just 'E01'.
            WizardLockedDimensionAttribute myAttribute49 = new WizardLockedDimensionAttribute("EmployeeResponsible", cboCoTemplate);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute49);


            WizardLockedColumn cboSegmentCodeDesc = new WizardLockedColumn("CustomerSegmentCodeDesc", "nvarchar(255)",
                 @"ISNULL(NULLIF([CUSTTABLE].SEGMENTID, ''), 'N/A') + ISNULL( ' - ' + NULLIF([SMMBUSRELSEGMENTGROUP].DESCRIPTION, ''), '')", false);
            // Segment is the top of Hierarchy 6, with Subsegment below it.
            WizardLockedDimensionAttribute myAttribute530 = new WizardLockedDimensionAttribute("Segment", cboSegmentCodeDesc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute530);

            // The description comes from the two-field subsegment join, so it appears only when
            // both the segment and the subsegment match.
            WizardLockedColumn cboSubSegmentCodeDesc = new WizardLockedColumn("CustomerSubSegmentCodeDesc", "nvarchar(255)",
                 @"ISNULL(NULLIF([CUSTTABLE].SUBSEGMENTID, ''), 'N/A') + ISNULL( ' - ' + NULLIF([SMMBUSRELSUBSEGMENTGROUP].SUBSEGMENTDESCRIPTION, ''), '')", false);
            // The SQL names below are plain strings inside the expression. A misspelled alias or
            // column is not caught at compile time and shows up only when the SQL runs.
            WizardLockedDimensionAttribute myAttribute53 = new WizardLockedDimensionAttribute("Subsegment", cboSubSegmentCodeDesc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute53);

            WizardLockedColumn cboChainCodeDesc = new WizardLockedColumn("CustomerChainCodeDesc", "nvarchar(255)",
                 @"ISNULL(NULLIF([CUSTTABLE].COMPANYCHAINID, ''), 'N/A') + ISNULL(' - ' + NULLIF([SMMBUSRELCHAINGROUP].DESCRIPTION, ''), '')", false);
            // CompanyChain is the top of Hierarchy 13. Its code comes from COMPANYCHAINID.
            WizardLockedDimensionAttribute myAttribute54 = new WizardLockedDimensionAttribute("CompanyChain", cboChainCodeDesc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute54);


            WizardLockedColumn cboSalesDistrictCodeDesc = new WizardLockedColumn("SalesDistrictCodeDesc", "nvarchar(255)",
                 @"ISNULL(NULLIF([CUSTTABLE].SALESDISTRICTID, ''), 'N/A') + ISNULL(' - ' + NULLIF([SMMBUSRELSALESDISTRICTGROUP].DESCRIPTION, ''), '')", false);
            // SalesDistrict is the top of Hierarchy 14.
            WizardLockedDimensionAttribute myAttribute55 = new WizardLockedDimensionAttribute("SalesDistrict", cboSalesDistrictCodeDesc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute55);

            WizardLockedColumn cboMarkupGroupCodeDesc = new WizardLockedColumn("ChargesGroupCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].MARKUPGROUP, ''), 'N/A') + ISNULL(' - ' + NULLIF([MARKUPGROUP].TXT, ''), '')", false);


            // ChargesGroup is the top of Hierarchy 10. Its description is read from the TXT
            // column.
            WizardLockedDimensionAttribute myAttribute57 = new WizardLockedDimensionAttribute("ChargesGroup", cboMarkupGroupCodeDesc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute57);

            WizardLockedColumn cboInventLocation = new WizardLockedColumn("CustomerSiteCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].INVENTSITEID, ''), 'N/A') + ISNULL(' - ' + NULLIF([INVENTSITE].NAME, ''), '')", false);

            // Site is the top of Hierarchy 19. Its column is named CustomerSiteCodeDesc, whatever
            // the variable holding it is called.
            WizardLockedDimensionAttribute myAttribute58 = new WizardLockedDimensionAttribute("Site", cboInventLocation);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute58);

            WizardLockedColumn cboInventLocation1 = new WizardLockedColumn("CustomerWarehouseCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].INVENTLOCATION, ''), 'N/A') + ISNULL(' - ' + NULLIF([INVENTLOCATION].NAME, ''), '')", false);
            // Warehouse sits between Site and Customer in Hierarchy 19.
            WizardLockedDimensionAttribute myAttribute59 = new WizardLockedDimensionAttribute("Warehouse", cboInventLocation1);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute59);

            WizardLockedColumn cboCustItemGroupCode = new WizardLockedColumn("ItemCustomerGroupCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].CUSTITEMGROUPID, ''), 'N/A') + ISNULL(' - ' + NULLIF([CUSTVENDITEMGROUP].NAME, ''), '')", false);
            // The attribute name contains a hyphen, and Hierarchy 16 refers to exactly
            // "Item-CustomerGroup". Both strings must change together.
            WizardLockedDimensionAttribute myAttribute61 = new WizardLockedDimensionAttribute("Item-CustomerGroup", cboCustItemGroupCode);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute61);

            WizardLockedColumn cboSalesGroupCodeDesc = new WizardLockedColumn("CustomerSalesGroupCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].SALESGROUP, ''), 'N/A') + ISNULL(' - ' + NULLIF([COMMISSIONSALESGROUP].NAME, ''), '')", false);
            // SalesGroup is the top of Hierarchy 11.
            WizardLockedDimensionAttribute myAttribute62 = new WizardLockedDimensionAttribute("SalesGroup", cboSalesGroupCodeDesc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute62);


            WizardLockedColumn cboSalesPoolCodeDesc = new WizardLockedColumn("CustomerSalesPoolCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].SALESPOOLID, ''), 'N/A') + ISNULL(' - ' + NULLIF([SALESPOOL].NAME, ''), '')", false);
            // SalesOrderPool is the top of Hierarchy 15, although its column is named
            // CustomerSalesPoolCodeDesc.
            WizardLockedDimensionAttribute myAttribute63 = new WizardLockedDimensionAttribute("SalesOrderPool", cboSalesPoolCodeDesc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute63);

            //OrderEntryDeadlineGroupId
            WizardLockedColumn cboOrderEntryDeadlineDesc = new WizardLockedColumn("OrderEntryDeadlineCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].ORDERENTRYDEADLINEGROUPID, ''), 'N/A') + ISNULL(' - ' + NULLIF([INVENTORDERENTRYDEADLINEGROUP].NAME, ''), '')", false);
            // OrderEntryDeadline is not a level in any hierarchy.
            WizardLockedDimensionAttribute myAttribute64 = new WizardLockedDimensionAttribute("OrderEntryDeadline", cboOrderEntryDeadlineDesc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute64);
            //MultilineDisc
            WizardLockedColumn cboMultilineDisc = new WizardLockedColumn("MultilineDiscountCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].MULTILINEDISC, ''), 'N/A') + ISNULL(' - ' + NULLIF([PRICEDISCGROUP2].NAME, ''), '')", false);
            // The three discount attributes each read their own [CUSTTABLE] code column:
            // MULTILINEDISC, ENDDISC and LINEDISC. None of them is a hierarchy level.
            WizardLockedDimensionAttribute myAttribute65 = new WizardLockedDimensionAttribute("MultilineDiscount", cboMultilineDisc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute65);
            //EndDisc
            WizardLockedColumn cboEndDisc = new WizardLockedColumn("TotalDiscountCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].ENDDISC, ''), 'N/A') + ISNULL(' - ' + NULLIF([PRICEDISCGROUP3].NAME, ''), '')", false);
            WizardLockedDimensionAttribute myAttribute66 = new WizardLockedDimensionAttribute("TotalDiscount", cboEndDisc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute66);
            //Line
            WizardLockedColumn cboLinedDisc = new WizardLockedColumn("LineDiscountCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].LINEDISC, ''), 'N/A') + ISNULL(' - ' + NULLIF([PRICEDISCGROUP4].NAME, ''), '')", false);
            WizardLockedDimensionAttribute myAttribute67 = new WizardLockedDimensionAttribute("LineDiscount", cboLinedDisc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute67);
            //PaymDayGroupId   custpaymdayid
            WizardLockedColumn cboPaymDayGroupId = new WizardLockedColumn("CustomerPaymentDayCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].PAYMDAYID, ''), 'N/A') + ISNULL(' - ' + NULLIF([PAYMDAY].DESCRIPTION, ''), '')", false);
            // PaymentDay reads its description from [PAYMDAY].DESCRIPTION and is not a level in
            // any hierarchy.
            WizardLockedDimensionAttribute myAttribute68 = new WizardLockedDimensionAttribute("PaymentDay", cboPaymDayGroupId);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute68);
            //NetDisc
            WizardLockedColumn cboNetDisc = new WizardLockedColumn("CashDiscountCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].CASHDISC, ''), 'N/A') + ISNULL(' - ' + NULLIF([CASHDISC].DESCRIPTION, ''), '')", false);
            // CashDiscount reads its description from [CASHDISC].DESCRIPTION and is not a level in
            // any hierarchy.
            WizardLockedDimensionAttribute myAttribute69 = new WizardLockedDimensionAttribute("CashDiscount", cboNetDisc);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute69);
            //BankCentralBankPurposeCode
            WizardLockedColumn cboBankCentralBankPurposeCode = new WizardLockedColumn("CentralBankPurposeCodeCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].BANKCENTRALBANKPURPOSECODE, ''), 'N/A') + ISNULL(' - ' + NULLIF([BANKCENTRALBANKPURPOSE].NAME, ''), '')", false);
            // The column name CentralBankPurposeCodeCodeDesc is used as written, while the
            // attribute name is CentralBankPurposeCode.
            WizardLockedDimensionAttribute myAttribute70 = new WizardLockedDimensionAttribute("CentralBankPurposeCode", cboBankCentralBankPurposeCode);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute70);
            //DlvTerm
            WizardLockedColumn cboDlvTerm = new WizardLockedColumn("DeliveryTermsCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].DLVTERM, ''), 'N/A') + ISNULL(' - ' + NULLIF([DLVTERM].TXT, ''), '')", false);
            // DeliveryTerms is the top of Hierarchy 17. Its description is read from TXT.
            WizardLockedDimensionAttribute myAttribute71 = new WizardLockedDimensionAttribute("DeliveryTerms", cboDlvTerm);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute71);
            //DlvMode
            WizardLockedColumn cboDlvMode = new WizardLockedColumn("DeliveryModeCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].DLVMODE, ''), 'N/A') + ISNULL(' - ' + NULLIF([DLVMODE].TXT, ''), '')", false);
            // The attribute is named ModeofDelivery, not DeliveryMode, and Hierarchy 18 uses
            // ModeofDelivery.
            WizardLockedDimensionAttribute myAttribute72 = new WizardLockedDimensionAttribute("ModeofDelivery", cboDlvMode);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute72);
            //SalesCalendarId
            WizardLockedColumn cboSalesCalendarId = new WizardLockedColumn("ReceiptCalendarCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].SALESCALENDARID, ''), 'N/A') + ISNULL(' - ' + NULLIF([WORKCALENDARTABLE].NAME, ''), '')", false);
            // ReceiptCalendar takes its code from SALESCALENDARID and is not a level in any
            // hierarchy.
            WizardLockedDimensionAttribute myAttribute73 = new WizardLockedDimensionAttribute("ReceiptCalendar", cboSalesCalendarId);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute73);
            //TaxGroup
            WizardLockedColumn cboTaxGroup = new WizardLockedColumn("SalesTaxGroupCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].TAXGROUP, ''), 'N/A') + ISNULL(' - ' + NULLIF([TAXGROUPHEADING].TAXGROUPNAME, ''), '')", false);
            // SalesTaxGroup is the top of Hierarchy 12. Its name comes from TAXGROUPNAME.
            WizardLockedDimensionAttribute myAttribute74 = new WizardLockedDimensionAttribute("SalesTaxGroup", cboTaxGroup);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute74);

            WizardLockedColumn cboCounty = new WizardLockedColumn("County", "nvarchar(255)",
                @"ISNULL(NULLIF(e.COUNTY, ''), 'N/A')", false);
            // County is level three of Hierarchy 1. County and City show only the value, with no
            // code and description pair.
            WizardLockedDimensionAttribute myAttribute522 = new WizardLockedDimensionAttribute("County", cboCounty);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute522);

            WizardLockedColumn cboCity = new WizardLockedColumn("City", "nvarchar(255)",
                @"ISNULL(NULLIF(e.CITY, ''), 'N/A')", false);
            // City is level four of Hierarchy 1, directly above Customer.
            WizardLockedDimensionAttribute myAttribute523 = new WizardLockedDimensionAttribute("City", cboCity);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute523);

            //VATNum
            WizardLockedColumn cboVATNum = new WizardLockedColumn("TaxExemptNumberCodeDesc", "nvarchar(255)",
                @"ISNULL(NULLIF([CUSTTABLE].VATNUM, ''), 'N/A') + ISNULL(' - ' + NULLIF([TAXVATNUMTABLE].NAME, ''), '')", false);
            // TaxExemptNumber is not a level in any hierarchy.
            WizardLockedDimensionAttribute myAttribute75 = new WizardLockedDimensionAttribute("TaxExemptNumber", cboVATNum);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute75);

            // CREDITMAX is rounded to two decimals and turned into text, so the attribute sorts as
            // a string, not a number. For example 1234.5 gives '1234.50'. A NULL credit limit
            // makes the whole CONVERT NULL, and ISNULL then returns '0.00'.
            WizardLockedColumn cboCreditMax = new WizardLockedColumn("CreditLimit", "nvarchar(255)",
                @"ISNULL(NULLIF(CONVERT(NVARCHAR,CONVERT(DECIMAL(14,2),[CUSTTABLE].CREDITMAX)), ''), '0.00')", false);
            // DECIMAL(14,2) leaves twelve digits before the point. A credit limit of 1000000000000
            // or more therefore makes the conversion fail with an overflow error instead of
            // producing text. A limit of 0 gives '0.00'.
            WizardLockedDimensionAttribute myAttribute76 = new WizardLockedDimensionAttribute("CreditLimit", cboCreditMax);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute76);

            // Field 14 of table 77 is wrapped directly, so its raw value is shown.
            WizardLockedDimensionAttribute myAttribute77 = new WizardLockedDimensionAttribute("InvoicingAndDeliveryOnHold", colInvoicingDelivery);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute77);

            // Only the date part of CREATEDDATETIME is kept, so customers created on the same day
            // share one member. A date cast to nvarchar comes out as yyyy-mm-dd, and a NULL
            // timestamp gives 'N/A'.
            WizardLockedColumn cboCustomerCreateDate = new WizardLockedColumn("CustomerCreateDate", "nvarchar(255)",
                @"ISNULL(NULLIF(CAST(CAST([CUSTTABLE].CREATEDDATETIME AS date) AS nvarchar), ''), 'N/A')", false);
            // CustomerCreateDate is not a level in any hierarchy.
            WizardLockedDimensionAttribute myAttribute78 = new WizardLockedDimensionAttribute("CustomerCreateDate", cboCustomerCreateDate);
            lockedDimCustomer.AddLockedAnalyticalAttribute(myAttribute78);


            // Hierarchy levels are added from top to bottom. This one drills down from
            // CustomerGroup to Customer.
            WizardLockedDimensionHierarchy CustomerGroup = new WizardLockedDimensionHierarchy("Hierarchy");

            // Levels are given as attribute name strings. Each must match a name passed to a
            // WizardLockedDimensionAttribute above exactly.
            CustomerGroup.AddLockedLevel("CustomerGroup");
            CustomerGroup.AddLockedLevel("Customer");
            // The hierarchy is added to the dimension only after all its levels are set.
            lockedDimCustomer.AddLockedAnalyticalHierarchy(CustomerGroup);

            // The geographic drill-down is Country, State, County, City, Customer. Each level uses
            // the 'N/A' defaults above, so customers with partial addresses still have a path to
            // the leaf.
            WizardLockedDimensionHierarchy CustomerSite = new WizardLockedDimensionHierarchy("Hierarchy 1");

            // The variable CustomerSite holds this geographic hierarchy. The Site attribute
            // appears only in Hierarchy 19.
            CustomerSite.AddLockedLevel("Country");
            CustomerSite.AddLockedLevel("State");
            CustomerSite.AddLockedLevel("County");
            CustomerSite.AddLockedLevel("City");
            CustomerSite.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(CustomerSite);

            // The hierarchy names run "Hierarchy", then "Hierarchy 1" through "Hierarchy 19", each
            // used once. The variable names do not always match their levels.
            WizardLockedDimensionHierarchy CommissionGroup = new WizardLockedDimensionHierarchy("Hierarchy 2");

            CommissionGroup.AddLockedLevel("CommissionGroup");
            CommissionGroup.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(CommissionGroup);

            WizardLockedDimensionHierarchy Discount = new WizardLockedDimensionHierarchy("Hierarchy 3");

            // Hierarchy 3 drills down from PriceGroup. DiscountGroup, which reads the same
            // PRICEGROUP code, has no hierarchy.
            Discount.AddLockedLevel("PriceGroup");
            Discount.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(Discount);

            WizardLockedDimensionHierarchy Business = new WizardLockedDimensionHierarchy("Hierarchy 4");

            Business.AddLockedLevel("Business");
            Business.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(Business);



            WizardLockedDimensionHierarchy CoHouse = new WizardLockedDimensionHierarchy("Hierarchy 5");
            // CoHouse is the variable for Hierarchy 5, which drills down from DestinationCode.
            CoHouse.AddLockedLevel("DestinationCode");
            CoHouse.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(CoHouse);

            // This is the only hierarchy here that does not end at the Customer level. It stops at
            // Subsegment.
            WizardLockedDimensionHierarchy CustomerSegment = new WizardLockedDimensionHierarchy("Hierarchy 6");
            CustomerSegment.AddLockedLevel("Segment");
            CustomerSegment.AddLockedLevel("Subsegment");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(CustomerSegment);

            /////Payment WizardLockedDimensionHierarchy
            WizardLockedDimensionHierarchy PaymTerms = new WizardLockedDimensionHierarchy("Hierarchy 7");
            // PaymentTerms takes both its code and its description from the joined table 276.
            PaymTerms.AddLockedLevel("PaymentTerms");
            PaymTerms.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(PaymTerms);

            WizardLockedDimensionHierarchy PaymMethod = new WizardLockedDimensionHierarchy("Hierarchy 8");
            PaymMethod.AddLockedLevel("PaymentMethod");
            PaymMethod.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(PaymMethod);

            ////StatGroup
            WizardLockedDimensionHierarchy StatisticsGroup = new WizardLockedDimensionHierarchy("Hierarchy 9");
            StatisticsGroup.AddLockedLevel("StatisticsGroup");
            StatisticsGroup.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(StatisticsGroup);

            WizardLockedDimensionHierarchy Markup = new WizardLockedDimensionHierarchy("Hierarchy 10");
            Markup.AddLockedLevel("ChargesGroup");
            Markup.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(Markup);

            WizardLockedDimensionHierarchy SalesGroup = new WizardLockedDimensionHierarchy("Hierarchy 11");
            SalesGroup.AddLockedLevel("SalesGroup");
            SalesGroup.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(SalesGroup);

            WizardLockedDimensionHierarchy TaxGroup = new WizardLockedDimensionHierarchy("Hierarchy 12");

            TaxGroup.AddLockedLevel("SalesTaxGroup");
            TaxGroup.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(TaxGroup);

            WizardLockedDimensionHierarchy CompanyChain = new WizardLockedDimensionHierarchy("Hierarchy 13");
            CompanyChain.AddLockedLevel("CompanyChain");
            CompanyChain.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(CompanyChain);

            WizardLockedDimensionHierarchy SalesDistrict = new WizardLockedDimensionHierarchy("Hierarchy 14");
            SalesDistrict.AddLockedLevel("SalesDistrict");
            SalesDistrict.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(SalesDistrict);
            ////SalesPool
            WizardLockedDimensionHierarchy SalesOrderPool = new WizardLockedDimensionHierarchy("Hierarchy 15");
            SalesOrderPool.AddLockedLevel("SalesOrderPool");
            SalesOrderPool.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(SalesOrderPool);


            ////Customer
            WizardLockedDimensionHierarchy CustomerGroup3 = new WizardLockedDimensionHierarchy("Hierarchy 16");

            // CustomerGroup3 holds Hierarchy 16. The CustomerGroup attribute itself is used only
            // by the first hierarchy.
            CustomerGroup3.AddLockedLevel("Item-CustomerGroup");
            CustomerGroup3.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(CustomerGroup3);
            ////Delivery
            WizardLockedDimensionHierarchy DeliveryTerms = new WizardLockedDimensionHierarchy("Hierarchy 17");
            DeliveryTerms.AddLockedLevel("DeliveryTerms");
            DeliveryTerms.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(DeliveryTerms);

            WizardLockedDimensionHierarchy DeliveryMode = new WizardLockedDimensionHierarchy("Hierarchy 18");
            // Hierarchy 18 refers to the attribute by its name, ModeofDelivery, not by its column
            // name.
            DeliveryMode.AddLockedLevel("ModeofDelivery");
            DeliveryMode.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(DeliveryMode);

            // Site sits above Warehouse here. Each level is built from its own field of table 77
            // (96 and 27), so the nesting comes only from this level order.
            WizardLockedDimensionHierarchy InventSite = new WizardLockedDimensionHierarchy("Hierarchy 19");
            // Site and Warehouse come from separate fields of table 77, 96 and 27.
            InventSite.AddLockedLevel("Site");
            InventSite.AddLockedLevel("Warehouse");
            InventSite.AddLockedLevel("Customer");
            lockedDimCustomer.AddLockedAnalyticalHierarchy(InventSite);

            // Every table created above must be added here. A table that is defined but not added
            // leaves its columns and joins out of the dimension. tblDirParty depends on
            // tblLogExch, which is added just before it.
            lockedDimCustomer.AddLockedTable(tblPaymTerm);
            lockedDimCustomer.AddLockedTable(tblLogExch);
            lockedDimCustomer.AddLockedTable(tblDirParty);
            // Table 5116's relation points at table 77, which is already in the dimension by this
            // point.
            lockedDimCustomer.AddLockedTable(tblHCMWorker);

            // From here on, tables are added in the same order they are built above. Every table
            // variable in this method is added exactly once.
            lockedDimCustomer.AddLockedTable(tblCustGroup);

            lockedDimCustomer.AddLockedTable(tblPriceDiscGroup);
            lockedDimCustomer.AddLockedTable(tblCommissionCustomerGroup);
            //PriceDiscGroup1
            lockedDimCustomer.AddLockedTable(tblCustDiscGroup);
            lockedDimCustomer.AddLockedTable(tblInventSite);
            lockedDimCustomer.AddLockedTable(tblLineOfBusiness);
            lockedDimCustomer.AddLockedTable(tblSegmentGroup);
            lockedDimCustomer.AddLockedTable(tblSubSegmentGroup);
            lockedDimCustomer.AddLockedTable(tblChainGroup);
            lockedDimCustomer.AddLockedTable(tblDestinationCode);
            lockedDimCustomer.AddLockedTable(tblCustStatisticsGroup);
            lockedDimCustomer.AddLockedTable(tblSalesDistrictGroup);
            lockedDimCustomer.AddLockedTable(tblMarkupGroup);
            lockedDimCustomer.AddLockedTable(tblInventLocation);
            lockedDimCustomer.AddLockedTable(tblPaymTerm1);
            lockedDimCustomer.AddLockedTable(tblCustPaymMode);
            lockedDimCustomer.AddLockedTable(tblPaymSched);
            lockedDimCustomer.AddLockedTable(tblInventItemCustomerGroup);
            lockedDimCustomer.AddLockedTable(tblCommissionSalesGroup);
            lockedDimCustomer.AddLockedTable(tblSalesPool);
            lockedDimCustomer.AddLockedTable(tblInventorderEntryDeadlineGroup);


            //PriceDiscGroup2
            lockedDimCustomer.AddLockedTable(tblPriceDiscGroup1);
            //PriceDiscGroup3
            lockedDimCustomer.AddLockedTable(tblPriceDiscGroup2);
            //PriceDiscGroup4
            lockedDimCustomer.AddLockedTable(Test39);
            //CustPaymDay
            lockedDimCustomer.AddLockedTable(Test40);
            //CASHDISC
            lockedDimCustomer.AddLockedTable(Test41);
            //BANKCENTRALBANKPURPOSECODE
            lockedDimCustomer.AddLockedTable(Test42);
            //DlvTerm
            lockedDimCustomer.AddLockedTable(Test43);
            //DlvMode
            lockedDimCustomer.AddLockedTable(Test44);
            //WorkCalendarTable
            lockedDimCustomer.AddLockedTable(Test45);
            //TaxGroupHeading
            lockedDimCustomer.AddLockedTable(Test46);
            //TaxVATNumTable
            lockedDimCustomer.AddLockedTable(Test47);


            // The customer account number is the only indexed column, matching its role as the
            // locked key of table 77.
            lockedDimCustomer.AddLockedIndex(colAccountNum);


            #endregion

            // The method reads no instance state, so the definition is the same whatever color or
            // file names the instance holds.
            return lockedDimCustomer;
        }
    }
}
