/*
 * Registers the Employee dimension as a MEF-exported module, points its inherited settings at its
 * XML files and namespace, and builds the locked wizard structure for it.
 * SetWizardLocked60Propertis creates two stage tables and joins them. It then exposes a code, a
 * name and a combined label as dimension attributes and indexes the code. The Code column object
 * is shared by an attribute and by the index, so it is created before both.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// ModuleUsage tags the class with module ID "80" as a standard-instance DimensionModule, and
    /// Export lets MEF composition discover it; each module in this folder carries its own ID.
    /// </summary>
    [ModuleUsage(ModuleName = "DimEmployee",
                 ModuleID = "80",
                 InstanceType = InstanceType.StandardInstance,
                 ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimEmployee : DimensionModule
    {
        /// <summary>
        /// Each instance starts DarkBlue; the ModuleColor setter replaces it for this instance
        /// only.
        /// </summary>
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Sets inherited properties to the shared flow files, this module's analysis file and its
        /// namespace prefix, which keeps its trailing dot as written.
        /// </summary>
        public DimEmployee()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Employee.";
            AnalysisFile = "Employee.xml";
            TranslationOptionsFile = "";
        }

        public override string Description => "";

        public override string Name
        {
            get
            {
                return "Employee";
            }
        }
        #region Panel UI

        /// <summary>
        /// Returns false unconditionally, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Returns the same "Employee" text as Name.
        /// </summary>
        public override string AnalyticalObjectId { get => "Employee"; }
        #endregion

        /// <summary>
        /// Creates new objects on every call, so each caller gets its own structure: a worker table
        /// (5116) with WorkerID and Code columns, a party table (2303) with a Name column and an
        /// inner-join relation, then the dimension with three attributes, both tables and an index
        /// on Code.
        /// </summary>
        public override Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable SetWizardLocked60Propertis()
        {
            // table
            var workerTable = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedStageTable(5116);

            // table column            
            var wizardLockedColumn6 = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn(65534, "WorkerID", true, false, false);
            // WorkerID is deselected on analysis but still added to the table; its number 65534
            // reappears in the join condition below.
            wizardLockedColumn6.DeselectOnAnalysis();
            workerTable.AddLockedColumn(wizardLockedColumn6);

            // table column
            var wizardLockedColumn7 = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn(11, "Code", true, false, false);
            workerTable.AddLockedColumn(wizardLockedColumn7);

            // table
            var dirPartyTable = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedStageTable(2303);
            // The party table, its Name column and its relation are each marked unlocked, while
            // the worker table and its columns are left as constructed.
            dirPartyTable.SetUnlocked();

            // table column
            var wizardLockedColumn8 = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn(5, "Name", false, true, true);
            wizardLockedColumn8.SetUnlocked();
            dirPartyTable.AddLockedColumn(wizardLockedColumn8);

            // table columns relations
            var wizardLockedRelation2 = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedRelation(5116, Model.Enums.JoinType.Inner);
            // The relation names 5116, the worker table's number, and the condition names 65534,
            // the WorkerID column's number, linking party rows to worker rows; being an inner
            // join, only matching pairs are kept.
            wizardLockedRelation2.AddLockedRelatedFieldCondition(65534, 1);
            wizardLockedRelation2.SetUnlocked();
            dirPartyTable.AddLockedTableRelation(wizardLockedRelation2);

            // dim
            var wizardLockedDim = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable();

            // dim attrs
            var wizardLockedAttribute1 = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[HCMWORKER].PERSONNELNUMBER + ISNULL(' - ' + NULLIF([DIRPARTYTABLE].NAME, ''), '')", false);
            // The label comes from the SQL expression: personnel number E01 with name ABC gives
            // "E01 - ABC". With an empty name, NULLIF gives NULL, ' - ' + NULL stays NULL under
            // default null concatenation, and ISNULL turns that into an empty string, leaving just
            // "E01". The attribute is labelled "Dim Sales Person" as written.
            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute wizardLockedDimensionAttribute2 = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute("Dim Sales Person", wizardLockedAttribute1);
            wizardLockedDim.AddLockedAnalyticalAttribute(wizardLockedDimensionAttribute2);

            // dim attrs
            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute dim1Code = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute("Code", wizardLockedColumn7);
            // This attribute and the index added below share wizardLockedColumn7, so a change to
            // that column affects both.
            wizardLockedDim.AddLockedAnalyticalAttribute(dim1Code);

            // dim attrs
            Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute dim1Name = new Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute("Name", wizardLockedColumn8);
            wizardLockedDim.AddLockedAnalyticalAttribute(dim1Name);

            // dim tables
            wizardLockedDim.AddLockedTable(workerTable);
            // Tables are added worker first, then party, the table that holds the relation.
            wizardLockedDim.AddLockedTable(dirPartyTable);
            wizardLockedDim.AddLockedIndex(wizardLockedColumn7);

            // The returned dimension carries three attributes: the combined label, Code and Name.
            return wizardLockedDim;
        }
    }
}
