/*
 * Registers a dimension module with the host and gives its fixed settings. The attribute supplies
 * the module name, the ID and the kind, and the MEF Export lets a composition container find the
 * class. The constructor names the XML files and the resource namespace. The overrides return a
 * constant name, deployment state and table set, plus a color that can be changed.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// The ModuleName here is the bare class name, while the Name property below returns a
    /// different string, so the two are kept in step by hand.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailLocation", ModuleID = "180", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailLocation : PF.DimensionModule
    {

        /// <summary>
        /// Backs ModuleColor, so each instance starts dark blue and a set changes only that
        /// instance.
        /// </summary>
        private Color color = Colors.DarkBlue;


        public DimLSRetailLocation()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The trailing dot means that any text appended to this string follows it with no
            // separator.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Location.";
            AnalysisFile = "LSRetailLocation.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail Location";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetailLocation";
            }
        }

        /// <summary>
        /// Always false and never null, whatever state the deployment is actually in.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }
        /// <summary>
        /// Builds a new TablesColumns on each call, so no two callers share or change one instance.
        /// </summary>
        public override TC.TablesColumns GetModuleTables()
        {

            return new TC.TablesColumns();
        }
    }
}
