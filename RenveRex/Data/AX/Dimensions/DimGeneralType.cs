/*
 * Registers the general type dimension (module ID 320) for MEF discovery, and names its flow files
 * and its GeneralType.xml analysis file. It builds no locked wizard structure. Unlike the other
 * modules here, it overrides GetModuleTables.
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
	[ModuleUsage(ModuleName = "DimGeneralType", ModuleID = "320", InstanceType = InstanceType.Multi, ModuleType = typeof(DimensionModule))]
	//Export
	[Export]
	public class DimGeneralType : DimensionModule
	{
		public DimGeneralType()
		{
			this.DeploymentFile = "DeploymentFlow.xml";
			this.ProcessFile = "ProcessFlow.xml";
			this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.General_Type.";
			this.AnalysisFile = "GeneralType.xml";
			this.TranslationOptionsFile = "";
		}
		public override string Description { get { return ""; } }
		protected override bool? IsModuleDeployed()
		{
			// Returns false rather than null, a definite not-deployed answer.
			return false;

		}
		public override string Name { get { return "General Type"; } }

		public override System.Windows.Media.Color ModuleColor { get => color; set => color = value; }
		/// <summary>
		/// Backing field for ModuleColor; it stays DarkBlue until the setter replaces it.
		/// </summary>
		System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

		/// <summary>
		/// Returns a new, empty TablesColumns on every call, so this module reports no tables of
		/// its own and callers never share one instance.
		/// </summary>
		public override TablesColumns GetModuleTables()
		{
			return new TablesColumns();
		}
	}
}
