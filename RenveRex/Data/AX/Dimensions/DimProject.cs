/*
 * Describes the Project dimension for AX2012 instances as a module that MEF composition can
 * discover, and builds its locked wizard definition. The constructor fixes the flow, analysis and
 * translation file names, and the property overrides return fixed labels and a per-instance color.
 * SetWizardLocked60Propertis assembles the dimension: stage tables, left outer joins, computed
 * columns, attributes and hierarchies, all rooted at table 624, collected into one
 * WizardLockedDimFromTable. Each call creates new objects, so nothing it builds is kept on the
 * instance or shared between calls.
 */
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Model.Modules.TablesColumns;
using WizardLockedDimensionAttribute = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionAttribute;
using WizardLockedDimensionHierarchy = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimensionHierarchy;
using WizardLockedColumn = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedColumn;
using WizardLockedDimFromTable = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable;
using WizardLockedRelation = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedRelation;
using WizardLockedStageTable = RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedStageTable;
using System.Windows;

namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// ModuleUsage ties the class to the name DimProject, ID 231 and the AX2012 instance type.
    /// Export with no arguments exports it under its own type, so MEF can supply it wherever a
    /// DimProject is imported.
    /// </summary>
    [ModuleUsage(ModuleName = "DimProject",
            ModuleID = "231",
            InstanceType = InstanceType.AX2012,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProject : DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor. It starts as DarkBlue, and because it is an instance
        /// field each DimProject keeps its own value.
        /// </summary>
        Color color = Colors.DarkBlue;
        /// <summary>
        /// Sets only names and paths. DeploymentFile, ProcessFile and TranslationOptionsFile are
        /// the same strings in every dimension in this document; only ModuleNamespace and
        /// AnalysisFile differ per module.
        /// </summary>
        public DimProject()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Project.";
            AnalysisFile = "Project.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }
        public override string Description
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Nothing is checked, so the result is false on every call, never true or null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Project";
            }
        }

        /// <summary>
        /// The setter stores the value with no check and no change notification. The getter returns
        /// that value until the next set.
        /// </summary>
        public override Color ModuleColor
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        /// <summary>
        /// Returns the same string as Name.
        /// </summary>
        public override string AnalyticalObjectId
        {
            get { return "Project"; }
        }
        /// <summary>
        /// Builds a fresh definition on every call. It creates seven stage tables: 624 as the root,
        /// 77, 2303 twice, 5116, 588 and 613. Each table except the root gets one left outer
        /// relation to its parent. It then adds eight attributes, five hierarchies, the tables and
        /// one index to wlDim.
        /// </summary>
        public override RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable SetWizardLocked60Propertis()
        {
            // Root stage table. Every relation below points either at 624 or at a table (77 or
            // 5116) that is itself joined to 624.
            WizardLockedStageTable _PROJTABLE = new WizardLockedStageTable(624);
            // The only column here that gets neither SetUnlocked nor DeselectOnAnalysis. It is
            // reused as the "Project Code" attribute and as the index.
            WizardLockedColumn _PROJID = new WizardLockedColumn(2, "ProjectCode", false, true, false);
            _PROJTABLE.AddLockedColumn(_PROJID);
            WizardLockedColumn _NAME = new WizardLockedColumn(3, "ProjectName", false, true, false);
            _NAME.SetUnlocked();
            _NAME.DeselectOnAnalysis();
            _PROJTABLE.AddLockedColumn(_NAME);

            // Index 8 is the field that the relation from table 77 pairs with field 1 through the
            // condition (1, 8).
            WizardLockedColumn _DIRPARTYTABLE = new WizardLockedColumn(8, "Customer", false, false, false);
            _DIRPARTYTABLE.SetUnlocked();
            _DIRPARTYTABLE.DeselectOnAnalysis();
            _PROJTABLE.AddLockedColumn(_DIRPARTYTABLE);

            // Index 1 is the field paired with field 1 of table 588 in _PROJGROUP_REL.
            WizardLockedColumn _PROJGROUPID = new WizardLockedColumn(1, "ProjectGroup", false, true, true);
            _PROJGROUPID.SetUnlocked();
            _PROJGROUPID.DeselectOnAnalysis();
            _PROJTABLE.AddLockedColumn(_PROJGROUPID);

            WizardLockedColumn _STATUS = new WizardLockedColumn(30, "ProjectStatus", false, false, false);
            _STATUS.SetUnlocked();
            _STATUS.DeselectOnAnalysis();
            _PROJTABLE.AddLockedColumn(_STATUS);

            // Unlike its neighbours it skips DeselectOnAnalysis. It is used directly as the
            // "Invoice Project" attribute.
            WizardLockedColumn _INVOICEACCOUNT = new WizardLockedColumn(13, "InvoiceProject", false, true, true);
            _INVOICEACCOUNT.SetUnlocked();
            _PROJTABLE.AddLockedColumn(_INVOICEACCOUNT);

            // Index 26 is the field that _PROJSORTING_REL pairs with field 1 of table 613.
            WizardLockedColumn _SORTINGID = new WizardLockedColumn(26, "Sorting", false, true, true);
            _SORTINGID.SetUnlocked();
            _SORTINGID.DeselectOnAnalysis();
            _PROJTABLE.AddLockedColumn(_SORTINGID);

            WizardLockedColumn _TYPE = new WizardLockedColumn(37, "ProjectType", false, false, false);
            _TYPE.SetUnlocked();
            _TYPE.DeselectOnAnalysis();
            _PROJTABLE.AddLockedColumn(_TYPE);

            // Table 77 adds no columns of its own. It only links table 624 to the first instance
            // of table 2303.
            WizardLockedStageTable _DIRPARTYTABLE_CUST = new WizardLockedStageTable(77);
            // Left outer join back to table 624. Projects with no matching row in table 77, such
            // as internal projects, stay in the dimension without a customer name.
            WizardLockedRelation _DIRPARTYTABLE_CUST_REL = new WizardLockedRelation(624, Model.Enums.JoinType.LeftOuter);
            // Pairs field 1 with field 8, the index of the Customer column added to table 624
            // above.
            _DIRPARTYTABLE_CUST_REL.AddLockedRelatedFieldCondition(1, 8);
            _DIRPARTYTABLE_CUST_REL.SetUnlocked();
            _DIRPARTYTABLE_CUST.AddLockedTableRelation(_DIRPARTYTABLE_CUST_REL);

            // Table 2303 is added twice as separate WizardLockedStageTable objects. This one hangs
            // off table 77 and supplies CustomerName. The second hangs off 5116 and supplies
            // ResponsibleName, so each keeps its own parent relation.
            WizardLockedStageTable _LOGINPROPERTY = new WizardLockedStageTable(2303);
            _LOGINPROPERTY.SetUnlocked();
            // Uses field index 5, the same index as the second 2303 instance, under a different
            // column name.
            WizardLockedColumn _LOGINPROPERTY_NAME = new WizardLockedColumn(5, "CustomerName", false, true, false);
            _LOGINPROPERTY_NAME.SetUnlocked();
            _LOGINPROPERTY_NAME.DeselectOnAnalysis();
            _LOGINPROPERTY.AddLockedColumn(_LOGINPROPERTY_NAME);

            // Second hop of the customer chain: table 2303 joined to table 77, so a project
            // reaches a customer name only if both hops match.
            WizardLockedRelation _DIRPARTYTABLE_CUST_REL2 = new WizardLockedRelation(77, Model.Enums.JoinType.LeftOuter);
            _DIRPARTYTABLE_CUST_REL2.AddLockedRelatedFieldCondition(65534, 121);
            // Filters on the instance language code from setup.Instance, so at most the row in
            // that one language is joined. If the language has no row, the project stays without
            // a customer name.
            _DIRPARTYTABLE_CUST_REL2.AddLockedFixedStringFieldCondition(8, "(SELECT LanguageCode FROM setup.Instance)");
            _DIRPARTYTABLE_CUST_REL2.SetUnlocked();
            _LOGINPROPERTY.AddLockedTableRelation(_DIRPARTYTABLE_CUST_REL2);

            // Table 5116 adds no columns. It only links table 624 to the second instance of table
            // 2303.
            WizardLockedStageTable _VENDTABLE_CUST = new WizardLockedStageTable(5116);
            _VENDTABLE_CUST.SetUnlocked();
            // Left outer join from table 624. A project with no match in table 5116 stays in the
            // dimension without a responsible name.
            WizardLockedRelation _VENDTABLE_CUST_REL = new WizardLockedRelation(624, Model.Enums.JoinType.LeftOuter);
            _VENDTABLE_CUST_REL.AddLockedRelatedFieldCondition(65534, 140);
            _VENDTABLE_CUST_REL.SetUnlocked();
            _VENDTABLE_CUST.AddLockedTableRelation(_VENDTABLE_CUST_REL);

            WizardLockedStageTable _LOGINPROPERTY_2 = new WizardLockedStageTable(2303);
            _LOGINPROPERTY_2.SetUnlocked();
            // Not deselected, because it is used directly as the "Responsible" attribute.
            WizardLockedColumn _LOGINPROPERTY_NAME_2 = new WizardLockedColumn(5, "ResponsibleName", false, true, true);
            _LOGINPROPERTY_NAME_2.SetUnlocked();
            _LOGINPROPERTY_2.AddLockedColumn(_LOGINPROPERTY_NAME_2);
            WizardLockedRelation _LOGINPROPERTY_REL_2 = new WizardLockedRelation(5116, Model.Enums.JoinType.LeftOuter);
            _LOGINPROPERTY_REL_2.AddLockedRelatedFieldCondition(65534, 1);
            _LOGINPROPERTY_REL_2.SetUnlocked();
            _LOGINPROPERTY_2.AddLockedTableRelation(_LOGINPROPERTY_REL_2);

            // Joined to table 624 through (1, 1), which pairs with the ProjectGroup column at
            // index 1, and adds ProjectGroupName.
            WizardLockedStageTable _PROJGROUP = new WizardLockedStageTable(588);
            _PROJGROUP.SetUnlocked();
            WizardLockedColumn _PROJGROUP_NAME = new WizardLockedColumn(2, "ProjectGroupName", false, true, true);
            _PROJGROUP_NAME.SetUnlocked();
            _PROJGROUP_NAME.DeselectOnAnalysis();
            _PROJGROUP.AddLockedColumn(_PROJGROUP_NAME);
            WizardLockedRelation _PROJGROUP_REL = new WizardLockedRelation(624, Model.Enums.JoinType.LeftOuter);
            _PROJGROUP_REL.AddLockedRelatedFieldCondition(1, 1);
            _PROJGROUP_REL.SetUnlocked();
            _PROJGROUP.AddLockedTableRelation(_PROJGROUP_REL);


            // Joined to table 624 through (1, 26), which pairs with the Sorting column at index
            // 26, and adds SortingName.
            WizardLockedStageTable _PROJSORTING = new WizardLockedStageTable(613);
            _PROJSORTING.SetUnlocked();
            WizardLockedColumn _PROJSORTING_NAME = new WizardLockedColumn(2, "SortingName", false, true, false);
            _PROJSORTING_NAME.SetUnlocked();
            _PROJSORTING_NAME.DeselectOnAnalysis();
            _PROJSORTING.AddLockedColumn(_PROJSORTING_NAME);
            WizardLockedRelation _PROJSORTING_REL = new WizardLockedRelation(624, Model.Enums.JoinType.LeftOuter);
            _PROJSORTING_REL.AddLockedRelatedFieldCondition(1, 26);
            // In C# the literal 03 is decimal 3, so field 3 of table 613 must equal 0 for a row to
            // join. Because the join stays left outer, a project without such a row keeps a NULL
            // sorting name.
            _PROJSORTING_REL.AddLockedFixedFieldCondition(03, 0d);
            _PROJSORTING_REL.SetUnlocked();
            _PROJSORTING.AddLockedTableRelation(_PROJSORTING_REL);

            // Collects the definition in call order: attributes first, then hierarchies, then
            // tables, then the index.
            WizardLockedDimFromTable wlDim = new WizardLockedDimFromTable();
            // Attribute names are plain strings. "Project Code" and "Customer" are repeated
            // verbatim as hierarchy levels below, so renaming one side leaves the two strings
            // different.
            WizardLockedDimensionAttribute AnalyticalAttribute_1 = new WizardLockedDimensionAttribute("Project Code", _PROJID);
            wlDim.AddLockedAnalyticalAttribute(AnalyticalAttribute_1);
            // Computed column. With CUSTACCOUNT 'C001' and NAME 'Alpha' the result is 'C001 -
            // Alpha'. When NAME is '' or NULL, NULLIF yields NULL and ' - ' + NULL is NULL, so
            // ISNULL adds '' and the result is just 'C001'.
            WizardLockedColumn CustomerCustName = new WizardLockedColumn("CustomerCustName", "nvarchar(500)", "[PROJTABLE].CUSTACCOUNT + ISNULL(' - ' + NULLIF([DIRPARTYTABLE].NAME,''),'')", false);
            WizardLockedDimensionAttribute AnalyticalAttribute_2 = new WizardLockedDimensionAttribute("Customer", CustomerCustName);
            wlDim.AddLockedAnalyticalAttribute(AnalyticalAttribute_2);
            WizardLockedDimensionAttribute AnalyticalAttribute_3 = new WizardLockedDimensionAttribute("Responsible", _LOGINPROPERTY_NAME_2);
            wlDim.AddLockedAnalyticalAttribute(AnalyticalAttribute_3);
            // An empty or NULL SORTINGID becomes 'N/A'. SORTINGID 'S1' with DESCRIPTION 'North'
            // gives 'S1 - North'; with an empty DESCRIPTION it gives 'S1'.
            WizardLockedColumn _SortingSortingName = new WizardLockedColumn("SortingSortingName", "nvarchar(500)", "ISNULL(NULLIF([PROJTABLE].SORTINGID,''),'N/A') + ISNULL(' - ' + NULLIF([PROJSORTING].DESCRIPTION,''),'')", false);
            WizardLockedDimensionAttribute AnalyticalAttribute_4 = new WizardLockedDimensionAttribute("Sorting Sorting Name", _SortingSortingName);
            wlDim.AddLockedAnalyticalAttribute(AnalyticalAttribute_4);
            WizardLockedDimensionAttribute AnalyticalAttribute_5 = new WizardLockedDimensionAttribute("Invoice Project", _INVOICEACCOUNT);
            wlDim.AddLockedAnalyticalAttribute(AnalyticalAttribute_5);

            // In SQL Server, CONVERT to nvarchar with no length gives nvarchar(30). A TYPE of 2
            // becomes '2', followed by ' - ' and a description only when that description is
            // non-empty.
            WizardLockedColumn ProjectTypeProjectTypeDesc = new WizardLockedColumn("ProjectTypeProjectTypeDesc", "nvarchar(500)", "CONVERT(nvarchar,[PROJTABLE].TYPE) + ISNULL(' - ' + NULLIF(l.Description,''),'')", false);
            WizardLockedDimensionAttribute AnalyticalAttribute_6 = new WizardLockedDimensionAttribute("Project Type Project Type Desc", ProjectTypeProjectTypeDesc);
            wlDim.AddLockedAnalyticalAttribute(AnalyticalAttribute_6);
            // Same pattern as the sorting column. PROJGROUPID 'G1' with an empty NAME gives 'G1',
            // and an empty PROJGROUPID with no name gives 'N/A'.
            WizardLockedColumn ProjGroupProjectGroupName = new WizardLockedColumn("ProjGroupProjectGroupName", "nvarchar(500)", "ISNULL(NULLIF([PROJTABLE].PROJGROUPID,''),'N/A') + ISNULL(' - ' + NULLIF([PROJGROUP].NAME,''),'')", false);
            WizardLockedDimensionAttribute AnalyticalAttribute_7 = new WizardLockedDimensionAttribute("Proj Group Project Group Name", ProjGroupProjectGroupName);
            wlDim.AddLockedAnalyticalAttribute(AnalyticalAttribute_7);
            // SQL Server style 110 formats the date as mm-dd-yyyy. A NULL CREATED makes CONVERT
            // return NULL, so ISNULL turns the result into 'N/A'.
            WizardLockedColumn ProjectDateCreated = new WizardLockedColumn("ProjectDateCreated", "nvarchar(50)", "ISNULL(NULLIF(CONVERT(nvarchar(20),[PROJTABLE].CREATED,110), ''), 'N/A')", false);
            WizardLockedDimensionAttribute AnalyticalAttribute_8 = new WizardLockedDimensionAttribute("Project Date Created", ProjectDateCreated);
            wlDim.AddLockedAnalyticalAttribute(AnalyticalAttribute_8);

            // Each hierarchy ends with the "Project Code" level. Levels are added in call order,
            // with the parent-side name first in every case here.
            WizardLockedDimensionHierarchy AnalyticalHierarchies_1 = new WizardLockedDimensionHierarchy("Hierarchy");
            AnalyticalHierarchies_1.AddLockedLevel("Customer");
            AnalyticalHierarchies_1.AddLockedLevel("Project Code");
            wlDim.AddLockedAnalyticalHierarchy(AnalyticalHierarchies_1);
            WizardLockedDimensionHierarchy AnalyticalHierarchies_2 = new WizardLockedDimensionHierarchy("Hierarchy 2");
            AnalyticalHierarchies_2.AddLockedLevel("Project Group");
            AnalyticalHierarchies_2.AddLockedLevel("Project Code");
            wlDim.AddLockedAnalyticalHierarchy(AnalyticalHierarchies_2);
            WizardLockedDimensionHierarchy AnalyticalHierarchies_3 = new WizardLockedDimensionHierarchy("Hierarchy 3");
            AnalyticalHierarchies_3.AddLockedLevel("Project Leader");
            AnalyticalHierarchies_3.AddLockedLevel("Project Code");
            wlDim.AddLockedAnalyticalHierarchy(AnalyticalHierarchies_3);
            WizardLockedDimensionHierarchy AnalyticalHierarchies_4 = new WizardLockedDimensionHierarchy("Hierarchy 4");
            AnalyticalHierarchies_4.AddLockedLevel("Subsidy Code");
            AnalyticalHierarchies_4.AddLockedLevel("Project Code");
            wlDim.AddLockedAnalyticalHierarchy(AnalyticalHierarchies_4);
            WizardLockedDimensionHierarchy AnalyticalHierarchies_5 = new WizardLockedDimensionHierarchy("Hierarchy 5");
            AnalyticalHierarchies_5.AddLockedLevel("Project Date Created");
            AnalyticalHierarchies_5.AddLockedLevel("Project Code");
            wlDim.AddLockedAnalyticalHierarchy(AnalyticalHierarchies_5);

            // The root table 624 is added first. Every other table is added after the table its
            // relation names, for example 2303 after 77 and the second 2303 after 5116.
            wlDim.AddLockedTable(_PROJTABLE);
            wlDim.AddLockedTable(_DIRPARTYTABLE_CUST);
            wlDim.AddLockedTable(_LOGINPROPERTY);
            wlDim.AddLockedTable(_VENDTABLE_CUST);
            wlDim.AddLockedTable(_LOGINPROPERTY_2);
            wlDim.AddLockedTable(_PROJGROUP);
            wlDim.AddLockedTable(_PROJSORTING);
            
            // The index uses _PROJID, the column that also backs the "Project Code" attribute.
            wlDim.AddLockedIndex(_PROJID);
            return wlDim;
        }
    }
}
