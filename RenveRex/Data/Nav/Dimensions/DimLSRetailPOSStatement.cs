/*
 * Declares the POS statement dimension module: registration metadata, a MEF export, and
 * constructor-set file names and namespace. The overrides return fixed text, a false deployment
 * flag and a color held in a field.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 186 is skipped by 187, which no module in this set uses, before the sales type takes 188.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailPOSStatement", ModuleID = "186", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailPOSStatement : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailPOSStatement()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // Ends in a dot, like every namespace string in these modules.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_POS_Statement.";
            AnalysisFile = "LSRetailPOSStatement.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail POS Statement";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail POS Statement";
            }
        }

        /// <summary>
        /// Always answers false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
