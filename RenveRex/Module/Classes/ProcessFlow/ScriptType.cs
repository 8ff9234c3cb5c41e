namespace RenveRex.Module.Classes.ProcessFlow
{
	using System;
	using System.Xml.Serialization;
	
	
	/// <summary>
	/// Class to represent 'ScriptType'.
	/// </summary>
	[Serializable]
	public class ScriptType
	{
		/// <summary>
		/// Gets or sets System.String.
		/// </summary>
		[XmlText]
	public string ScriptName
		{
			// Serialized as the element's text content; ModuleType and DataSourceID become
			// attributes on the same element.
			get; set;
		}
		
		/// <summary>
		/// Gets or sets System.String.
		/// </summary>
		[XmlAttribute]
	public string ModuleType
		{
			get; set;
		}
		
		/// <summary>
		/// Gets or sets System.String.
		/// </summary>
		[XmlAttribute]
	public string DataSourceID
		{
			get; set;
		}
		
		/// <summary>
		/// Set on a script that belongs to no module (a custom procedure), which a run takes apart from the module steps.
		/// </summary>
		[XmlAttribute]
	public bool IsIndepended
		{
			get; set;
		}
	}
}
