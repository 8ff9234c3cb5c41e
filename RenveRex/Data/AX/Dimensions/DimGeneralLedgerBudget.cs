/*
 * Defines the general ledger budget dimension. Its constructor names the flow files and the
 * GLBudget.xml analysis file. SetWizardLocked60Propertis builds stage table 29 with three columns,
 * adds a single SQL-computed Name Desc attribute, attaches the table and indexes it on the Name
 * column.
 */
using System.Data.SqlClient;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.ComponentModel.Composition;
using RenveRex.Model.Enums;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
	[ModuleUsage(ModuleName = "DimGeneralLedgerBudget", ModuleID = "85", InstanceType = InstanceType.Multi, ModuleType = typeof(DimensionModule))]
	//Export
	[Export]
	public class DimGeneralLedgerBudget : DimensionModule
	{
		public DimGeneralLedgerBudget()
		{
			this.DeploymentFile = "DeploymentFlow.xml";
			this.ProcessFile = "ProcessFlow.xml";
			this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.General_Ledger_Budget.";
			this.AnalysisFile = "GLBudget.xml";
			this.TranslationOptionsFile = "";
		}
		public override string Description { get { return ""; } }
		public override string Name { get { return "General Ledger Budget"; } }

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

		public override string AnalyticalObjectId { get { return "GL Budget"; } }
		public override WizardLockedDimFromTable SetWizardLocked60Propertis()
		{
			WizardLockedStageTable table29;
			WizardLockedColumn wCol29_6;
			table29 = new WizardLockedStageTable(29);
			// All three columns of table 29 are marked DeselectOnAnalysis. Only Description (field
			// 1) is also unlocked; Name and SubModel stay locked.
			wCol29_6 = new WizardLockedColumn(6, "Name", true, false, false);
			wCol29_6.DeselectOnAnalysis();
			table29.AddLockedColumn(wCol29_6);
			WizardLockedColumn wCol29_5 = new WizardLockedColumn(5, "SubModel", true, false, false);
			wCol29_5.DeselectOnAnalysis();
			table29.AddLockedColumn(wCol29_5);
			WizardLockedColumn wCol29_1 = new WizardLockedColumn(1, "Description", false, true, true);
			wCol29_1.SetUnlocked();
			wCol29_1.DeselectOnAnalysis();
			table29.AddLockedColumn(wCol29_1);

			WizardLockedDimFromTable dimFromT=new WizardLockedDimFromTable();
			// MODELID 'B1' with TXT 'Main' gives 'B1 - Main'; with TXT '' or NULL the suffix drops
			// and the value is 'B1'. No column of table 29 becomes an attribute, so Name Desc is
			// the only one.
			WizardLockedColumn wCol_NameDesc = new WizardLockedColumn("NameDesc", "nvarchar(500)", "[BUDGETMODEL].MODELID + ISNULL(' - ' + NULLIF([BUDGETMODEL].TXT, ''), '')", false);
			WizardLockedDimensionAttribute wDA_NameDesc = new WizardLockedDimensionAttribute("Name Desc", wCol_NameDesc);
			dimFromT.AddLockedAnalyticalAttribute(wDA_NameDesc);

			dimFromT.AddLockedTable(table29);
			// The index is field 6 (Name), not field 1.
			dimFromT.AddLockedIndex(wCol29_6);
			return dimFromT;
		}
	}
}
