/*
 * Builds the inventory cube as a composable data module. The MEF container sets each [Import]
 * property to a dimension instance, and Dimensions gathers those instances into one ordered list.
 * The constructor fills in the file names and namespace string held by the CubeModule base, while
 * Description, Name and ModuleColor supply display values. Dimensions builds its list once and
 * caches it in _dimensions, so it should be read only after composition has set the imports.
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
    /// Registers the class under module ID 43 as a CubeModule with data instance type. [Export]
    /// makes the class available to the composition container, which fills its imports when it
    /// creates the instance.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeInventory", ModuleID = "43", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Data)]
    [Export]
    public class CubeInventory : CubeModule
    {
        #region Private Fields
        /// <summary>
        /// Backing store for ModuleColor. It starts at DarkBlue, and each instance keeps its own
        /// value after a set.
        /// </summary>
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;
        #endregion Private Fields

        #region Constructors
        /// <summary>
        /// Only assigns the base-class file and namespace settings. No dimension is touched here
        /// because the [Import] properties are still unset while the constructor runs.
        /// </summary>
        public CubeInventory()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";

            ModuleNamespace = "RenveRex.Module.Nav.Cubes.Inventory.";

            AnalysisFile = "CubeInventory.xml";
            TranslationOptionsFile = "";
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Looked up from ResourceMessages with the NAV_INVENTORY key on every read rather than
        /// stored.
        /// </summary>
        public override string Description { get { return ResourceMessages.PackageDescription("NAV_INVENTORY"); } }
        public override string Name {  get { return "Inventory"; } }
        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Returns null on every read, so this cube supplies no deployment flow object.
        /// </summary>
        public override DeploymentFlowObject DeploymentFlow
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Always returns null, so a caller never gets a true or false answer from this cube.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;                   
        }

        /// <summary>
        /// Cache for Dimensions, which stays null until the first read of that property.
        /// </summary>
        private List<DimensionModule> _dimensions = null;
        public override List<DimensionModule> Dimensions
        {
            get
            {
                // The first read builds the list, and every later read returns that same list
                // object. Items a caller adds or removes therefore persist, and an import
                // reassigned after the first read is not picked up.
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();                                                                                              

                    // Callers see the dimensions in the order of these Add calls. There are 32
                    // business dimensions through InventoryPostingGroup, then three Help entries,
                    // then DateTool and ItemVariant, for 37 in all. An import left unset at the
                    // first read would be stored as a null entry, since List.Add accepts null.
                    _dimensions.Add(Company);
                    _dimensions.Add(Date);
                    _dimensions.Add(DocumentInventory);
                    _dimensions.Add(GeneralBusinessPostingGroup);
                    _dimensions.Add(GeneralProductPostingGroup);
                    _dimensions.Add(DimDimension1);
                    _dimensions.Add(DimDimension2);
                    _dimensions.Add(DimDimension3);
                    _dimensions.Add(DimDimension4);
                    _dimensions.Add(DimDimension5);
                    _dimensions.Add(DimDimension6);
                    _dimensions.Add(DimDimension7);
                    _dimensions.Add(DimDimension8);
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
                    _dimensions.Add(DimItem);
                    _dimensions.Add(DimItemLedgerEntryType);
                    _dimensions.Add(DimLocation);
                    _dimensions.Add(DimReasonCode);
                    _dimensions.Add(DimSourceCode);
                    _dimensions.Add(DimType);
                    _dimensions.Add(InventoryPostingGroup);

                    // The Help dimensions share the same list as the ordinary ones, placed after
                    // InventoryPostingGroup.
                    _dimensions.Add(HelpLedgerEntryDimension);
                    _dimensions.Add(HelpDocumentDimension);
                    _dimensions.Add(HelpDimensionSetEntry);

                    _dimensions.Add(DateTool);
                    _dimensions.Add(ItemVariant);
                }

                return _dimensions;
            }
        }
        #endregion Public Properties

        #region Imports
        /// <summary>
        /// The MEF container sets each [Import] below after construction, and composition fails if
        /// one cannot be satisfied. Dimensions reads these properties, so composition must finish
        /// before that property is first used.
        /// </summary>
        [Import]
        public DimDate Date
        { get; set; }

        [Import]
        public DimCompany Company
        { get; set; }

        [Import]
        public DimDocumentInventory DocumentInventory
        { get; set; }

        [Import]
        public DimGeneralBusinessPostingGroup GeneralBusinessPostingGroup
        { get; set; }

        [Import]
        public DimGeneralProductPostingGroup GeneralProductPostingGroup
        { get; set; }

        [Import]
        public DimDimension1 DimDimension1
        { get; set; }

        [Import]
        public DimDimension2 DimDimension2
        { get; set; }

        [Import]
        public DimDimension3 DimDimension3
        { get; set; }

        [Import]
        public DimDimension4 DimDimension4
        { get; set; }

        [Import]
        public DimDimension5 DimDimension5
        { get; set; }

        [Import]
        public DimDimension6 DimDimension6
        { get; set; }

        [Import]
        public DimDimension7 DimDimension7
        { get; set; }

        [Import]
        public DimDimension8 DimDimension8
        { get; set; }

        /// <summary>
        /// From here the property names drop the Dim prefix while the types keep the DimDimensionN
        /// pattern. Dimensions adds them in the same 9 to 20 sequence.
        /// </summary>
        [Import]
        public DimDimension9 Dimension9
        { get; set; }

        [Import]
        public DimDimension10 Dimension10
        { get; set; }

        [Import]
        public DimDimension11 Dimension11
        { get; set; }

        [Import]
        public DimDimension12 Dimension12
        { get; set; }

        [Import]
        public DimDimension13 Dimension13
        { get; set; }

        [Import]
        public DimDimension14 Dimension14
        { get; set; }

        [Import]
        public DimDimension15 Dimension15
        { get; set; }

        [Import]
        public DimDimension16 Dimension16
        { get; set; }

        [Import]
        public DimDimension17 Dimension17
        { get; set; }

        [Import]
        public DimDimension18 Dimension18
        { get; set; }

        [Import]
        public DimDimension19 Dimension19
        { get; set; }

        [Import]
        public DimDimension20 Dimension20
        { get; set; }

        [Import]
        public DimItem DimItem
        { get; set; }

        [Import]
        public DimItemLedgerEntryType DimItemLedgerEntryType
        { get; set; }

        [Import]
        public DimLocation DimLocation
        { get; set; }

        [Import]
        public DimReasonCode DimReasonCode
        { get; set; }

        [Import]
        public DimSourceCode DimSourceCode
        { get; set; }

        [Import]
        public DimType DimType
        { get; set; }

        [Import]
        public DimInventoryPostingGroup InventoryPostingGroup
        { get; set; }

        [Import]
        public HelpLedgerEntryDimension HelpLedgerEntryDimension
        { get; set; }

        [Import]
        public HelpDocumentDimension HelpDocumentDimension
        { get; set; }

        [Import]
        public HelpDimensionSetEntry HelpDimensionSetEntry
        { get; set; }

        [Import]
        public DimDateTool DateTool
        { get; set; }

        [Import]
        public DimItemVariant ItemVariant
        { get; set; }
        #endregion Imports
    }
}
