/*
 * Defines the tender dimension module for the module host. Attribute metadata and a MEF export
 * register it, and the constructor sets its flow, analysis and translation XML files and its
 * namespace. The overrides are fixed except for the color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 193 is unique in this set and follows the store plan's 192.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailTender", ModuleID = "193", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailTender : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailTender()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The namespace string keeps its trailing dot, as in every module here.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Tender.";
            AnalysisFile = "LSRetailTender.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail Tender";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail Tender";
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
