/*
 * Registers the fixed assets location dimension (module ID 317) as a multi-instance
 * DimensionModule exported for MEF discovery, and names its flow files and its FALocation.xml
 * analysis file. It defines no locked wizard structure of its own, so DimensionModule's version
 * applies.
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
	[ModuleUsage(ModuleName = "DimFixedAssetsLocation", ModuleID = "317", InstanceType = InstanceType.Multi, ModuleType = typeof(DimensionModule))]
	//Export
	[Export]
	public class DimFixedAssetsLocation : DimensionModule
	{
		public DimFixedAssetsLocation()
		{
			this.DeploymentFile = "DeploymentFlow.xml";
			this.ProcessFile = "ProcessFlow.xml";
			this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Fixed_Assets_Location.";
			this.AnalysisFile = "FALocation.xml";
			this.TranslationOptionsFile = "";
		}
		public override string Description { get { return ""; } }
		protected override bool? IsModuleDeployed()
		{
			// Returns false rather than null, a definite not-deployed answer.
			return false;

		}
		public override string Name { get { return "Fixed Assets Location"; } }


		public override System.Windows.Media.Color ModuleColor { get => color; set => color = value; }
		/// <summary>
		/// Backing field for ModuleColor; it stays DarkBlue until the setter replaces it.
		/// </summary>
		System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

	}
}
