/*
 * Defines the brand dimension module. Attribute metadata and a MEF export register it, and the
 * constructor sets its files and namespace. The overrides give fixed values and a changeable
 * color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 158 falls in the 157–161 range shared with the purchase order history, buying group,
    /// collection and sales order history modules.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimPebblestoneBrand", ModuleID = "158", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimPebblestoneBrand : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimPebblestoneBrand()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Pebblestone_Brand.";
            AnalysisFile = "Brand.xml";
            // The constructor assigns no friendlyName, so it keeps whatever value the base class
            // gives it.
            TranslationOptionsFile = ""; 
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "Pebblestone Brand";
            }
        }

        /// <summary>
        /// Returns false on every call.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
