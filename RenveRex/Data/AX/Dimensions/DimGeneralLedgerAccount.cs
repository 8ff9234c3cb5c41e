/*
 * Defines the general ledger account dimension and its locked wizard structure.
 * SetWizardLocked60Propertis builds three stage tables: 720 with the No and Name columns, 6904
 * with the chart of accounts columns, and 6840 with the account category columns. It links 6904
 * and 6840 back to 720 through left outer relations. It then adds attributes taken from table
 * columns and from SQL expressions, and three hierarchies whose levels are given by name. Finally
 * it attaches the tables in the order 720, 6904, 6840 and makes the No column the index.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.ComponentModel.Composition;
using RenveRex.Model.Enums;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
	[ModuleUsage(ModuleName = "DimGeneralLedgerAccount", ModuleID = "84", InstanceType = InstanceType.Multi, ModuleType = typeof(DimensionModule))]
	//Export
	[Export]
	public class DimGeneralLedgerAccount : DimensionModule
	{
		public DimGeneralLedgerAccount()
		{
			this.DeploymentFile = "DeploymentFlow.xml";
			this.ProcessFile = "ProcessFlow.xml";
			this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.General_Ledger_Account.";
			this.AnalysisFile = "GLAccount.xml";
			this.TranslationOptionsFile = "TranslationOptions.xml";
		}
		public override string Description { get { return ""; } }
		public override string Name { get { return "General Ledger Account"; } }

		protected override bool? IsModuleDeployed()
		{
			// Returns false rather than null, a definite not-deployed answer.
			return false;

		}
		public override System.Windows.Media.Color ModuleColor { get => color; set => color = value; }
		/// <summary>
		/// Backing field for ModuleColor; it stays DarkBlue until the setter replaces it.
		/// </summary>
		System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

		/// <summary>
		/// "GL Account" is the same text as the last level of each hierarchy built below.
		/// </summary>
		public override string AnalyticalObjectId { get { return "GL Account"; } }
		public override WizardLockedDimFromTable SetWizardLocked60Propertis()
		{
			// table720 and wCol720_1 are declared first because the No attribute, the index and
			// both relations all point back to table 720 or its first column.
			WizardLockedStageTable table720;
			WizardLockedColumn wCol720_1;
			table720 = new WizardLockedStageTable(720);
			wCol720_1 = new WizardLockedColumn(1, "No", true, false, false);
			table720.AddLockedColumn(wCol720_1);
			// Name (field 2) is unlocked, while No (field 1) is left locked and later becomes the
			// index.
			WizardLockedColumn wCol720_2 = new WizardLockedColumn(2, "Name", false, true, true);
			wCol720_2.SetUnlocked();
			table720.AddLockedColumn(wCol720_2);
			WizardLockedStageTable table6904;
			table6904 = new WizardLockedStageTable(6904);
			// Field 65534 is this table's side of the join condition with 720 built below, and it
			// is marked DeselectOnAnalysis like LedgerChartOfAccounts.
			WizardLockedColumn wCol6904_65534 = new WizardLockedColumn(65534, "LedgerChartOfAccountsNo", false, false, false);
			wCol6904_65534.DeselectOnAnalysis();
			table6904.AddLockedColumn(wCol6904_65534);
			WizardLockedColumn wCol6904_1 = new WizardLockedColumn(1, "LedgerChartOfAccounts", false, false, false);
			wCol6904_1.DeselectOnAnalysis();
			wCol6904_1.SetUnlocked();
			table6904.AddLockedColumn(wCol6904_1);
			WizardLockedColumn wCol6904_2 = new WizardLockedColumn(2, "LedgerChartOfAccountsDesc", false, true, true);
			wCol6904_2.SetUnlocked();
			table6904.AddLockedColumn(wCol6904_2);
			// Left outer relation to table 720 pairing field 65534 with field 71. Unlike rel7202,
			// this relation is not unlocked.
			WizardLockedRelation rel720 = new WizardLockedRelation(720, JoinType.LeftOuter);
			rel720.AddLockedRelatedFieldCondition(65534, 71);
			table6904.AddLockedTableRelation(rel720);
			WizardLockedStageTable table6840;
			table6840 = new WizardLockedStageTable(6840);
			// Table 6840, all three of its columns and its relation to 720 are unlocked. All three
			// columns are also marked DeselectOnAnalysis.
			table6840.SetUnlocked();
			WizardLockedColumn wCol6840_5 = new WizardLockedColumn(5, "AccountCategoryNo", false, false, false);
			wCol6840_5.SetUnlocked();
			wCol6840_5.DeselectOnAnalysis();
			table6840.AddLockedColumn(wCol6840_5);
			WizardLockedColumn wCol6840_1 = new WizardLockedColumn(1, "AccountCategoryCode", false, false, false);
			wCol6840_1.SetUnlocked();
			wCol6840_1.DeselectOnAnalysis();
			table6840.AddLockedColumn(wCol6840_1);
			WizardLockedColumn wCol6840_2 = new WizardLockedColumn(2, "AccountCategoryName", false, false, false);
			wCol6840_2.SetUnlocked();
			wCol6840_2.DeselectOnAnalysis();
			table6840.AddLockedColumn(wCol6840_2);
			// This relation also targets table 720 and pairs field 5 (AccountCategoryNo) with
			// field 7.
			WizardLockedRelation rel7202 = new WizardLockedRelation(720, JoinType.LeftOuter);
			rel7202.AddLockedRelatedFieldCondition(5, 7);
			rel7202.SetUnlocked();
			table6840.AddLockedTableRelation(rel7202);

			WizardLockedDimFromTable dimFromT=new WizardLockedDimFromTable();

			WizardLockedDimensionAttribute wDA_No = new WizardLockedDimensionAttribute("No", wCol720_1);
			dimFromT.AddLockedAnalyticalAttribute(wDA_No);

			// MAINACCOUNTID '1100' with NAME 'Cash' gives '1100 - Cash'. With NAME '' the NULLIF
			// turns the name into NULL, ' - ' + NULL is NULL, and ISNULL leaves just '1100' with
			// no trailing dash.
			WizardLockedColumn wCol_NoNameDesc = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "MAINACCOUNTID + ISNULL(' - ' + NULLIF([MAINACCOUNT].NAME, ''), '')", false);
			WizardLockedDimensionAttribute wDA_NoNameDesc = new WizardLockedDimensionAttribute("Dim GL Account", wCol_NoNameDesc);
			dimFromT.AddLockedAnalyticalAttribute(wDA_NoNameDesc);

			WizardLockedDimensionAttribute wDA_Name = new WizardLockedDimensionAttribute("Name", wCol720_2);
			dimFromT.AddLockedAnalyticalAttribute(wDA_Name);

			// A NULL Group1 becomes 'N/A', and Group1 'G1' with an empty Group1Name gives 'G1'.
			// The aliases b, c and f used in these expressions are not declared here, so the SQL
			// they are placed into must supply them.
			WizardLockedColumn wCol_GroupCodeName1 = new WizardLockedColumn("GroupCodeName1", "nvarchar(255)", "ISNULL(b.Group1, 'N/A') + ISNULL(' - ' + NULLIF(b.Group1Name, ''), '')", false);
			WizardLockedDimensionAttribute wDA_GroupCodeName1 = new WizardLockedDimensionAttribute("Group Code1", wCol_GroupCodeName1);
			dimFromT.AddLockedAnalyticalAttribute(wDA_GroupCodeName1);

			WizardLockedColumn wCol_GroupCodeName2 = new WizardLockedColumn("GroupCodeName2", "nvarchar(255)", "ISNULL(b.Group2, 'N/A') + ISNULL(' - ' + NULLIF(b.Group2Name, ''), '')", false);
			WizardLockedDimensionAttribute wDA_GroupCodeName2 = new WizardLockedDimensionAttribute("Group Code2", wCol_GroupCodeName2);
			dimFromT.AddLockedAnalyticalAttribute(wDA_GroupCodeName2);

			// ACCOUNTCATEGORY itself has no ISNULL around it, so under SQL Server's default
			// concatenation rules a NULL category makes the whole value NULL. A NULL or empty
			// DESCRIPTION only drops the suffix.
			WizardLockedColumn wCol_AccountNoNameDesc = new WizardLockedColumn("AccountNoNameDesc", "nvarchar(255)", "[MAINACCOUNTCATEGORY].ACCOUNTCATEGORY + ISNULL(' - ' + NULLIF([MAINACCOUNTCATEGORY].DESCRIPTION, ''),'')", false);
			WizardLockedDimensionAttribute wDA_AccountNoNameDesc = new WizardLockedDimensionAttribute("Account No Name Desc", wCol_AccountNoNameDesc);
			dimFromT.AddLockedAnalyticalAttribute(wDA_AccountNoNameDesc);

			// Both NULL and '' become 'N/A', because NULLIF maps '' to NULL before ISNULL replaces
			// it.
			WizardLockedColumn wCol_AccountTypeDesc = new WizardLockedColumn("AccountTypeDesc", "nvarchar (255)", "ISNULL(NULLIF(c.Description, ''), 'N/A')", false);
			WizardLockedDimensionAttribute wDA_AccountTypeDesc = new WizardLockedDimensionAttribute("Account Type Desc", wCol_AccountTypeDesc);
			dimFromT.AddLockedAnalyticalAttribute(wDA_AccountTypeDesc);

			// This is the only attribute taken from table 6904; its LedgerChartOfAccountsNo and
			// LedgerChartOfAccounts columns are not made attributes.
			WizardLockedDimensionAttribute wDA_LedgerChartOfAccountsDesc = new WizardLockedDimensionAttribute("Ledger Chart Of Accounts Desc", wCol6904_2);
			dimFromT.AddLockedAnalyticalAttribute(wDA_LedgerChartOfAccountsDesc);

			WizardLockedColumn wCol_LedgerPostingType = new WizardLockedColumn("LedgerPostingType", "nvarchar(255)", "ISNULL(NULLIF(f.Description, ''), 'N/A')", false);
			WizardLockedDimensionAttribute wDA_LedgerPostingType = new WizardLockedDimensionAttribute("Ledger Posting Type", wCol_LedgerPostingType);
			dimFromT.AddLockedAnalyticalAttribute(wDA_LedgerPostingType);

			// Level names are plain strings that are not tied to any attribute object in this
			// method. All three hierarchies end at "GL Account".
			WizardLockedDimensionHierarchy wDH_Hierarchy = new WizardLockedDimensionHierarchy("Hierarchy");
			wDH_Hierarchy.AddLockedLevel("Account Lvl 1");
			wDH_Hierarchy.AddLockedLevel("Account Lvl 2");
			wDH_Hierarchy.AddLockedLevel("GL Account");
			dimFromT.AddLockedAnalyticalHierarchy(wDH_Hierarchy);

			WizardLockedDimensionHierarchy wDH_Hierarchy1 = new WizardLockedDimensionHierarchy("Hierarchy 1");
			wDH_Hierarchy1.AddLockedLevel("Account Type");
			wDH_Hierarchy1.AddLockedLevel("GL Account");
			dimFromT.AddLockedAnalyticalHierarchy(wDH_Hierarchy1);

			WizardLockedDimensionHierarchy wDH_Hierarchy2 = new WizardLockedDimensionHierarchy("Hierarchy 2");
			wDH_Hierarchy2.AddLockedLevel("Account Category");
			wDH_Hierarchy2.AddLockedLevel("GL Account");
			dimFromT.AddLockedAnalyticalHierarchy(wDH_Hierarchy2);
			// The tables are attached after the attributes and hierarchies, starting with 720, the
			// table both relations point to.
			dimFromT.AddLockedTable(table720);
			dimFromT.AddLockedTable(table6904);
			dimFromT.AddLockedTable(table6840);
			dimFromT.AddLockedIndex(wCol720_1);
			return dimFromT;
		}
	}
}
