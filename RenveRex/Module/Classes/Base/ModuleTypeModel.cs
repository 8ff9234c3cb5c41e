namespace RenveRex.Module.Classes.Base
{
	using System;
	using System.Xml.Serialization;
	
	/// <summary>
	/// Class to represent 'ModuleTypeModel'.
	/// </summary>
	public class ModuleTypeModel
	{
		/// <summary>
		/// Gets or sets System.Int32.
		/// </summary>
	public int OrderID
		{
			get; set;
		}
		
		/// <summary>
		/// Gets or sets System.String.
		/// </summary>
	public string ModuleName
		{
			get; set;
		}
		
		/// <summary>
		/// Gets or sets System.Boolean: a module type the user added to the plan, not one of the built-in list.
		/// </summary>
	public bool IsCustom
		{
			get; set;
		}
	}
}
