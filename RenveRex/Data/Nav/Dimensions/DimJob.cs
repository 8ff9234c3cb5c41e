/*
 * Registers a Job dimension module for composition through [Export] and the ModuleUsage attribute,
 * and describes how that dimension is built from stage tables. The constructor fills in the
 * base-class settings: flow and analysis file names, the module namespace and the friendly name.
 * SetWizardLockedPropertis puts one WizardLockedDimFromTable together from table 167 and three
 * joined tables (18, 13, 156). Tables 18 and 156 are left-joined back to 167, and table 13 is
 * left-joined to 18. It then adds computed SQL attributes, five two-level hierarchies and an index
 * on the primary-key column. The remaining overrides return fixed identity strings.
 */
using System.Windows.Media;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// The attribute gives the registry name "DimJob", ID "49" and the DimensionModule type, and
    /// [Export] makes the class visible to MEF composition.
    /// </summary>
    [ModuleUsage(ModuleName = "DimJob", ModuleID = "49", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimJob : DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor; it starts as dark blue and changes only through the
        /// property setter.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimJob()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            // The namespace ends in a trailing dot, as in the other dimension modules.
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Job.";
            this.AnalysisFile = "Job.xml";
            // An empty string is assigned here, where the LS Retail modules name
            // TranslationOptions.xml.
            this.TranslationOptionsFile = "";

            // The friendlyName field of the base class is set directly, and it holds the same text
            // that Name returns.
            friendlyName = "Job";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Job"; } }

        protected override bool? IsModuleDeployed()
        {
            // This always returns false, so the nullable result is never true or null for this
            // module.
            return false;
        }

        public override Color ModuleColor { get { return color; } set { color = value; } }

        public override string AnalyticalObjectId
        {
            // This id, "Dim Job", is a separate string from Name ("Job") and ModuleName
            // ("DimJob").
            get { return "Dim Job"; }
        }

        /// <summary>
        /// Each call builds all objects anew from locals and caches nothing, so every caller gets
        /// its own structure.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            /// table
            WizardLockedStageTable wizardLockedTableJob = new WizardLockedStageTable(167);
            // Only table 167 and its primary-key column are marked with SetLocked. The joined
            // tables and the other columns are added without it.
            wizardLockedTableJob.SetLocked();

            // This same column object is passed to AddLockedIndex at the end, so any change to it
            // affects both the table column and the index.
            WizardLockedColumn wizardLockedJobPrimaryKey = new WizardLockedColumn(1, "No", false,
                false, false);
            wizardLockedJobPrimaryKey.SetLocked();
            wizardLockedTableJob.AddLockedColumn(wizardLockedJobPrimaryKey);

            // JobDesc, BilltoCustomerNo and PersonResponsibleCode use the flag pattern (false,
            // true, true), while No, StatusDesc and JobPostingGroup use (false, false, false).
            WizardLockedColumn wizardLockedJobDesc = new WizardLockedColumn(3, "JobDesc", false,
                true, true);
            wizardLockedTableJob.AddLockedColumn(wizardLockedJobDesc);

            // StatusDesc and JobPostingGroup are later set to UseOnAnalysis and wrapped as
            // attributes themselves, so these column objects also serve as dimension attributes.
            WizardLockedColumn wizardLockedJobStatusDesc = new WizardLockedColumn(19, "StatusDesc", false,
                false, false);
            wizardLockedTableJob.AddLockedColumn(wizardLockedJobStatusDesc);

            WizardLockedColumn wizardLockedJobPostingGroup = new WizardLockedColumn(23, "JobPostingGroup", false,
                false, false);
            wizardLockedTableJob.AddLockedColumn(wizardLockedJobPostingGroup);

            WizardLockedColumn wizardLockedBilltoCustomerNo = new WizardLockedColumn(5, "BilltoCustomerNo", false,
                true, true);
            wizardLockedTableJob.AddLockedColumn(wizardLockedBilltoCustomerNo);

            WizardLockedColumn wizardLockedPersonResponsibleCode = new WizardLockedColumn(20, "PersonResponsibleCode", false,
                true, true);
            wizardLockedTableJob.AddLockedColumn(wizardLockedPersonResponsibleCode);

            ///Joined tables
            /// Salesperson
            WizardLockedStageTable wizardLockedTableCustomer = new WizardLockedStageTable(18);
            // Table 18 adds only its field 29, stored as SalespersonCode, which the relation from
            // table 13 joins on.
            WizardLockedColumn wizardLockedCustomerPrimaryKey = new WizardLockedColumn(29, "SalespersonCode", false,
                true, true);
            wizardLockedTableCustomer.AddLockedColumn(wizardLockedCustomerPrimaryKey);

            // This is a left join from 167 on field 1 to field 5 (BilltoCustomerNo), so a job
            // whose bill-to customer has no match in table 18 stays in the dimension and
            // falls back to 'N/A'.
            WizardLockedRelation wizardLockedTableJobCustomerRelation = new WizardLockedRelation(167, JoinType.LeftOuter);
            wizardLockedTableJobCustomerRelation.AddLockedRelatedFieldCondition(1, 5);
            // Each relation is attached to the table being joined and names the table it joins to,
            // here 167.
            wizardLockedTableCustomer.AddLockedTableRelation(wizardLockedTableJobCustomerRelation);
            
            ///Salesperson Description
            WizardLockedStageTable wizardLockedTableSalespersonPurchaser = new WizardLockedStageTable(13);
            WizardLockedColumn wizardLockedSalespersonPurchaserDesc = new WizardLockedColumn(2, "SalespersonDesc", false,
                true, true);
            wizardLockedTableSalespersonPurchaser.AddLockedColumn(wizardLockedSalespersonPurchaserDesc);


            // This is a left join too, chained through table 18 on its SalespersonCode (field 29),
            // so a job whose customer or salesperson has no match still stays in the dimension.
            WizardLockedRelation wizardLockedSalespersonPurchaserRelation = new WizardLockedRelation(18, JoinType.LeftOuter);
            wizardLockedSalespersonPurchaserRelation.AddLockedRelatedFieldCondition(1, 29);
            // Table 13 reaches the job only through table 18, so table 18 has to stay in the
            // dimension for this chain to resolve.
            wizardLockedTableSalespersonPurchaser.AddLockedTableRelation(wizardLockedSalespersonPurchaserRelation);

            /// PersonResponsible
            WizardLockedStageTable wizardLockedTableResource = new WizardLockedStageTable(156);
            WizardLockedColumn wizardLockedResourceDesc = new WizardLockedColumn(3, "PersonResponsibleDesc", false,
                true, true);
            wizardLockedTableResource.AddLockedColumn(wizardLockedResourceDesc);

            // Field 20 (PersonResponsibleCode) of the job joins table 156, and as a left join a
            // job with no matching resource is kept.
            WizardLockedRelation wizardLockedTableResourceRelation = new WizardLockedRelation(167, JoinType.LeftOuter);
            wizardLockedTableResourceRelation.AddLockedRelatedFieldCondition(1, 20);
            // Table 156 joins 167 directly, so it does not depend on the salesperson chain.
            wizardLockedTableResource.AddLockedTableRelation(wizardLockedTableResourceRelation);


            //Dimension
            WizardLockedDimFromTable wizardLockedDimension = new WizardLockedDimFromTable();

            // If No is 'J1' and Description is 'Build', the result is 'J1 - Build'. If Description
            // is '', NULLIF turns it into NULL, so ' - ' + NULL is NULL and ISNULL yields '',
            // which leaves just 'J1'.
            WizardLockedColumn wizardLockedNoNameDescColumn = new WizardLockedColumn("NoNameDesc", "nvarchar(255)",
                "[Job].No + ISNULL(' - ' + NULLIF([Job].Description, ''), '')", false);

            WizardLockedDimensionAttribute wizardLockedNoNameDescAttribut = new WizardLockedDimensionAttribute("No Name Desc", wizardLockedNoNameDescColumn);
            wizardLockedDimension.AddLockedAnalyticalAttribute(wizardLockedNoNameDescAttribut);

            // UseOnAnalysis is set on the existing table column before it is wrapped, and no
            // separate computed column is created.
            wizardLockedJobPostingGroup.UseOnAnalysis = true;
            WizardLockedDimensionAttribute wizardLockedPostingGroupAttribut = new WizardLockedDimensionAttribute("Job Posting Group", wizardLockedJobPostingGroup);
            wizardLockedDimension.AddLockedAnalyticalAttribute(wizardLockedPostingGroupAttribut);

            wizardLockedJobStatusDesc.UseOnAnalysis = true;
            WizardLockedDimensionAttribute wizardLockedJobStatusDescAttribut = new WizardLockedDimensionAttribute("Status", 
                wizardLockedJobStatusDesc);
            wizardLockedDimension.AddLockedAnalyticalAttribute(wizardLockedJobStatusDescAttribut);

            // If BilltoCustomerNo is '' and the left join finds no customer row, the code part
            // becomes 'N/A' and the NULL Name adds nothing, so the result is 'N/A'. If the code is
            // 'C10' and Name is 'Acme', the result is 'C10 - Acme'.
            WizardLockedColumn wizardLockedJobCustomerNoNameDesc = new WizardLockedColumn("BilltoCustomerNoNameDesc", "nvarchar(255)",
                 "ISNULL(NULLIF([Job].BilltoCustomerNo, ''), 'N/A') + ISNULL(' - ' + NULLIF([Customer].Name, ''), '')", false);

            WizardLockedDimensionAttribute wizardLockedJobCustomerNoNameDescAttribut = new WizardLockedDimensionAttribute("Customer No Name Desc",
                wizardLockedJobCustomerNoNameDesc);
            wizardLockedDimension.AddLockedAnalyticalAttribute(wizardLockedJobCustomerNoNameDescAttribut);

            // A job whose customer row is missing gets a NULL SalespersonCode, which ISNULL turns
            // into 'N/A', so the attribute is never NULL.
            WizardLockedColumn wizardLockedSalespersonNoNameDesc = new WizardLockedColumn("SalespersonCodeDesc", "nvarchar(255)",
                "ISNULL(NULLIF([Customer].SalespersonCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([SalespersonPurchaser].Name, ''), '')", false);

            WizardLockedDimensionAttribute wizardLockedSalespersonNoNameDescAttribut = new WizardLockedDimensionAttribute("Salesperson",
                wizardLockedSalespersonNoNameDesc);
            wizardLockedDimension.AddLockedAnalyticalAttribute(wizardLockedSalespersonNoNameDescAttribut);

            // This follows the same pattern, a code or 'N/A' with an optional ' - ' and the
            // resource name, drawn from the job row and the left-joined table 156.
            WizardLockedColumn wizardLockedPersonResponsibleNoNameDesc = new WizardLockedColumn("PersonResponsibleCodeDesc", "nvarchar(255)",
                "ISNULL(NULLIF([Job].PersonResponsible, ''), 'N/A') + ISNULL(' - ' + NULLIF([Resource].Name, ''), '')", false);

            WizardLockedDimensionAttribute wizardPersonResponsibleNoNameDescAttribut = new WizardLockedDimensionAttribute("PersonResponsible",
                wizardLockedPersonResponsibleNoNameDesc);
            wizardLockedDimension.AddLockedAnalyticalAttribute(wizardPersonResponsibleNoNameDescAttribut);
            
            // Each of the five hierarchies adds its grouping level first and "Job" second, so
            // "Job" is the last level in every one. Levels are given by name strings.
            WizardLockedDimensionHierarchy wizardLockedHierarchy = new WizardLockedDimensionHierarchy("Hierarchy");
            wizardLockedHierarchy.AddLockedLevel("Posting Group");
            wizardLockedHierarchy.AddLockedLevel("Job");
            wizardLockedDimension.AddLockedAnalyticalHierarchy(wizardLockedHierarchy);

            WizardLockedDimensionHierarchy wizardLockedHierarchy1 = new WizardLockedDimensionHierarchy("Hierarchy 1");
            wizardLockedHierarchy1.AddLockedLevel("Status");
            wizardLockedHierarchy1.AddLockedLevel("Job");
            wizardLockedDimension.AddLockedAnalyticalHierarchy(wizardLockedHierarchy1);

            WizardLockedDimensionHierarchy wizardLockedHierarchy2 = new WizardLockedDimensionHierarchy("Hierarchy 2");
            wizardLockedHierarchy2.AddLockedLevel("Salesperson");
            wizardLockedHierarchy2.AddLockedLevel("Job");
            wizardLockedDimension.AddLockedAnalyticalHierarchy(wizardLockedHierarchy2);

            WizardLockedDimensionHierarchy wizardLockedHierarchy3 = new WizardLockedDimensionHierarchy("Hierarchy 3");
            wizardLockedHierarchy3.AddLockedLevel("BillToCustomer");
            wizardLockedHierarchy3.AddLockedLevel("Job");
            wizardLockedDimension.AddLockedAnalyticalHierarchy(wizardLockedHierarchy3);

            WizardLockedDimensionHierarchy wizardLockedHierarchy4 = new WizardLockedDimensionHierarchy("Hierarchy 4");
            wizardLockedHierarchy4.AddLockedLevel("Person Responsible");
            wizardLockedHierarchy4.AddLockedLevel("Job");
            wizardLockedDimension.AddLockedAnalyticalHierarchy(wizardLockedHierarchy4);

            // The tables are added in the order they were declared, with table 167 first and table
            // 18 before table 13, which joins through it.
            wizardLockedDimension.AddLockedTable(wizardLockedTableJob);
            wizardLockedDimension.AddLockedTable(wizardLockedTableCustomer);
            wizardLockedDimension.AddLockedTable(wizardLockedTableSalespersonPurchaser);
            wizardLockedDimension.AddLockedTable(wizardLockedTableResource);

            // Only the job primary-key column is indexed, and the joined tables get no index here.
            wizardLockedDimension.AddLockedIndex(wizardLockedJobPrimaryKey);

            return wizardLockedDimension;
        }
    }
}
