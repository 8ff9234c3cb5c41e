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
	}
}
