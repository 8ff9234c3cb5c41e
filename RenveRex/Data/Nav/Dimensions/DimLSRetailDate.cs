/*
 * Registers the LS Retail Date dimension module (ID 175) for MEF composition. Its constructor also
 * sets a TabularAnalysisFile next to the usual analysis file. It defines no locked structure,
 * GetModuleTables returns an empty set, and IsModuleDeployed always reports false.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimLSRetailDate", ModuleID = "175", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimLSRetailDate : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimLSRetailDate()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Date.";
            this.AnalysisFile = "LSRetailDate.xml";
            this.TranslationOptionsFile = "";

            friendlyName = "LS Retail Date";
            // This is set only in this module, and it names a separate analysis file for tabular
            // use next to AnalysisFile.
            this.TabularAnalysisFile = "LSRetailTabularDate.xml";
        }

        public override string Description { get { return ""; } }

        /// <summary>
        /// Name keeps its space, "LSRetail Date", while the attribute's ModuleName is
        /// "DimLSRetailDate"; the two are separate strings.
        /// </summary>
        public override string Name { get { return "LSRetail Date"; } }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor { get { return color; } set { color = value; } }

        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
