namespace RenveRex.Data.AX.Dimensions
{
    using RenveRex.Data.Module;
    using System.Windows.Media;

    /// <summary>
    /// Declaration of <b>DimInventorySize</b>.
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
    /// <td>DimInventorySize</td>
    /// <td>DimInventorySize</td>
    /// <td>325</td>
    /// <td>TransactionFact</td>
    /// </tr>
    /// </tbody>
    /// </table>
    /// </para>
    /// </remarks>
    [ModuleUsage(ModuleName = "DimInventorySize", ModuleID = "325", InstanceType = InstanceType.TransactionFact, ModuleType = typeof(DimensionModule))]
    [System.ComponentModel.Composition.Export()]
    public class DimInventorySize : DimensionModule
    {
        #region Members

        /// <summary>
        /// Per-instance colour; every new instance starts at DarkBlue until ModuleColor is set.
        /// </summary>
        private Color color = Colors.DarkBlue;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DimInventorySize"/> class.
        /// </summary>
        public DimInventorySize()
        {
            // Shared file names across inventory modules; the namespace below tells them apart.
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            // Trailing dot lets a file name be appended to form the resource name.
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Inventory_Size.";
            this.AnalysisFile = "InventorySize.xml";
            // Empty rather than left unset, so no translation options file is named.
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
        /// Always false, so the module always reports not deployed and never returns null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                // Display name without a space, distinct from the ModuleName "DimInventorySize".
                return "InventorySize";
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
