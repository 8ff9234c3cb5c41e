/*
 * Defines the general ledger analysis cube, built the same way as a MEF-composed module. The
 * container sets every [Import] property, the Dimensions getter collects 45 of them into a cached
 * list, and IsModuleDeployed derives the cube's deployment state from a subset of the same
 * imports. The constructor names the deployment, process and analysis XML files, Description, Name
 * and ModuleColor give display data, and DeploymentFlow yields null. Both IsModuleDeployed and
 * Dimensions read the imported properties, so they should run only after composition has filled
 * them.
 */
using RenveRex.Data.Module;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;


namespace RenveRex.Data.Nav.Cubes
{
    /// <summary>
    /// Registered as module "CubeGeneralLedger" with ID "38"; [Export] lets MEF create it and fill
    /// its imports.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeGeneralLedger", ModuleID = "38", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Cube)]
    [Export]
    public class CubeGeneralLedger : CubeModule
    {

        /// <summary>
        /// Same DarkBlue default as CubeFixedAssets; only the ModuleColor setter changes it.
        /// </summary>
        Color color = Colors.DarkBlue;

        /// <summary>
        /// Sets only file names and the namespace; the analysis file is CubeGL.xml, and imported
        /// dimensions arrive after construction.
        /// </summary>
        public CubeGeneralLedger()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.General_Ledger.";
            this.AnalysisFile = "CubeGL.xml";
            this.TranslationOptionsFile = "";
        }


        /// <summary>
        /// Resolved through the "NAV_GENERALLEDGER" resource key on each read, not cached.
        /// </summary>
        public override string Description { get { return ResourceMessages.PackageDescription("NAV_GENERALLEDGER"); } }

        public override string Name { get { return "General Ledger"; } }


        /// <summary>
        /// Cache for Dimensions; null until the first read builds the list.
        /// </summary>
        List<DimensionModule> _dimensions = null;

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
        /// Always null; this cube supplies no deployment flow object.
        /// </summary>
        public override DeploymentFlowObject DeploymentFlow
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Checks a fixed sequence of seventeen dimensions and returns the first IsDeployed value
        /// that is not true, so a false or null ends the check early; the result is true only when
        /// every checked dimension reports true.
        /// </summary>
        public override Boolean? IsModuleDeployed()
        {
            Boolean? response;

            // For a nullable bool, null != true evaluates to true, so an unknown state returns at
            // once just as false does. Example: Company is true and DocumentGeneralLedger is null,
            // so the second test returns null and no later dimension is read.
            response = Company.IsDeployed;
            if (response != true)
                return response;

            response = DocumentGeneralLedger.IsDeployed;
            if (response != true)
                return response;

            response = GeneralLedgerAccount.IsDeployed;
            if (response != true)
                return response;

            response = ClosedPeriod.IsDeployed;
            if (response != true)
                return response;

            response = DataSource.IsDeployed;
            if (response != true)
                return response;

            // Only Dimension1 to Dimension8 take part; Dimension9 to Dimension20 and the customer,
            // vendor, posting-group and help dimensions appear in Dimensions but never affect this
            // result.
            response = Dimension1.IsDeployed;
            if (response != true)
                return response;

            response = Dimension2.IsDeployed;
            if (response != true)
                return response;

            response = Dimension3.IsDeployed;
            if (response != true)
                return response;

            response = Dimension4.IsDeployed;
            if (response != true)
                return response;

            response = Dimension5.IsDeployed;
            if (response != true)
                return response;

            response = Dimension6.IsDeployed;
            if (response != true)
                return response;

            response = Dimension7.IsDeployed;
            if (response != true)
                return response;

            response = Dimension8.IsDeployed;
            if (response != true)
                return response;

            response = Date.IsDeployed;
            if (response != true)
                return response;

            response = GeneralLedgerBudget.IsDeployed;
            if (response != true)
                return response;

            response = BusinessUnit.IsDeployed;
            if (response != true)
                return response;

            // The last check needs no test, because its value, whether true, false or null, is the
            // answer either way.
            response = SourceGL.IsDeployed;
            return response;
        }


        /// <summary>
        /// Built once on first read and then returned as the same instance, so the first read fixes
        /// its contents and order, and changes callers make to it are seen by every later reader.
        /// </summary>
        public override List<DimensionModule> Dimensions
        {
            get
            {

                // This is the only guard, so any import that is still null at first read is stored
                // as a null entry and remains in the cache.
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();

                    // The Add order is the list order: company, document, account, closed period
                    // and data source first, then the twenty numbered dimensions, date and budget,
                    // the customer, vendor and fixed-asset dimensions, business unit and source,
                    // the help dimensions and date tool, and the source code, reason code and
                    // posting dimensions last.
                    _dimensions.Add(Company);
                    _dimensions.Add(DocumentGeneralLedger);
                    _dimensions.Add(GeneralLedgerAccount);
                    _dimensions.Add(ClosedPeriod);
                    _dimensions.Add(DataSource);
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
                    _dimensions.Add(Date);
                    _dimensions.Add(GeneralLedgerBudget);
                    _dimensions.Add(Customer);
                    _dimensions.Add(CustomerPostingGroup);
                    _dimensions.Add(Vendor);
                    _dimensions.Add(VendorPostingGroup);
                    _dimensions.Add(FixedAsset);
                    _dimensions.Add(BusinessUnit);
                    _dimensions.Add(SourceGL);
                    _dimensions.Add(HelpLedgerEntryDimension);
                    _dimensions.Add(HelpGLBudgetDimension);
                    _dimensions.Add(HelpDimensionSetEntry);
                    _dimensions.Add(DateTool);
                    _dimensions.Add(SourceCode);
                    _dimensions.Add(ReasonCode);
                    _dimensions.Add(GenBusinessPostingGroup);
                    _dimensions.Add(GenProductPostingGroup);
                    _dimensions.Add(VATBusinessPostingGroup);
                    _dimensions.Add(VATProductPostingGroup);
                    _dimensions.Add(GeneralPostingType);
                }

                return _dimensions;

            }
        }


        /// <summary>
        /// Each [Import] is filled by the MEF container with the matching export of its type;
        /// composition fails if no export, or more than one, matches.
        /// </summary>
        [Import]
        public DimCompany Company { get; set; }

        [Import]
        public DimDocumentGeneralLedger DocumentGeneralLedger { get; set; }

        [Import]
        public DimGeneralLedgerAccount GeneralLedgerAccount { get; set; }

        [Import]
        public DimClosedPeriod ClosedPeriod { get; set; }

        [Import]
        public DimDataSource DataSource { get; set; }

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
        public DimDate Date { get; set; }

        /// <summary>
        /// The customer, vendor and fixed-asset imports are used only by Dimensions, not by the
        /// deployment check.
        /// </summary>
        [Import]
        public DimCustomer Customer { get; set; }

        [Import]
        public DimCustomerPostingGroup CustomerPostingGroup { get; set; }

        [Import]
        public DimFixedAsset FixedAsset { get; set; }

        [Import]
        public DimVendor Vendor { get; set; }

        [Import]
        public DimVendorPostingGroup VendorPostingGroup { get; set; }

        [Import]
        public DimGeneralLedgerBudget GeneralLedgerBudget { get; set; }

        [Import]
        public DimBusinessUnit BusinessUnit { get; set; }

        [Import]
        public DimSourceGL SourceGL { get; set; }

        [Import]
        public HelpLedgerEntryDimension HelpLedgerEntryDimension { get; set; }

        [Import]
        public HelpGLBudgetDimension HelpGLBudgetDimension { get; set; }

        [Import]
        public HelpDimensionSetEntry HelpDimensionSetEntry { get; set; }

        [Import]
        public DimDateTool DateTool { get; set; }

        [Import]
        public DimReasonCode ReasonCode { get; set; }

        [Import]
        public DimSourceCode SourceCode { get; set; }

        /// <summary>
        /// These properties use shortened Gen names while their types spell out General; Dimensions
        /// refers to them by the property names.
        /// </summary>
        [Import]
        public DimGeneralBusinessPostingGroup GenBusinessPostingGroup { get; set; }

        [Import]
        public DimGeneralProductPostingGroup GenProductPostingGroup { get; set; }

        [Import]
        public DimVATBusinessPostingGroup VATBusinessPostingGroup { get; set; }

        [Import]
        public DimVATProductPostingGroup VATProductPostingGroup { get; set; }

        [Import]
        public DimGeneralPostingType GeneralPostingType { get; set; }

    }
}
