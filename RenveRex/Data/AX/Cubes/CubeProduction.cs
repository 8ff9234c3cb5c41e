/*
 * Defines the production cube as a composable CubeModule registered for the Axapta instance type.
 * The constructor sets the file names and module namespace, and the properties give a fixed name,
 * a description taken from resources and a colour that callers can change. The container injects
 * 37 dimension modules into import properties. Dimensions offers all of them to AddDimension in a
 * fixed order once per data source version, and returns an empty list when the current version is
 * "*" or empty. No deployment flow or deployed state is supplied.
 */
using System.Collections.Generic;
using RenveRex.Data.Module;
using System.Windows.Media;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Data.AX.Dimensions;
using RenveRex.Utility;

namespace RenveRex.Data.AX.Cubes
{
    /// <summary>
    /// Cube Production Module.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeProduction", ModuleID = "118", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Axapta)]
    [Export]
    public class CubeProduction : CubeModule
    {
        #region FIELDS
        /// <summary>
        /// Holds the cube colour per instance; it starts as dark blue until ModuleColor is set.
        /// </summary>
        private Color color = Colors.DarkBlue;
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Initializes a new instance of the CubeProduction class.
        /// </summary>
        public CubeProduction()
        {
            // The deployment and process file names match those of the other cube, while the
            // namespace and analysis file are specific to production.
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Cubes.Production.";
            AnalysisFile = "CubeProduction.xml";
            TranslationOptionsFile = "";
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Gets the cub description.
        /// </summary>
        public override string Description
        {
            // The description is looked up under the "AX_PRODUCTION" key each time the property is
            // read, so it is never cached here.
            get { return ResourceMessages.PackageDescription("AX_PRODUCTION"); }
        }

        /// <summary>
        /// Gets the cube name.
        /// </summary>
        public override string Name
        {
            // The display name is a fixed literal and does not go through the resource lookup used
            // by Description.
            get { return "Production"; }
        }

        /// <summary>
        /// Gets or sets the cube color.
        /// </summary>
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// understands the deployment of the module
        /// </summary>
        public override DeploymentFlowObject DeploymentFlow
        {
            // Always returns null, so this cube supplies no deployment flow object.
            get { return null; }
        }

        /// <summary>
        /// Returns null instead of true or false for every call.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }

        /// <summary>
        /// Overwritten on each get of Dimensions, so it only holds the latest list built.
        /// </summary>
        private List<DimensionModule> _dimensions = null;
        public override List<DimensionModule> Dimensions
        {
            get
            {
                // Each read starts from an empty list, so two reads return separate lists, and a
                // caller that edits one does not affect the next.
                _dimensions = new List<DimensionModule>();
                // When the current version is "*" or an empty string, the empty list is returned
                // without calling AddDimension.
                if (DataVersion.DataSourceVersion == "*" || DataVersion.DataSourceVersion == string.Empty)
                    return _dimensions;

                // The body offers the same dimensions for every entry, regardless of which version
                // the entry names. With 2 entries, AddDimension is called 2 × 37 = 74 times, and
                // what the list holds depends on how AddDimension handles repeats.
                foreach (string item in DataVersion.AllDataSourceVersions )
                { 
                        // The first 18 calls cover date, company, currency and the 15 financial
                        // dimensions.
                        AddDimension(_dimensions, Date);
                        AddDimension(_dimensions, Company);
                        AddDimension(_dimensions, Currency);
                        AddDimension(_dimensions, FinancialDimension1);
                        AddDimension(_dimensions, FinancialDimension2);
                        AddDimension(_dimensions, FinancialDimension3);
                        AddDimension(_dimensions, FinancialDimension4);
                        AddDimension(_dimensions, FinancialDimension5);
                        AddDimension(_dimensions, FinancialDimension6);
                        AddDimension(_dimensions, FinancialDimension7);
                        AddDimension(_dimensions, FinancialDimension8);
                        AddDimension(_dimensions, FinancialDimension9);
                        AddDimension(_dimensions, FinancialDimension10);
                        AddDimension(_dimensions, FinancialDimension11);
                        AddDimension(_dimensions, FinancialDimension12);
                        AddDimension(_dimensions, FinancialDimension13);
                        AddDimension(_dimensions, FinancialDimension14);
                        AddDimension(_dimensions, FinancialDimension15);
                        // Next come the inventory group, then vendor, then the composition,
                        // consumption and output dimensions, then the six production ones.
                        AddDimension(_dimensions, Inventory);
                        AddDimension(_dimensions, InventoryBatch);
                        AddDimension(_dimensions, InventorySerial);
                        AddDimension(_dimensions, InventorySize);
                        AddDimension(_dimensions, Vendor);
                        AddDimension(_dimensions, Composition);
                        AddDimension(_dimensions, Consumption);
                        AddDimension(_dimensions, Output);
                        AddDimension(_dimensions, ProductionEmployee);
                        AddDimension(_dimensions, ProductionError);
                        AddDimension(_dimensions, ProductionJob);
                        AddDimension(_dimensions, ProductionOrder);
                        AddDimension(_dimensions, ProductionPool);
                        AddDimension(_dimensions, ProductionRoute);
                        // The three item dimensions, the date tool and the cost group close the
                        // sequence, so the list order is 37 dimensions in exactly this call order.
                        AddDimension(_dimensions, ItemDimension1);
                        AddDimension(_dimensions, ItemDimension2);
                        AddDimension(_dimensions, ItemDimension3);
                        // Unlike the fixed assets cube, which adds the date tool fourth, this cube
                        // adds it near the end, so list positions differ between the two cubes.
                        AddDimension(_dimensions, DateTool);
                        AddDimension(_dimensions, CostGroup);
                }

                return _dimensions;
            }
        }
        #endregion

        /// <summary>
        /// Each import property is filled by MEF during composition and stays null before that, so
        /// Dimensions must not be read before the instance is composed. A missing export for a
        /// plain Import makes composition fail.
        /// </summary>
        [Import]
        public DimCompany Company { get; set; }

        [Import]
        public DimCurrency Currency { get; set; }

        [Import]
        public DimFinancialDimension1 FinancialDimension1 { get; set; }

        [Import]
        public DimFinancialDimension2 FinancialDimension2 { get; set; }

        [Import]
        public DimFinancialDimension3 FinancialDimension3 { get; set; }

        [Import]
        public DimFinancialDimension4 FinancialDimension4 { get; set; }

        [Import]
        public DimFinancialDimension5 FinancialDimension5 { get; set; }

        [Import]
        public DimFinancialDimension6 FinancialDimension6 { get; set; }

        [Import]
        public DimFinancialDimension7 FinancialDimension7 { get; set; }

        [Import]
        public DimFinancialDimension8 FinancialDimension8 { get; set; }

        [Import]
        public DimFinancialDimension9 FinancialDimension9 { get; set; }

        [Import]
        public DimFinancialDimension10 FinancialDimension10 { get; set; }

        [Import]
        public DimFinancialDimension11 FinancialDimension11 { get; set; }

        [Import]
        public DimFinancialDimension12 FinancialDimension12 { get; set; }

        [Import]
        public DimFinancialDimension13 FinancialDimension13 { get; set; }

        [Import]
        public DimFinancialDimension14 FinancialDimension14 { get; set; }

        [Import]
        public DimFinancialDimension15 FinancialDimension15 { get; set; }

        [Import]
        public DimDate Date { get; set; }

        /// <summary>
        /// The property name Inventory is bound to the DimInventoryDimensions type, and the import
        /// matches on that type.
        /// </summary>
        [Import]
        public DimInventoryDimensions Inventory { get; set; }

        [Import]
        public DimInventoryBatch InventoryBatch { get; set; }

        [Import]
        public DimInventorySerial InventorySerial { get; set; }

        [Import]
        public DimInventorySize InventorySize { get; set; }

        [Import]
        public DimVendor Vendor { get; set; }

        [Import]
        public DimComposition Composition { get; set; }

        [Import]
        public DimConsumption Consumption { get; set; }

        [Import]
        public DimOutput Output { get; set; }

        [Import]
        public DimProductionEmployee ProductionEmployee { get; set; }

        [Import]
        public DimProductionError ProductionError { get; set; }

        [Import]
        public DimProductionJob ProductionJob { get; set; }

        [Import]
        public DimProductionOrder ProductionOrder { get; set; }

        [Import]
        public DimProductionPool ProductionPool { get; set; }

        [Import]
        public DimProductionRoute ProductionRoute { get; set; }

        [Import]
        public DimItemDimension1 ItemDimension1 { get; set; }

        [Import]
        public DimItemDimension2 ItemDimension2 { get; set; }

        [Import]
        public DimItemDimension3 ItemDimension3 { get; set; }

        [Import]
        public DimDateTool DateTool { get; set; }
		
        /// <summary>
        /// The cost group import is the last of the 37 imports, matching the last AddDimension
        /// call.
        /// </summary>
        [Import]
        public DimCostGroup CostGroup { get; set; }

    }
}
