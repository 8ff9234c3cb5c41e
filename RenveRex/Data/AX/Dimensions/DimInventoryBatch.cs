namespace RenveRex.Data.AX.Dimensions
{
    using RenveRex.Data.Module;
    using System.Windows.Media;

    /// <summary>
    /// Declaration of <b>DimInventoryBatch</b>.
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
    /// <td>DimInventoryBatch</td>
    /// <td>DimInventoryBatch</td>
    /// <td>323</td>
    /// <td>TransactionFact</td>
    /// </tr>
    /// </tbody>
    /// </table>
    /// </para>
    /// </remarks>
    [ModuleUsage(ModuleName = "DimInventoryBatch", ModuleID = "323", InstanceType = InstanceType.TransactionFact, ModuleType = typeof(DimensionModule))]
    [System.ComponentModel.Composition.Export()]
    public class DimInventoryBatch : DimensionModule
    {
        #region Members

        /// <summary>
        /// Per-instance colour; every new instance starts at DarkBlue until ModuleColor is set.
        /// </summary>
        private Color color = Colors.DarkBlue;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DimInventoryBatch"/> class.
        /// </summary>
        public DimInventoryBatch()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            // Trailing dot lets a file name be appended directly to form the resource name.
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Inventory_Batch.";
            // Analysis file is the only name unique to this module; deployment and process files
            // are shared and resolved through the namespace above.
            this.AnalysisFile = "InventoryBatch.xml";
            // Set to empty rather than left at the base value, so no translation options file is
            // named.
            this.TranslationOptionsFile = "";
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
        /// <summary>
        /// Always false, so the module is always reported as not deployed; null is never returned.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                // Display name without a space, distinct from the ModuleName "DimInventoryBatch".
                return "InventoryBatch";
            }
        }
        #endregion


        #region Color Handling
        public override Color ModuleColor
        {
            get
            {
                return this.color;
            }

            set
            {
                this.color = value;
            }
        }
        #endregion

    }
}
