/*
 * Describes the Manufacturing cube as an MEF-exported CubeModule whose dimensions are imported
 * properties. These are the company and data source, twenty numbered dimensions, nine
 * manufacturing dimensions, three Help entries and a date tool. IsModuleDeployed walks a fixed
 * subset of those imports and stops at the first one that is not deployed. Dimensions builds a
 * 35-entry list from all the imports on its first read and caches it, so composition must be
 * complete before either member is used.
 */
using RenveRex.Model.Modules.DeploymentFlow;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Windows;
using RenveRex.Utility;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Data.Module;
using Microsoft.Win32;

namespace RenveRex.Data.Nav.Cubes
{
    /// <summary>
    /// ModuleUsage supplies the module name, the ID string and CubeModule as the module type;
    /// Export lets MEF offer the class to importers.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeManufacturing", ModuleID = "108", ModuleType = typeof(CubeModule))]
    [Export]
    public class CubeManufacturing : CubeModule
    {
        /// <summary>
        /// Sets only the base-class file names and namespace; imported dimensions are not available
        /// yet at this point.
        /// </summary>
        public CubeManufacturing()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.Manufacturing.";
            this.AnalysisFile = "Manufacturing.xml";

            this.TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ResourceMessages.PackageDescription("NAV_MANUFACTURING"); }
        }

        public override string Name
        {
            get { return "Manufacturing"; }
        }

        Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Returns the first IsDeployed value that is not true, so a single false or null decides
        /// the result, and the remaining checks are skipped. For example, if Company is true and
        /// DataSource is null, it returns null and never reads Dimension1. It returns true only
        /// when every checked value is true.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            bool? exists;

            exists = Company.IsDeployed;
            // The check "!= true" treats both false and null as a reason to stop, and passes that
            // exact value back.
            if (exists != true) return exists;
            exists = DataSource.IsDeployed;
            if (exists != true) return exists;

            // Only Dimension1 through Dimension8 take part here, although Dimensions lists twenty
            // numbered dimensions.
            exists = Dimension1.IsDeployed;
            if (exists != true) return exists;
            exists = Dimension2.IsDeployed;
            if (exists != true) return exists;
            exists = Dimension3.IsDeployed;
            if (exists != true) return exists;
            exists = Dimension4.IsDeployed;
            if (exists != true) return exists;
            exists = Dimension5.IsDeployed;
            if (exists != true) return exists;
            exists = Dimension6.IsDeployed;
            if (exists != true) return exists;
            exists = Dimension7.IsDeployed;
            if (exists != true) return exists;
            exists = Dimension8.IsDeployed;
            if (exists != true) return exists;

            // After the numbered dimensions come the manufacturing-specific ones, checked in the
            // order listed.
            exists = Date.IsDeployed;
            if (exists != true) return exists;
            exists = Location.IsDeployed;
            if (exists != true) return exists;
            exists = Composition.IsDeployed;
            if (exists != true) return exists;
            exists = Consumption.IsDeployed;
            if (exists != true) return exists;
            exists = Item.IsDeployed;
            if (exists != true) return exists;
            exists = ProductionOrder.IsDeployed;
            if (exists != true) return exists;
            exists = Scrap.IsDeployed;
            if (exists != true) return exists;
            exists = Stop.IsDeployed;
            if (exists != true) return exists;
            exists = Subcontracting.IsDeployed;
            if (exists != true) return exists;
            exists = Composition.IsDeployed;
            return exists;
        }

        public override DeploymentFlowObject DeploymentFlow
        {
            get { return null; }
        }

        /// <summary>
        /// Cache for Dimensions; null means the list has not been built yet.
        /// </summary>
        List<DimensionModule> _dimensions = null;
        public override List<DimensionModule> Dimensions
        {
            get
            {
                // Built once per instance, so later reads share one list, and an import still null
                // at the first read stays null in it.
                if (_dimensions == null)
                {
                    // Adds 35 entries: 2 base dimensions, 20 numbered ones, 9 manufacturing ones,
                    // 3 Help entries and DateTool, in that order.
                    _dimensions = new List<DimensionModule>();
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
                    _dimensions.Add(Location);
                    _dimensions.Add(Composition);
                    _dimensions.Add(Consumption);
                    _dimensions.Add(Item);
                    _dimensions.Add(ProductionOrder);
                    _dimensions.Add(Scrap);
                    _dimensions.Add(Stop);
                    _dimensions.Add(Subcontracting);

                    // The Help entries and DateTool appear in the list but are not consulted by
                    // IsModuleDeployed.
                    _dimensions.Add(HelpLedgerEntryDimension);
                    _dimensions.Add(HelpProductionDocumentDimension);
                    _dimensions.Add(HelpDimensionSetEntry);

                    _dimensions.Add(DateTool);
                }

                return _dimensions;
            }
        }

        #region Dimenzije
        /// <summary>
        /// MEF fills each property in this region with a matching export during composition;
        /// Dimensions and IsModuleDeployed read them without null checks.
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

        /// <summary>
        /// Dimension9 through Dimension20 are read only by Dimensions, not by the deployment check.
        /// </summary>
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
        public DimLocation Location { get; set; }

        [Import]
        public DimComposition Composition { get; set; }

        [Import]
        public DimConsumption Consumption { get; set; }

        [Import]
        public DimItem Item { get; set; }

        [Import]
        public DimProductionOrder ProductionOrder { get; set; }

        [Import]
        public DimScrap Scrap { get; set; }

        [Import]
        public DimStop Stop { get; set; }

        [Import]
        public DimSubcontracting Subcontracting { get; set; }

        /// <summary>
        /// These three Help types are imported like the dimensions and stored in the same
        /// DimensionModule list.
        /// </summary>
        [Import]
        public HelpLedgerEntryDimension HelpLedgerEntryDimension { get; set; }

        [Import]
        public HelpProductionDocumentDimension HelpProductionDocumentDimension { get; set; }

        [Import]
        public HelpDimensionSetEntry HelpDimensionSetEntry { get; set; }

        [Import]
        public DimDateTool DateTool { get; set; }

        #endregion

    }
}
