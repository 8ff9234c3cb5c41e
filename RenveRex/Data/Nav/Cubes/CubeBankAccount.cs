/*
 * Declares the bank account cube module, whose main content is a fixed set of 31 imported
 * dimensions that the container fills during composition. The constructor sets the flow, analysis
 * and namespace resources. The Dimensions getter gathers every import into one cached list in a
 * set order. The deployment members return null rather than computing anything, and unlike the
 * account schedule cubes this class has no MergeWith override.
 */
using RenveRex.Data.Module;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Cubes
{
    [ModuleUsage(ModuleName = "CubeBankAccount", ModuleID = "287", ModuleType = typeof(CubeModule))]
    [Export]
    public class CubeBankAccount : CubeModule
    {
        /// <summary>
        /// This is the starting color; assigning ModuleColor overwrites it for this instance.
        /// </summary>
        Color color = Colors.DarkBlue;
        public CubeBankAccount()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.Bank_Account.";
            // The analysis file is CubeBankAccountEntry.xml, so searching for the class name alone
            // will not find it.
            this.AnalysisFile = "CubeBankAccountEntry.xml";
            this.TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_BANKACCOUNT");
            }
        }
        public override string Name
        {
            get
            {
                return "Bank Account";
            }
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
        public override DeploymentFlowObject DeploymentFlow
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null unconditionally; no import is consulted, so composition state does not
        /// affect the answer.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }

      
        List<DimensionModule> _dimensions = null;
        /// <summary>
        /// The first read allocates the list and adds 31 entries: the data source, company,
        /// currency, date and two bank dimensions, then the twenty numbered dimensions, then the
        /// reason and source codes, two help dimensions and the date tool. The list is stored and
        /// returned on every later read, so its content reflects the imports as they were on that
        /// first read.
        /// </summary>
        public override List<DimensionModule> Dimensions
        {
            get
            {
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();

                    // List order is the order of these Add calls, so a consumer walking the list
                    // sees DataSource first and DateTool last; reordering these lines changes that
                    // sequence.
                    _dimensions.Add(DataSource);
                    _dimensions.Add(Company);
                    _dimensions.Add(Currency);
                    _dimensions.Add(Date);
                    _dimensions.Add(DocumentBankAccount);
                    _dimensions.Add(BankAccount);
                    // Dimension1 to Dimension20 each come from their own import type, so adding a
                    // twenty-first would need both a new property and a new line here.
                    _dimensions.Add(Dimension1);
                    _dimensions.Add(Dimension2);
                    _dimensions.Add(Dimension3);
                    _dimensions.Add(Dimension4);
                    _dimensions.Add(Dimension5);
                    _dimensions.Add(Dimension6);
                    _dimensions.Add(Dimension7);
                    _dimensions.Add(Dimension8);
                    _dimensions.Add(Dimension9);
                    _dimensions.Add(Dimension10);
                    _dimensions.Add(Dimension11);
                    _dimensions.Add(Dimension12);
                    _dimensions.Add(Dimension13);
                    _dimensions.Add(Dimension14);
                    _dimensions.Add(Dimension15);
                    _dimensions.Add(Dimension16);
                    _dimensions.Add(Dimension17);
                    _dimensions.Add(Dimension18);
                    _dimensions.Add(Dimension19);
                    _dimensions.Add(Dimension20);
                    _dimensions.Add(ReasonCode);
                    _dimensions.Add(SourceCode);
                    // The help dimensions go into the same list as the business dimensions, and
                    // nothing here marks them apart.
                    _dimensions.Add(HelpLedgerEntryDimension);
                    _dimensions.Add(HelpDimensionSetEntry);
                    _dimensions.Add(DateTool);
                }

                return _dimensions;
            }
        }

        /// <summary>
        /// The container sets each property below during composition. A property left out of the
        /// Dimensions getter would still be imported but never listed.
        /// </summary>
        [Import]
        public DimDataSource DataSource { get; set; }

        [Import]
        public DimCompany Company { get; set; }

        [Import]
        public DimCurrency Currency { get; set; }

        [Import]
        public DimDate Date { get; set; }

        [Import]
        public DimDocumentBankAccount DocumentBankAccount { get; set; }

        [Import]
        public DimBankAccount BankAccount { get; set; }

        [Import]
        public DimDimension1 Dimension1 { get; set; }

        [Import]
        public DimDimension2 Dimension2 { get; set; }

        [Import]
        public DimDimension3 Dimension3 { get; set; }

        [Import]
        public DimDimension4 Dimension4 { get; set; }

        [Import]
        public DimDimension5 Dimension5 { get; set; }

        [Import]
        public DimDimension6 Dimension6 { get; set; }

        [Import]
        public DimDimension7 Dimension7 { get; set; }

        [Import]
        public DimDimension8 Dimension8 { get; set; }

        [Import]
        public DimDimension9 Dimension9 { get; set; }

        [Import]
        public DimDimension10 Dimension10 { get; set; }

        [Import]
        public DimDimension11 Dimension11 { get; set; }

        [Import]
        public DimDimension12 Dimension12 { get; set; }

        [Import]
        public DimDimension13 Dimension13 { get; set; }

        [Import]
        public DimDimension14 Dimension14 { get; set; }

        [Import]
        public DimDimension15 Dimension15 { get; set; }

        [Import]
        public DimDimension16 Dimension16 { get; set; }

        [Import]
        public DimDimension17 Dimension17 { get; set; }

        [Import]
        public DimDimension18 Dimension18 { get; set; }

        [Import]
        public DimDimension19 Dimension19 { get; set; }

        [Import]
        public DimDimension20 Dimension20 { get; set; }

        [Import]
        public DimReasonCode ReasonCode { get; set; }

        [Import]
        public DimSourceCode SourceCode { get; set; }

        [Import]
        public HelpLedgerEntryDimension HelpLedgerEntryDimension { get; set; }

        [Import]
        public HelpDimensionSetEntry HelpDimensionSetEntry { get; set; }

        [Import]
        public DimDateTool DateTool { get; set; }
    }
}
