/*
 * Describes the fixed-asset dimension as a DimensionModule that MEF can export, with its module
 * metadata given by the ModuleUsage attribute. The constructor fixes the deployment, process and
 * analysis file names, and the simple properties return fixed names and a per-instance color.
 * SetWizardLockedPropertis builds the locked structure in one pass. It stages columns of table
 * 5600 and seven lookup tables, each tied back to 5600 by a left outer relation. It then defines
 * twelve attributes and four hierarchies over them, and finally attaches all eight tables and an
 * index on the No column.
 */
namespace RenveRex.Data.Nav.Dimensions
{
    using System.Collections.Generic;

    using RenveRex.Data.Module;
    using RenveRex.Model.Enums;
    using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
    using System.ComponentModel.Composition;

    [ModuleUsage(ModuleName = "DimFixedAsset", ModuleID = "209", InstanceType = 0, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimFixedAsset : DimensionModule
    {
        /// <summary>
        /// Backing store for ModuleColor: each instance starts at DarkBlue and keeps any value set
        /// later, independent of other instances.
        /// </summary>
        private System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        /// <summary>
        /// Fills in inherited settings; friendlyName holds the same text that Name and
        /// AnalyticalObjectId return, so a rename has to touch all three.
        /// </summary>
        public DimFixedAsset()
            :base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Fixed_Asset.";
            this.AnalysisFile = "FixedAsset.xml";
            this.TranslationOptionsFile = "";
            friendlyName = "Fixed Asset";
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
                return "Fixed Asset";
            }
        }

        /// <summary>
        /// Always answers false; the nullable return type allows null, but this override never
        /// returns it.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override System.Windows.Media.Color ModuleColor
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
        /// Same text as Name and friendlyName; changing one without the others makes them disagree.
        /// </summary>
        public override string AnalyticalObjectId
        {
            get
            {
                return "Fixed Asset";
            }
        }

        /// <summary>
        /// Returns a new WizardLockedDimFromTable on each call, so nothing built here is shared
        /// between calls. Columns are created first because the dimension section later reuses
        /// SerialNo and FAPostingGroup as attributes and FixedAssetNo as the index. The stage
        /// tables are attached only at the end, after attributes and hierarchies exist.
        /// </summary>
        public override RenveRex.Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            #region stage tables
            WizardLockedStageTable tableFixedAsset = new WizardLockedStageTable(5600);
            // Only the main table and its No column are marked through SetLocked; the lookup
            // tables and every other column are added without it.
            tableFixedAsset.SetLocked();
            WizardLockedColumn FixedAssetNo = new WizardLockedColumn(1, "No", false, false, false);
            FixedAssetNo.SetLocked();
            tableFixedAsset.AddLockedColumn(FixedAssetNo);


            WizardLockedColumn FixedAssetFriendlyName = new WizardLockedColumn(2, "Description", false, true, true);
            tableFixedAsset.AddLockedColumn(FixedAssetFriendlyName);
            


            // The field numbers 5, 6, 11, 16, 23, 9 and 10 given here are the ones the relations
            // below pair with the lookup tables, so changing a field number here requires changing
            // the matching AddLockedRelatedFieldCondition call too.
            WizardLockedColumn FAClassCode = new WizardLockedColumn(5,"FAClassCode", false, true, true);
            tableFixedAsset.AddLockedColumn(FAClassCode);

            WizardLockedColumn FASubclassCode = new WizardLockedColumn(6, "FASubclassCode", false, true, true);
            tableFixedAsset.AddLockedColumn(FASubclassCode);

            WizardLockedColumn FAPostingGroup = new WizardLockedColumn(29, "FAPostingGroup", false, true, true);
            tableFixedAsset.AddLockedColumn(FAPostingGroup);

            WizardLockedColumn VendorNo = new WizardLockedColumn(11, "VendorNo", false, true, true);
            tableFixedAsset.AddLockedColumn(VendorNo);

            WizardLockedColumn BudgetedAsset = new WizardLockedColumn(14, "BudgetedAsset", false, true, false);
            tableFixedAsset.AddLockedColumn(BudgetedAsset);

            WizardLockedColumn Inactive = new WizardLockedColumn(26, "Inactive", false, true, false);
            tableFixedAsset.AddLockedColumn(Inactive);

            WizardLockedColumn RespEmplNo = new WizardLockedColumn(16, "RespEmplNo", false, true, true);
            tableFixedAsset.AddLockedColumn(RespEmplNo);

            // SerialNo is staged with the same three false flags as No, and later gets
            // UseOnAnalysis set so it serves directly as the Serial No attribute.
            WizardLockedColumn SerialNo = new WizardLockedColumn(17, "SerialNo", false, false, false);
            tableFixedAsset.AddLockedColumn(SerialNo);

            WizardLockedColumn MaintVendorNo = new WizardLockedColumn(23, "MaintVendorNo", false, true, true);
            tableFixedAsset.AddLockedColumn(MaintVendorNo);

            WizardLockedColumn LocationCode = new WizardLockedColumn(9, "LocationCode", false, true, true);
            tableFixedAsset.AddLockedColumn(LocationCode);

            WizardLockedColumn FALocationCode = new WizardLockedColumn(10, "FALocationCode", false, true, true);
            tableFixedAsset.AddLockedColumn(FALocationCode);

            WizardLockedColumn Blocked = new WizardLockedColumn(21, "Blocked", false, true, false);
            tableFixedAsset.AddLockedColumn(Blocked);

            WizardLockedStageTable tableFAClass = new WizardLockedStageTable(5607);
            WizardLockedColumn FAClassDesc = new WizardLockedColumn(2, "FAClassDesc", false, true, true);
            tableFAClass.AddLockedColumn(FAClassDesc);
            // Left outer joins keep a fixed asset with no matching class row, so an asset with a
            // blank or unknown class code still reaches the dimension through this relation.
            WizardLockedRelation FAClass = new WizardLockedRelation(5600, JoinType.LeftOuter);
            // The pair (1, 5) uses 5, the field number FAClassCode was staged with on table 5600;
            // every relation below follows the same pattern with its own code column.
            FAClass.AddLockedRelatedFieldCondition(1, 5);
            tableFAClass.AddLockedTableRelation(FAClass);

            WizardLockedStageTable tableFASubclass = new WizardLockedStageTable(5608);
            WizardLockedColumn FASubclassDesc = new WizardLockedColumn(2, "FASubclassDesc", false, true, true);
            tableFASubclass.AddLockedColumn(FASubclassDesc);
            WizardLockedRelation FASubclass = new WizardLockedRelation(5600, JoinType.LeftOuter);
            FASubclass.AddLockedRelatedFieldCondition(1, 6);
            tableFASubclass.AddLockedTableRelation(FASubclass);

            WizardLockedStageTable tableVendor = new WizardLockedStageTable(23);
            WizardLockedColumn VendorName = new WizardLockedColumn(2, "VendorName", false, true, true);
            tableVendor.AddLockedColumn(VendorName);
            WizardLockedRelation Vendor = new WizardLockedRelation(5600, JoinType.LeftOuter);
            Vendor.AddLockedRelatedFieldCondition(1, 11);
            tableVendor.AddLockedTableRelation(Vendor);

            // The employee's first (2) and last (4) names are staged so the responsible employee
            // name can be built in the attribute SQL.
            WizardLockedStageTable tableEmployee = new WizardLockedStageTable(5200);
            WizardLockedColumn RespEmplFirstName = new WizardLockedColumn(2, "RespEmplFirstName", false, true, true);
            tableEmployee.AddLockedColumn(RespEmplFirstName);
            WizardLockedColumn RespEmplLastName = new WizardLockedColumn(4, "RespEmplLastName", false, true, true);
            tableEmployee.AddLockedColumn(RespEmplLastName);
            WizardLockedRelation Employee = new WizardLockedRelation(5600, JoinType.LeftOuter);
            Employee.AddLockedRelatedFieldCondition(1, 16);
            tableEmployee.AddLockedTableRelation(Employee);

            // Table 23 is staged a second time with its own relation on field 23 (MaintVendorNo),
            // so the maintenance vendor's name resolves independently of the vendor joined on
            // field 11; the SQL below refers to this copy as [Vendor1].
            WizardLockedStageTable tableVendor1 = new WizardLockedStageTable(23);
            WizardLockedColumn MaintVendorName = new WizardLockedColumn(2, "MaintVendorName", false, true, true);
            tableVendor1.AddLockedColumn(MaintVendorName);
            WizardLockedRelation Vendor1 = new WizardLockedRelation(5600, JoinType.LeftOuter);
            Vendor1.AddLockedRelatedFieldCondition(1, 23);
            tableVendor1.AddLockedTableRelation(Vendor1);

            WizardLockedStageTable tableLocation = new WizardLockedStageTable(14);
            WizardLockedColumn LocationName = new WizardLockedColumn(2, "LocationName", false, true, true);
            tableLocation.AddLockedColumn(LocationName);
            WizardLockedRelation Location = new WizardLockedRelation(5600, JoinType.LeftOuter);
            Location.AddLockedRelatedFieldCondition(1, 9);
            tableLocation.AddLockedTableRelation(Location);

            WizardLockedStageTable tableFALocation = new WizardLockedStageTable(5609);
            WizardLockedColumn FALocationName = new WizardLockedColumn(2, "FALocationName", false, true, true);
            tableFALocation.AddLockedColumn(FALocationName);
            WizardLockedRelation FALocation = new WizardLockedRelation(5600, JoinType.LeftOuter);
            FALocation.AddLockedRelatedFieldCondition(1, 10);
            tableFALocation.AddLockedTableRelation(FALocation);
            #endregion

            #region dimension
            WizardLockedDimFromTable dimFixedAsset = new WizardLockedDimFromTable();

            // Combines code and name: for VendorNo 'V100' and name 'Acme' it yields 'V100 - Acme',
            // and an empty code yields 'N/A'. An empty or missing name drops the whole suffix,
            // because NULLIF turns '' into NULL, ' - ' + NULL is NULL under SQL Server's default
            // settings, and ISNULL then substitutes ''.
            WizardLockedColumn VendorNoNameColumn = new WizardLockedColumn("VendorNoName", "nvarchar(255)", "ISNULL(NULLIF([FixedAsset].VendorNo, ''), 'N/A') + ISNULL(' - ' + NULLIF([Vendor].Name, ''), '')", false);
            WizardLockedDimensionAttribute VendorNoNameAttribut = new WizardLockedDimensionAttribute("Vendor No", VendorNoNameColumn);
            dimFixedAsset.AddLockedAnalyticalAttribute(VendorNoNameAttribut);

            // Same code-and-name pattern as Vendor No, reading the name from [FAClass]; the
            // subclass, maintenance vendor and FA location attributes below repeat it with their
            // own tables.
            WizardLockedColumn FAClassCodeNameColumn = new WizardLockedColumn("FAClassCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([FixedAsset].FAClassCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([FAClass].Name, ''), '')", false);
            WizardLockedDimensionAttribute FAClassCodeNameAttribut = new WizardLockedDimensionAttribute("FA Class Code", FAClassCodeNameColumn);
            dimFixedAsset.AddLockedAnalyticalAttribute(FAClassCodeNameAttribut);

            WizardLockedColumn FASubclassCodeNameColumn = new WizardLockedColumn("FASubclassCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([FixedAsset].FASubclassCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([FASubclass].Name, ''), '')", false);
            WizardLockedDimensionAttribute FASubclassCodeNameAttribut = new WizardLockedDimensionAttribute("FA Subclass Code", FASubclassCodeNameColumn);
            dimFixedAsset.AddLockedAnalyticalAttribute(FASubclassCodeNameAttribut);

            // Unlike the code attributes, Budgeted Asset, Inactive and Blocked take their text
            // from i.Description, j.Description and k.Description, showing 'N/A' whenever that
            // value is NULL.
            WizardLockedColumn BudgetedAssetColumn = new WizardLockedColumn("BudgetedAssetDesc", "nvarchar(255)", "ISNULL(i.Description, 'N/A')", false);
            WizardLockedDimensionAttribute BudgetedAssetAttribut = new WizardLockedDimensionAttribute("Budgeted Asset", BudgetedAssetColumn);
            dimFixedAsset.AddLockedAnalyticalAttribute(BudgetedAssetAttribut);

            WizardLockedColumn InactiveColumn = new WizardLockedColumn("InactiveDesc", "nvarchar(255)", "ISNULL(j.Description, 'N/A')", false);
            WizardLockedDimensionAttribute InactiveAttribut = new WizardLockedDimensionAttribute("Inactive", InactiveColumn);
            dimFixedAsset.AddLockedAnalyticalAttribute(InactiveAttribut);


            // Differs from the other patterns in two ways. The ' - ' separator is always present,
            // and the name is the last name, a space, then the first name, or 'N/A' when LastName
            // is NULL. For employee 'E7' it yields 'E7 - Last First', or 'E7 - N/A' with no
            // matching employee.
            WizardLockedColumn RespEmplNoNameColumn = new WizardLockedColumn("RespEmplNoDesc", "nvarchar(255)", "ISNULL(NULLIF([FixedAsset].ResponsibleEmployee, ''), 'N/A') + ' - ' + CASE WHEN [Employee].LastName IS NULL THEN 'N/A' ELSE [Employee].LastName + ' ' + [Employee].FirstName END", false);
            WizardLockedDimensionAttribute RespEmplNoNameAttribut = new WizardLockedDimensionAttribute("Resp Empl No", RespEmplNoNameColumn);
            dimFixedAsset.AddLockedAnalyticalAttribute(RespEmplNoNameAttribut);

            // Setting UseOnAnalysis lets the staged column itself be the attribute, with no
            // computed expression; FAPostingGroup below is handled the same way.
            SerialNo.UseOnAnalysis = true;
            WizardLockedDimensionAttribute SerialNoAttribut = new WizardLockedDimensionAttribute("Serial No", SerialNo);
            dimFixedAsset.AddLockedAnalyticalAttribute(SerialNoAttribut);

            WizardLockedColumn MaintVendorNoNameColumn = new WizardLockedColumn("MaintVendorNoName", "nvarchar(255)", "ISNULL(NULLIF([FixedAsset].MaintenanceVendorNo, ''), 'N/A') + ISNULL(' - ' + NULLIF([Vendor1].Name, ''), '')", false);
            WizardLockedDimensionAttribute MaintVendorNoNameAttribut = new WizardLockedDimensionAttribute("Maint Vendor No", MaintVendorNoNameColumn);
            dimFixedAsset.AddLockedAnalyticalAttribute(MaintVendorNoNameAttribut);

            WizardLockedColumn FALocationCodeNameColumn = new WizardLockedColumn("FALocationCodeName", "nvarchar(255)", "ISNULL(NULLIF([FixedAsset].FALocationCode, ''), 'N/A') + ISNULL(' - ' + NULLIF([FALocation].Name, ''), '')", false);
            WizardLockedDimensionAttribute FALocationCodeNameAttribut = new WizardLockedDimensionAttribute("FA Location Code", FALocationCodeNameColumn);
            dimFixedAsset.AddLockedAnalyticalAttribute(FALocationCodeNameAttribut);

            WizardLockedColumn BlockedColumn = new WizardLockedColumn("BlockedDesc", "nvarchar(255)", "ISNULL(k.Description, 'N/A')", false);
            WizardLockedDimensionAttribute BlockedAttribut = new WizardLockedDimensionAttribute("Blocked", BlockedColumn);
            dimFixedAsset.AddLockedAnalyticalAttribute(BlockedAttribut);

            // No gets no NULLIF or 'N/A' fallback, unlike the other codes. 'FA001' with
            // description 'Truck' gives 'FA001 - Truck', and an empty description gives just
            // 'FA001'.
            WizardLockedColumn NoName = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[FixedAsset].No + ISNULL(' - ' + NULLIF([FixedAsset].Description, ''), '')", false);
            WizardLockedDimensionAttribute NoNameAttribut = new WizardLockedDimensionAttribute("Fixed Asset ID", NoName);
            dimFixedAsset.AddLockedAnalyticalAttribute(NoNameAttribut);

            FAPostingGroup.UseOnAnalysis = true;
            WizardLockedDimensionAttribute FAPostingGroupAttribut = new WizardLockedDimensionAttribute("FA Posting Group", FAPostingGroup);
            dimFixedAsset.AddLockedAnalyticalAttribute(FAPostingGroupAttribut);


            // Four hierarchies are added, each ending at the Fixed Asset level. This one adds its
            // levels in the order class code, subclass code, then asset.
            WizardLockedDimensionHierarchy FAClassCodeFixedAssetHierarchy = new WizardLockedDimensionHierarchy("Hierarchy");
            FAClassCodeFixedAssetHierarchy.AddLockedLevel("FA Class Code");
            FAClassCodeFixedAssetHierarchy.AddLockedLevel("FA Subclass Code");
            FAClassCodeFixedAssetHierarchy.AddLockedLevel("Fixed Asset");
            dimFixedAsset.AddLockedAnalyticalHierarchy(FAClassCodeFixedAssetHierarchy);

            WizardLockedDimensionHierarchy ResponsibleEmployeeFixedAssetHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 1");
            ResponsibleEmployeeFixedAssetHierarchy.AddLockedLevel("Responsible Employee");
            ResponsibleEmployeeFixedAssetHierarchy.AddLockedLevel("Fixed Asset");
            dimFixedAsset.AddLockedAnalyticalHierarchy(ResponsibleEmployeeFixedAssetHierarchy);

            WizardLockedDimensionHierarchy FALocationCodeFixedAssetHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 2");
            FALocationCodeFixedAssetHierarchy.AddLockedLevel("FA Location Code");
            FALocationCodeFixedAssetHierarchy.AddLockedLevel("Fixed Asset");
            dimFixedAsset.AddLockedAnalyticalHierarchy(FALocationCodeFixedAssetHierarchy);

            WizardLockedDimensionHierarchy FAPostingGroupFixedAssetHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 3");
            FAPostingGroupFixedAssetHierarchy.AddLockedLevel("FA Posting Group");
            FAPostingGroupFixedAssetHierarchy.AddLockedLevel("Fixed Asset");
            dimFixedAsset.AddLockedAnalyticalHierarchy(FAPostingGroupFixedAssetHierarchy);
            #endregion

            // Tables are attached in the order they were built, main table first. The index uses
            // the same FixedAssetNo column object that was staged and locked above.
            dimFixedAsset.AddLockedTable(tableFixedAsset);
            dimFixedAsset.AddLockedTable(tableFAClass);
            dimFixedAsset.AddLockedTable(tableFASubclass);
            dimFixedAsset.AddLockedTable(tableVendor);
            dimFixedAsset.AddLockedTable(tableEmployee);
            dimFixedAsset.AddLockedTable(tableVendor1);
            dimFixedAsset.AddLockedTable(tableLocation);
            dimFixedAsset.AddLockedTable(tableFALocation);
            dimFixedAsset.AddLockedIndex(FixedAssetNo);
            return dimFixedAsset;
        }

        /// <summary>
        /// Builds a new list on every get, so a caller that changes the returned list does not
        /// affect later reads.
        /// </summary>
        public override List<string> OtherLockedStdDwhColumns
        {
            get
            {
                return new List<string>() { "BI4Type" };
            }
        }

    }
}
