/*
 * Provides the customer dimension module for the module host through attribute metadata and a MEF
 * export. The constructor sets its XML files, namespace and friendly name, which matches the Name
 * property. The overrides return constants and hold a changeable color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 173 sits apart from the other IDs in this set, just before the store's 174.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimPebblestoneCustomer", ModuleID = "173", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimPebblestoneCustomer : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimPebblestoneCustomer()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Pebblestone_Customer.";
            // Its analysis file carries a prefix, unlike the bare analysis file names the other
            // modules in this namespace use.
            AnalysisFile = "PebblestoneCustomer.xml";
            TranslationOptionsFile = "";
            friendlyName = "Pebblestone Customer";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "Pebblestone Customer";
            }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
