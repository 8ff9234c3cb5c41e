/*
 * Registers the POS contact customer dimension with the module host through usage metadata and a
 * MEF export. The constructor records which flow, analysis and translation XML files and which
 * namespace apply. The overrides give a constant name, an empty description, a false deployment
 * state and a changeable color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 213 is the highest in this set and falls outside the 180s run that most LS Retail modules
    /// use.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailPOSContactCustomer", ModuleID = "213", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailPOSContactCustomer : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailPOSContactCustomer()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_POS_Contact_Customer.";
            AnalysisFile = "LSRetailPOSContactCustomer.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail POS Contact Customer";
        }

        /// <summary>
        /// Always an empty string, so nothing descriptive is shown for this module.
        /// </summary>
        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail POS Contact Customer";
            }
        }

        /// <summary>
        /// Fixed at false, so this module never reports null for an unknown state.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
