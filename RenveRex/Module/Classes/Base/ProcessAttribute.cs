namespace RenveRex.Module.Classes.Base
{
	using RenveRex.Model.Modules.Base;
	using System;
	
	/// <summary>
	/// Class to represent 'ProcessAttribute'.
	/// </summary>
	public class ProcessAttribute
	{
		/// <summary>
		/// Gets or sets <see cref="RenveRex.Module.Classes.Base.ModuleTypeModel"/>.
		/// </summary>
		public ModuleTypeModel ModuleType { get; set; }
		/// <summary>
		/// Gets or sets System.String.
		/// </summary>
		public string SQLProcedureName { get; set; }
	}
}
