/*
 * Registers the staff dimension module with the host through attribute metadata and a MEF export.
 * The constructor names its XML files and namespace. The overrides give a constant name,
 * description and deployment state, and keep a color field.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Uses ID 190, which follows the specials module's 189.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailStaff", ModuleID = "190", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailStaff : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailStaff()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The dot at the end lets names be appended to it with no separator.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Staff.";
            AnalysisFile = "LSRetailStaff.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail Staff";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail Staff";
            }
        }

        /// <summary>
        /// Returns false whatever has been deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
