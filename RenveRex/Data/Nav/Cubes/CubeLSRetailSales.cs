/*
 * Describes the LSRetail Sales cube as an MEF-exported CubeModule built on four imported
 * dimensions: customer, item, location and date. The constructor sets its file names and
 * namespace, and Dimensions collects the four imports into a list on the first read and reuses it
 * after that. MergeWith returns a second imported CubeLSRetailSales.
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
    /// Same registration pattern as the Purchase cube, with its own module name and ID string.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeLSRetailSales", ModuleID = "198", ModuleType = typeof(CubeModule))]
    [Export]
    public class CubeLSRetailSales : CubeModule
    {
        public CubeLSRetailSales()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes._011_01_LSRetail_Sales.";
            this.AnalysisFile = "Sales.xml";

            this.TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ResourceMessages.PackageDescription("NAV_LSSALES"); }
        }

        public override string Name
        {
            get { return "LSRetail Sales"; }
        }

        Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override bool? IsModuleDeployed()
        {
            // Returns null and does not ask any dimension whether it is deployed.
            return null;
        }

        public override DeploymentFlowObject DeploymentFlow
        {
            get { return null; }
        }

        List<DimensionModule> _dimensions = null;
        public override List<DimensionModule> Dimensions
        {
            get
            {
                // Runs once per instance; the imports must already be set by composition, or nulls
                // are cached in the list.
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();
                    // Adds customer first, then the item, location and date dimensions that the
                    // Purchase cube also uses.
                    _dimensions.Add(LSRetailCustomer);
                    _dimensions.Add(LSRetailItem);
                    _dimensions.Add(LSRetailLocation);
                    _dimensions.Add(LSRetailDate);
                }

                return _dimensions;
            }
        }

        #region Dimenzije
        /// <summary>
        /// MEF sets each of these from a matching export when it composes the cube.
        /// </summary>
        [Import]
        public DimLSRetailCustomer LSRetailCustomer { get; set; }

        [Import]
        public DimLSRetailItem LSRetailItem { get; set; }

        [Import]
        public DimLSRetailLocation LSRetailLocation { get; set; }

        [Import]
        public DimLSRetailDate LSRetailDate { get; set; }


        #endregion

        /// <summary>
        /// Returns the Sales import, which is typed as this same class, so the merge target is
        /// whatever CubeLSRetailSales export MEF provides.
        /// </summary>
        public override CubeModule MergeWith
        {
            get { return Sales; }
        }

        [Import]
        public CubeLSRetailSales Sales { get; set; }
    }
}
