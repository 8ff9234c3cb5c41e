/*
 * Registers the fixed asset dimension as a multi-instance DimensionModule that MEF can discover
 * through [Export], and names its deployment, process and FixedAsset.xml analysis files.
 * SetWizardLocked60Propertis builds one stage table of four columns. It wraps three of those
 * columns and two SQL-computed columns as analytical attributes, and registers the FixedAsset
 * column as the index. The WizardLockedDimFromTable it returns holds the module's whole locked
 * definition.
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
	[ModuleUsage(ModuleName = "DimFixedAsset", ModuleID = "316", InstanceType = InstanceType.Multi, ModuleType = typeof(DimensionModule))]
	//Export
	[Export]
	public class DimFixedAsset : DimensionModule
	{
		public DimFixedAsset()
		{
			this.DeploymentFile = "DeploymentFlow.xml";
			this.ProcessFile = "ProcessFlow.xml";
			this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Fixed_Asset.";
			this.AnalysisFile = "FixedAsset.xml";
			this.TranslationOptionsFile = "";
		}
		public override string Description { get { return ""; } }
		protected override bool? IsModuleDeployed()
		{
			// Returns false rather than null, so callers get a definite not-deployed answer.
			return false;

		}
		public override string Name { get { return "Fixed Asset"; } }

		public override System.Windows.Media.Color ModuleColor { get => color; set => color = value; }
		/// <summary>
		/// Backing field for ModuleColor; it stays DarkBlue until the setter replaces it.
		/// </summary>
		System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

		public override string AnalyticalObjectId { get { return "Fixed Asset"; } }
		public override WizardLockedDimFromTable SetWizardLocked60Propertis()
		{
			// table115 and wCol115_1 are declared up front because later steps reuse them: the
			// column for an attribute and the index, the table for AddLockedTable.
			WizardLockedStageTable table115;
			WizardLockedColumn wCol115_1;

			WizardLockedDimFromTable dimFromT=new WizardLockedDimFromTable();

			table115 = new WizardLockedStageTable(1165);

			wCol115_1 = new WizardLockedColumn(1, "FixedAsset", false, false, false);
			table115.AddLockedColumn(wCol115_1);
			WizardLockedColumn wCol115_5 = new WizardLockedColumn(5, "FixedAssetDesc", false, false, false);
			// FixedAssetDesc, FixedAssetInsurancePolicyNum and FixedAssetInsuredValue are each
			// unlocked after construction, while FixedAsset (field 1) is left locked and later
			// becomes the index.
			wCol115_5.SetUnlocked();
			table115.AddLockedColumn(wCol115_5);
			WizardLockedColumn wCol115_14 = new WizardLockedColumn(14, "FixedAssetInsurancePolicyNum", false, false, false);
			wCol115_14.SetUnlocked();
			table115.AddLockedColumn(wCol115_14);
			WizardLockedColumn wCol115_15 = new WizardLockedColumn(15, "FixedAssetInsuredValue", false, false, false);
			wCol115_15.SetUnlocked();
			table115.AddLockedColumn(wCol115_15);

			// The SQL expression joins ASSETID and NAME with ' - ', so ASSETID 'A1' and NAME
			// 'Truck' yield 'A1 - Truck'. No ISNULL wraps this expression, unlike the Fixed Asset
			// Type column below.
			WizardLockedColumn wCol_FixedAssetCodeDesc = new WizardLockedColumn("FixedAssetCodeDesc", "nvarchar(200)", "[ASSETTABLE].ASSETID + ' - ' + [ASSETTABLE].NAME", false);
			WizardLockedDimensionAttribute wDA_FixedAssetCodeDesc = new WizardLockedDimensionAttribute("Fixed Asset", wCol_FixedAssetCodeDesc);
			dimFromT.AddLockedAnalyticalAttribute(wDA_FixedAssetCodeDesc);

			// These attributes are built from the column objects already added to table115 rather
			// than from new columns.
			WizardLockedDimensionAttribute wDA_FixedAssetDesc = new WizardLockedDimensionAttribute("Fixed Asset Desc", wCol115_5);
			dimFromT.AddLockedAnalyticalAttribute(wDA_FixedAssetDesc);

			WizardLockedDimensionAttribute wDA_FixedAssetCode = new WizardLockedDimensionAttribute("Fixed Asset Code", wCol115_1);
			dimFromT.AddLockedAnalyticalAttribute(wDA_FixedAssetCode);

			WizardLockedDimensionAttribute wDA_FixedAssetInsurancePolicyNum = new WizardLockedDimensionAttribute("Fixed Asset Insurance Policy Num", wCol115_14);
			dimFromT.AddLockedAnalyticalAttribute(wDA_FixedAssetInsurancePolicyNum);

			WizardLockedDimensionAttribute wDA_FixedAssetInsuredValue = new WizardLockedDimensionAttribute("Fixed Asset Insured Value", wCol115_15);
			dimFromT.AddLockedAnalyticalAttribute(wDA_FixedAssetInsuredValue);

			// Falls back to 'N/A' when b.Description is NULL. The alias b is not declared here, so
			// the SQL this expression is placed into must supply it.
			WizardLockedColumn wCol_FixedAssetAssetType = new WizardLockedColumn("FixedAssetAssetType", "nvarchar(200)", "ISNULL(b.Description,'N/A')", false);
			WizardLockedDimensionAttribute wDA_FixedAssetAssetType = new WizardLockedDimensionAttribute("Fixed Asset Type", wCol_FixedAssetAssetType);
			dimFromT.AddLockedAnalyticalAttribute(wDA_FixedAssetAssetType);

			// The table is attached only after all attributes are built. The index is wCol115_1,
			// the FixedAsset column (field 1).
			dimFromT.AddLockedTable(table115);
			dimFromT.AddLockedIndex(wCol115_1);

			return dimFromT;
		}
	}
}
