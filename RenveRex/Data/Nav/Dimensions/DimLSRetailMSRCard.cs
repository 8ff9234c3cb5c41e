/*
 * Declares the MSR card dimension module: attribute metadata for registration, a MEF export for
 * discovery, and constructor-set file names and namespace. It has no behaviour beyond returning
 * constants and holding one color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 182 sits between the loyalty scheme (181) and the POS discount type (183), and no other
    /// module in this set uses it.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailMSRCard", ModuleID = "182", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailMSRCard : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailMSRCard()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // Ends with a dot, like every ModuleNamespace here, so appended names need no
            // separator.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_MSR_Card.";
            AnalysisFile = "LSRetailMSRCard.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail MSR Card";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail MSR Card";
            }
        }

        /// <summary>
        /// Returns false unconditionally, so any check on deployment state sees this module as not
        /// deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
