/*
 * Defines a fixed-assets analysis cube as a MEF-composed module. The composition container fills
 * each imported dimension property, and the Dimensions getter then gathers those imports into one
 * cached list in a fixed order. The constructor names the deployment, process and analysis XML
 * files that the CubeModule base works with, while Description, Name and ModuleColor supply
 * display data. This cube reports no deployment state: IsModuleDeployed answers null and
 * DeploymentFlow yields null. Dimensions should be read only after composition has set the
 * imports, because the list keeps whatever values the properties hold at that first read.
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
    /// Registers the class as module "CubeFixedAssets" with ID "212" and the cube instance type,
    /// and [Export] lets the MEF container create it and satisfy its [Import] properties.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeFixedAssets", ModuleID = "212", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Cube)]
    [Export]
    public class CubeFixedAssets : CubeModule
    {

        /// <summary>
        /// Backing field for ModuleColor, starting as DarkBlue; only the setter changes it.
        /// </summary>
        Color color = Colors.DarkBlue;

        /// <summary>
        /// Sets only file names and the module namespace; imported dimensions are not available
        /// here, since MEF sets imported properties after the constructor finishes.
        /// </summary>
        public CubeFixedAssets()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.Fixed_Assets.";
            this.AnalysisFile = "CubeFixedAssets.xml";
            this.TranslationOptionsFile = "";
        }


        /// <summary>
        /// Looked up by resource key on each read rather than stored.
        /// </summary>
        public override string Description { get { return ResourceMessages.PackageDescription("NAV_FIXEDASSETS"); } }

        public override string Name { get { return "Fixed Assets"; } }


        /// <summary>
        /// Cache for the Dimensions getter; null means the list has not been built yet.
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
        /// Returns null on every call, so callers get neither true nor false for this cube.
        /// </summary>
        public override Boolean? IsModuleDeployed()
        {
            Boolean? response = null;

            return response;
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
        /// Built once on first read, and the same list instance is returned afterwards, so a caller
        /// that adds or removes items changes what later readers see.
        /// </summary>
        public override List<DimensionModule> Dimensions
        {
            get
            {

                // This null check is the only guard, so any import that is still null at first
                // read is stored as a null entry and stays in the cached list.
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();

                    // The Add order is the list order: company and data source first, then the
                    // twenty numbered dimensions, then date, the fixed-asset dimensions, the help
                    // dimensions and the date tool, 35 entries in all.
                    _dimensions.Add(Company);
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
                    _dimensions.Add(ReasonCode);
                    _dimensions.Add(SourceCode);
                    _dimensions.Add(Maintenance);
                    _dimensions.Add(FAPostingCategory);
                    _dimensions.Add(FAPostingGroup);
                    _dimensions.Add(FAPostingType);
                    _dimensions.Add(DepreciationBook);
                    _dimensions.Add(FixedAsset);
                    _dimensions.Add(YesNo);
                    _dimensions.Add(HelpLedgerEntryDimension);
                    _dimensions.Add(HelpDimensionSetEntry);
                    _dimensions.Add(DateTool);
                }

                return _dimensions;

            }
        }

        /// <summary>
        /// Each [Import] property is filled by the MEF container with the matching exported
        /// instance of its type; composition fails if no export, or more than one, matches.
        /// </summary>
        [Import]
        public DimCompany Company { get; set; }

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

        [Import]
        public DimReasonCode ReasonCode { get; set; }

        [Import]
        public DimSourceCode SourceCode { get; set; }

        [Import]
        public DimMaintenance Maintenance { get; set; }

        [Import]
        public DimFAPostingCategory FAPostingCategory { get; set; }

        [Import]
        public DimFAPostingGroup FAPostingGroup { get; set; }

        [Import]
        public DimFAPostingType FAPostingType { get; set; }

        [Import]
        public DimDepreciationBook DepreciationBook { get; set; }

        [Import]
        public DimFixedAsset FixedAsset { get; set; }

        [Import]
        public DimYesNo YesNo { get; set; }

        /// <summary>
        /// The two Help types are imported and listed in Dimensions just like the Dim types.
        /// </summary>
        [Import]
        public HelpLedgerEntryDimension HelpLedgerEntryDimension { get; set; }

        [Import]
        public HelpDimensionSetEntry HelpDimensionSetEntry { get; set; }

        [Import]
        public DimDateTool DateTool { get; set; }

    }
}
