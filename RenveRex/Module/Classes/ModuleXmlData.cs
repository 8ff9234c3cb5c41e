namespace RenveRex.Module.Classes
{
	using RenveRex.Model.Modules.Script;
	using RenveRex.Module.Classes.DWIndexes;
	using System.Collections.Generic;

	/// <summary>
	/// Data read from a module's resources for deployment.
	/// </summary>
	public class ModuleXmlData
	{
		/// <summary>
		/// A module's warehouse scripts and the indexes to create after them.
		/// </summary>
		public class ModuleDataContainer
		{
			public string ModuleName { get; set; }
			public List<ScriptObject> ModuleScriptData { get; set; } = new List<ScriptObject>();
			public List<DWIndexObject> DWIndexData { get; set; } = new List<DWIndexObject>();
		}
	}
}
