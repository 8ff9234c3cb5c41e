/*
 * Registers the buying group dimension module with the host. Metadata and a MEF export expose it,
 * and the constructor sets its flow, analysis and translation files and its namespace. The
 * overrides are fixed except for the color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 159 sits next to the brand's 158 and the collection's 160.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimPebblestoneBuyingGroup", ModuleID = "159", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimPebblestoneBuyingGroup : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimPebblestoneBuyingGroup()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Pebblestone_Buying_Group.";
            AnalysisFile = "BuyingGroup.xml";
            // The last assignment; friendlyName is not set here and keeps its base-class value.
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "Pebblestone Buying Group";
            }
        }

        /// <summary>
        /// Constant false on every call.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
