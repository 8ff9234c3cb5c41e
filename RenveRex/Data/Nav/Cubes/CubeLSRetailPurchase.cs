/*
 * Describes the LSRetail Purchase cube as an MEF-exported CubeModule with three imported
 * dimensions: item, location and date. The constructor sets its file names and namespace, and
 * Dimensions caches the three imports in a list the first time it is read. MergeWith returns
 * another imported CubeLSRetailPurchase.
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
    /// Export also makes this class a candidate for the Purchase import declared below.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeLSRetailPurchase", ModuleID = "197", ModuleType = typeof(CubeModule))]
    [Export]
    public class CubeLSRetailPurchase : CubeModule
    {
        public CubeLSRetailPurchase()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes._011_01_LSRetail_Purchase.";
            this.AnalysisFile = "Purchase.xml";

            this.TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ResourceMessages.PackageDescription("NAV_LSPURCHASE"); }
        }

        public override string Name
        {
            get { return "LSRetail Purchase"; }
        }

        Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override bool? IsModuleDeployed()
        {
            // Returns null without checking any dimension.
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
                // Built only on the first read; an import that is still null at that moment stays
                // null in the cached list.
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();
                    // Order is item, location, date, so callers get the dimensions in that order.
                    _dimensions.Add(LSRetailItem);
                    _dimensions.Add(LSRetailLocation);
                    _dimensions.Add(LSRetailDate);
                }

                return _dimensions;
            }
        }

        [Import]
        public DimLSRetailDate LSRetailDate { get; set; }

        [Import]
        public DimLSRetailItem LSRetailItem { get; set; }

        [Import]
        public DimLSRetailLocation LSRetailLocation { get; set; }

        /// <summary>
        /// Returns the Purchase import, whose type is this same class, so the merge target is
        /// whichever CubeLSRetailPurchase export the container supplies.
        /// </summary>
        public override CubeModule MergeWith
        {
            get { return Purchase; }
        }

        [Import]
        public CubeLSRetailPurchase Purchase { get; set; }       
    }
}
