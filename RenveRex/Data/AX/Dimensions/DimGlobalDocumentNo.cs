/*
 * Registers the global document number dimension (module ID 311) as a multi-instance
 * DimensionModule exported for MEF discovery, and names its flow files and its
 * GlobalDocumentNo.xml analysis file. It defines no locked wizard structure of its own, so
 * DimensionModule's version applies.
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
	[ModuleUsage(ModuleName = "DimGlobalDocumentNo", ModuleID = "311", InstanceType = InstanceType.Multi, ModuleType = typeof(DimensionModule))]
	//Export
	[Export]
	public class DimGlobalDocumentNo : DimensionModule
	{
		public DimGlobalDocumentNo()
		{
			this.DeploymentFile = "DeploymentFlow.xml";
			this.ProcessFile = "ProcessFlow.xml";
			this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Global_Document_No.";
			this.AnalysisFile = "GlobalDocumentNo.xml";
			this.TranslationOptionsFile = "";
		}
		public override string Description { get { return ""; } }
		public override string Name { get { return "Global Document No"; } }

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
	}
}
