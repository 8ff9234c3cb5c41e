/*
 * Defines an exported dimension module that, besides the usual file and namespace settings,
 * supplies a locked wizard definition built in SetWizardLockedPropertis. That method creates two
 * stage tables identified by 1001 and 167, relates the second to the first with a left outer join,
 * and then assembles a WizardLockedDimFromTable. That object holds computed SQL attribute columns,
 * a nine-level hierarchy, both tables and two indexes. Each call builds a new object graph, and
 * the color field is the only state kept on the instance.
 */
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using RenveRex.Model.Modules.TablesColumns;
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimJobTask", ModuleID = "322", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimJobTask : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimJobTask()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Job_Task.";
            this.AnalysisFile = "JobTask.xml";
            this.TranslationOptionsFile = "";

            this.friendlyName = "Job Task";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override string Name
        {
            get
            {
                return "JobTask";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            return (false);
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }

        /// <summary>
        /// Returns the fixed identifier 'Job Task', the same string used for the last hierarchy
        /// level and the JobTaskNoDesc attribute.
        /// </summary>
        public override string AnalyticalObjectId
        {
            get
            {
                return "Job Task";
            }

        }

        /// <summary>
        /// Builds the definition bottom up: tables and columns first, then the relation, then the
        /// container that receives attributes, hierarchy, tables and indexes. The key column
        /// objects created here are reused as index columns, so renaming or renumbering one changes
        /// both places.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            WizardLockedStageTable JobTask_wizardLockedStageTable = new WizardLockedStageTable(1001);

            // SetLocked is called on this table and on the JobNo and JobTaskNo columns only;
            // JobTaskDesc is added without it.
            JobTask_wizardLockedStageTable.SetLocked();


            // Column position 1; the same instance is passed to AddLockedIndex at the end, so it
            // must exist before the index calls.
            WizardLockedColumn JobTask_Fkjob_wizardLockedColumn = new WizardLockedColumn(1, "JobNo", false, false, false);
            JobTask_Fkjob_wizardLockedColumn.SetLocked();

            JobTask_wizardLockedStageTable.AddLockedColumn(JobTask_Fkjob_wizardLockedColumn);

            WizardLockedColumn JobTask_JobTaskNo_wizardLockedColumn = new WizardLockedColumn(2, "JobTaskNo", false, false, false);
            JobTask_JobTaskNo_wizardLockedColumn.SetLocked();

            JobTask_wizardLockedStageTable.AddLockedColumn(JobTask_JobTaskNo_wizardLockedColumn);

            // The third column takes the flags false, true, true, where the two key columns take
            // false three times, and it is left unlocked.
            WizardLockedColumn JobTask_JobTaskDesc_wizardLockedColumn = new WizardLockedColumn(3, "JobTaskDesc", false, true, true);

            JobTask_wizardLockedStageTable.AddLockedColumn(JobTask_JobTaskDesc_wizardLockedColumn);


            // The second stage table is not locked and gets no columns here; it takes part only
            // through the relation below.
            WizardLockedStageTable Job_wizardLockedStageTable = new WizardLockedStageTable(167);


            // The relation targets table 1001 with a left outer join, and
            // AddLockedRelatedFieldCondition pairs field 1 with field 1.
            WizardLockedRelation JobTask_JobRelation_wizardLockedRelation = new WizardLockedRelation(1001, JoinType.LeftOuter);
            JobTask_JobRelation_wizardLockedRelation.AddLockedRelatedFieldCondition(1, 1);


            // The relation is attached to table 167, not to 1001, so table 167 carries the join to
            // 1001.
            Job_wizardLockedStageTable.AddLockedTableRelation(JobTask_JobRelation_wizardLockedRelation);


            WizardLockedDimFromTable JobTask = new WizardLockedDimFromTable();

            //----Sipecific Dimension Attribute Aliases base on table name
            WizardLockedColumn JobTask_JobNoDesc = new WizardLockedColumn("JobNoDesc", "nvarchar (255)", "[JobTask].JobNo + ISNULL(' - ' + NULLIF([Job].Description, ''), '')", false);
            // The column behind this attribute is a SQL expression: NULLIF turns an empty Job
            // description into NULL, ' - ' + NULL then yields NULL under SQL Server's default null
            // concatenation, and ISNULL drops the suffix. JobNo 'J100' with description 'Build'
            // gives 'J100 - Build', and with '' or NULL it gives 'J100'.
            WizardLockedDimensionAttribute JobNoDesc = new WizardLockedDimensionAttribute("Job", JobTask_JobNoDesc);
            JobTask.AddLockedAnalyticalAttribute(JobNoDesc);

            //----General Dimension Attributes that are the same on every table
            //----Standart naming
            WizardLockedColumn JobTask_LevelCodeName_1 = new WizardLockedColumn("LevelCodeName1", "nvarchar(255)", "ISNULL(b.LevelCode1, 'N/A') + ISNULL(' - ' + NULLIF(b.LevelName1, ''), '')", false);
            WizardLockedDimensionAttribute LevelCodeName_1 = new WizardLockedDimensionAttribute("Level Code Name1", JobTask_LevelCodeName_1);
            JobTask.AddLockedAnalyticalAttribute(LevelCodeName_1);

            WizardLockedColumn JobTask_LevelCodeName_2 = new WizardLockedColumn("LevelCodeName2", "nvarchar(255)", "ISNULL(b.LevelCode2, 'N/A') + ISNULL(' - ' + NULLIF(b.LevelName2, ''), '')", false);
            WizardLockedDimensionAttribute LevelCodeName_2 = new WizardLockedDimensionAttribute("Level Code Name2", JobTask_LevelCodeName_2);
            JobTask.AddLockedAnalyticalAttribute(LevelCodeName_2);

            WizardLockedColumn JobTask_LevelCodeName_3 = new WizardLockedColumn("LevelCodeName3", "nvarchar(255)", "ISNULL(b.LevelCode3, 'N/A') + ISNULL(' - ' + NULLIF(b.LevelName3, ''), '')", false);
            WizardLockedDimensionAttribute LevelCodeName_3 = new WizardLockedDimensionAttribute("Level Code Name3", JobTask_LevelCodeName_3);
            JobTask.AddLockedAnalyticalAttribute(LevelCodeName_3);

            WizardLockedColumn JobTask_LevelCodeName_4 = new WizardLockedColumn("LevelCodeName4", "nvarchar(255)", "ISNULL(b.LevelCode4, 'N/A') + ISNULL(' - ' + NULLIF(b.LevelName4, ''), '')", false);
            WizardLockedDimensionAttribute LevelCodeName_4 = new WizardLockedDimensionAttribute("Level Code Name4", JobTask_LevelCodeName_4);
            JobTask.AddLockedAnalyticalAttribute(LevelCodeName_4);

            WizardLockedColumn JobTask_LevelCodeName_5 = new WizardLockedColumn("LevelCodeName5", "nvarchar(255)", "ISNULL(b.LevelCode5, 'N/A') + ISNULL(' - ' + NULLIF(b.LevelName5, ''), '')", false);
            WizardLockedDimensionAttribute LevelCodeName_5 = new WizardLockedDimensionAttribute("Level Code Name5", JobTask_LevelCodeName_5);
            JobTask.AddLockedAnalyticalAttribute(LevelCodeName_5);

            WizardLockedColumn JobTask_LevelCodeName_6 = new WizardLockedColumn("LevelCodeName6", "nvarchar(255)", "ISNULL(b.LevelCode6, 'N/A') + ISNULL(' - ' + NULLIF(b.LevelName6, ''), '')", false);
            WizardLockedDimensionAttribute LevelCodeName_6 = new WizardLockedDimensionAttribute("Level Code Name6", JobTask_LevelCodeName_6);
            JobTask.AddLockedAnalyticalAttribute(LevelCodeName_6);

            WizardLockedColumn JobTask_LevelCodeName_7 = new WizardLockedColumn("LevelCodeName7", "nvarchar(255)", "ISNULL(b.LevelCode7, 'N/A') + ISNULL(' - ' + NULLIF(b.LevelName7, ''), '')", false);
            WizardLockedDimensionAttribute LevelCodeName_7 = new WizardLockedDimensionAttribute("Level Code Name7", JobTask_LevelCodeName_7);
            JobTask.AddLockedAnalyticalAttribute(LevelCodeName_7);

            // Same pattern on the task itself: JobTaskNo '100' with Description '' yields '100'.
            WizardLockedColumn JobTask_JobTaskNoDesc = new WizardLockedColumn("JobTaskNoDesc", "nvarchar(255)", "[JobTask].JobTaskNo + ISNULL(' - ' + NULLIF([JobTask].Description, ''), '')", false);
            WizardLockedDimensionAttribute JobTaskNoDesc = new WizardLockedDimensionAttribute("Job Task", JobTask_JobTaskNoDesc);
            JobTask.AddLockedAnalyticalAttribute(JobTaskNoDesc);

           // Levels are added in this call order: Job first, the seven numbered levels next and
           // Job Task last.
           WizardLockedDimensionHierarchy Hierarchy = new WizardLockedDimensionHierarchy("Hierarchy");
            Hierarchy.AddLockedLevel("Job");
            Hierarchy.AddLockedLevel("Level 1");
            Hierarchy.AddLockedLevel("Level 2");
            Hierarchy.AddLockedLevel("Level 3");
            Hierarchy.AddLockedLevel("Level 4");
            Hierarchy.AddLockedLevel("Level 5");
            Hierarchy.AddLockedLevel("Level 6");
            Hierarchy.AddLockedLevel("Level 7");
            Hierarchy.AddLockedLevel("Job Task");
            JobTask.AddLockedAnalyticalHierarchy(Hierarchy);

            // Table 1001 is added before 167, the same order in which they were built.
            JobTask.AddLockedTable(JobTask_wizardLockedStageTable);
            JobTask.AddLockedTable(Job_wizardLockedStageTable);

            // The two locked key columns, JobNo and JobTaskNo, are reused as the index columns;
            // JobTaskDesc is not indexed.
            JobTask.AddLockedIndex(JobTask_Fkjob_wizardLockedColumn);
            JobTask.AddLockedIndex(JobTask_JobTaskNo_wizardLockedColumn);

            return JobTask;
        }
    }

}
