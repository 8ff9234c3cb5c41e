/*
 * Registers a Location dimension module (ID 29) that is marked editable, and builds its locked
 * structure from stage table 14 alone. SetWizardLockedPropertis locks the table and its Code key
 * and adds Name. It then creates attributes: a combined code-and-name label, Code and Name reused
 * directly, and a country name found by subquery. Finally it indexes the key column.
 */
using System.Windows.Media;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimLocation", ModuleID = "29", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimLocation : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimLocation()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Location.";
            // AnalysisFile is empty here, unlike DimJob, which names its own analysis XML.
            this.AnalysisFile = "";
            this.TranslationOptionsFile = "";

            friendlyName = "Location";
            // This is the only module in this group that sets _isEditable to true.
            this._isEditable = true;
            
        }

        public override string Description { get { return ""; } }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name { get { return "Location"; } }

        public override Color ModuleColor { get { return color; } set { color = value; } }

        public override string AnalyticalObjectId
        {
            get { return "Location"; }
        }

        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            /// table
            WizardLockedStageTable wizardLockedTable = new WizardLockedStageTable(14);
            wizardLockedTable.SetLocked();

            // The third argument is true for this key, where DimJob's key passes false.
            WizardLockedColumn wizardLockedPrimaryKey = new WizardLockedColumn(1, "Code", true, false, false);
            wizardLockedPrimaryKey.SetLocked();
            wizardLockedTable.AddLockedColumn(wizardLockedPrimaryKey);

            WizardLockedColumn wizardLockedName = new WizardLockedColumn(2, "Name", false, true, true);
            wizardLockedTable.AddLockedColumn(wizardLockedName);

            //Analysis
            WizardLockedDimFromTable wizardLockedDimension = new WizardLockedDimFromTable();

            // For Code 'L1' and Name 'Main' the result is 'L1 - Main'. An empty Name gives just
            // 'L1'.
            WizardLockedColumn wizardLocedNoName = new WizardLockedColumn("NoNameDesc", "nvarchar(255)",
                "[Location].Code + ISNULL(' - ' + NULLIF([Location].Name, ''), '')", false);

            WizardLockedDimensionAttribute wizardLockedNoNameAttribut = new WizardLockedDimensionAttribute("Location", wizardLocedNoName);
            wizardLockedDimension.AddLockedAnalyticalAttribute(wizardLockedNoNameAttribut);

            // Code and Name become attributes by setting UseOnAnalysis on the table columns
            // themselves, so no computed copy is made.
            wizardLockedPrimaryKey.UseOnAnalysis = true;
            WizardLockedDimensionAttribute wizardLockedCodeAttribut = new WizardLockedDimensionAttribute("Code", wizardLockedPrimaryKey);
            wizardLockedDimension.AddLockedAnalyticalAttribute(wizardLockedCodeAttribut);

            wizardLockedName.UseOnAnalysis = true;
            WizardLockedDimensionAttribute wizardLockedNameAttribut = new WizardLockedDimensionAttribute("Name", wizardLockedName);
            wizardLockedDimension.AddLockedAnalyticalAttribute(wizardLockedNameAttribut);

            // An empty or NULL CountryCode falls back to the company's CountryName from
            // setup.Company. Otherwise the name comes from stage.Country, matched on code, company
            // and data source. A code with no matching Country row yields NULL from the subquery.
            WizardLockedColumn wizardLockedCountryDesc = new WizardLockedColumn("CountryDesc", "nvarchar(255)",
                "CASE WHEN [Location].CountryCode IS NULL OR [Location].CountryCode = '' THEN (SELECT CountryName FROM setup.Company WHERE CompanyID = [Location].CompanyID AND DataSourceID = [Location].DataSourceID) ELSE (SELECT Name FROM stage.Country WHERE [Location].CountryCode = Code AND CompanyID = [Location].CompanyID AND DataSourceID = [Location].DataSourceID) END", false);

            WizardLockedDimensionAttribute wizardLockedCountryDescAttribut = new WizardLockedDimensionAttribute("Country Code", wizardLockedCountryDesc);
            wizardLockedDimension.AddLockedAnalyticalAttribute(wizardLockedCountryDescAttribut);

            wizardLockedDimension.AddLockedTable(wizardLockedTable);

            // The index uses the same locked Code column that was added to the table.
            wizardLockedDimension.AddLockedIndex(wizardLockedPrimaryKey);

            return wizardLockedDimension;
        }
    }
}
