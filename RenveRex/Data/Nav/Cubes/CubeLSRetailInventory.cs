/*
 * Builds the LS Retail inventory cube as an exported data module. Its three [Import] dimension
 * properties are combined by Dimensions into a cached list. It also imports a
 * CubeLSRetailInventory instance and returns it as the CubeModule result of MergeWith.
 * DeploymentFlow and IsModuleDeployed both return null.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Cubes
{
    /// <summary>
    /// Registers the class under module ID 195 as a data-instance CubeModule exported to the
    /// composition container.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeLSRetailInventory", ModuleID = "195", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Data)]
    [Export]
    public class CubeLSRetailInventory : CubeModule
    {
        #region Private Fields
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;
        #endregion Private Fields

        #region Constructors
        /// <summary>
        /// Sets only the base-class file and namespace values, before the container assigns any
        /// import.
        /// </summary>
        public CubeLSRetailInventory()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";

            ModuleNamespace = "RenveRex.Module.Nav.Cubes._011_01_LSRetail_Inventory.";

            AnalysisFile = "Inventory.xml";
            TranslationOptionsFile = "";
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Looked up from ResourceMessages with the NAV_LSINVENTORY key on each read.
        /// </summary>
        public override string Description { get { return ResourceMessages.PackageDescription("NAV_LSINVENTORY"); } }
        public override string Name { get { return "LSRetail Inventory"; } }
        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Always returns null, so this cube gives no deployed or not-deployed answer.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;            
        }
        public override DeploymentFlowObject DeploymentFlow
        {
            get { return null; }
        }

        private List<DimensionModule> _dimensions = null;
        public override List<DimensionModule> Dimensions
        {
            get
            {
                // The list is built once, on the first read, as Item, Location, Date, and the same
                // object is returned afterwards. The first read must come after composition, or
                // unset imports stay in it as null entries.
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();

                    _dimensions.Add(LSRetailItem);
                    _dimensions.Add(LSRetailLocation);
                    _dimensions.Add(LSRetailDate);                    
                }

                return _dimensions;
            }
        }

        /// <summary>
        /// Returns whatever the container set on Inventory, typed as CubeModule. The result is null
        /// until composition sets that property.
        /// </summary>
        public override CubeModule MergeWith
        {
            get { return Inventory; }
        }
        #endregion Public Properties

        #region Imports
        [Import]
        public DimLSRetailItem LSRetailItem
        { get; set; }

        [Import]
        public DimLSRetailLocation LSRetailLocation
        { get; set; }

        [Import]
        public DimLSRetailDate LSRetailDate
        { get; set; }

        /// <summary>
        /// This import has the same type as this class, and its only use here is as the MergeWith
        /// result.
        /// </summary>
        [Import]
        public CubeLSRetailInventory Inventory
        { get; set; }
        #endregion Imports
    }
}
