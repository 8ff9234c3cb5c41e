/*
 * Declares an inventory aging dimension module that a MEF container can find through its Export
 * attribute, with its ModuleUsage metadata giving the name, the ID 333 and the TransactionFact
 * instance type. The constructor fills in the flow, analysis and namespace settings inherited from
 * DimensionModule. The overrides then supply a fixed display name, a settable colour, a deployment
 * status and a table set.
 */
namespace RenveRex.Data.AX.Dimensions
{
    using RenveRex.Data.Module;
    using System.Windows.Media;

    /// <summary>
    /// Declaration of <b>DimInventoryAging</b>.
    /// </summary>
    /// <remarks>
    /// <para class="Properties Table">
    /// <span style="font-weight: bold;">Module Properties</span>
    /// <table>
    /// <tbody>
    /// <tr>
    /// <th>Name</th>
    /// <th>ModuleName</th>
    /// <th>ModuleID</th>
    /// <th>InstanceType</th>
    /// </tr>
    /// <tr>
    /// <td>DimInventoryAging</td>
    /// <td>DimInventoryAging</td>
    /// <td>333</td>
    /// <td>TransactionFact</td>
    /// </tr>
    /// </tbody>
    /// </table>
    /// </para>
    /// </remarks>
    [ModuleUsage(ModuleName = "DimInventoryAging", ModuleID = "333", InstanceType = InstanceType.TransactionFact, ModuleType = typeof(DimensionModule))]
    [System.ComponentModel.Composition.Export()]
    public class DimInventoryAging : DimensionModule
    {
        #region Members

        /// <summary>
        /// Backing store for ModuleColor; each new instance starts as DarkBlue, and only the
        /// property setter changes it.
        /// </summary>
        private Color color = Colors.DarkBlue;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DimInventoryAging"/> class.
        /// </summary>
        public DimInventoryAging()
        {
            // Each instance sets these four settings once here, and nothing else in this class
            // writes them afterwards.
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Inventory_Aging.";
            this.AnalysisFile = "InventoryAging.xml";
        }
        #endregion

        #region Properties

        public override string Description
        {
            get
            {
                return "";
            }
        }
        public override string Name
        {
            get
            {
                return "Inventory Aging";
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Always returns false and never null, so any caller that tests this nullable result
        /// treats the module as not deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        #endregion


        #region Color Handling
        public override Color ModuleColor
        {
            get
            {
                return this.color;
            }

            // Stores the value as given; this class neither checks it nor raises any notification
            // when it changes.
            set
            {
                this.color = value;
            }
        }
        #endregion

        #region Tables & Analysis
        /// <summary>
        /// Creates a new TablesColumns object on every call, so two callers never share the same
        /// instance.
        /// </summary>
        public override RenveRex.Model.Modules.TablesColumns.TablesColumns GetModuleTables()
        {
            return new Model.Modules.TablesColumns.TablesColumns();
        }
        #endregion

    }
}
