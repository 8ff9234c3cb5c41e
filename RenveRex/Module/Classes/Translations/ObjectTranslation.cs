namespace RenveRex.Module.Classes.Translations
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;
	
	
	/// <summary>
	/// Class to represent 'ObjectTranslation'.
	/// </summary>
	public class ObjectTranslation
	{
		/// <summary>
		/// Written as the ID child element; a null value is omitted from the output.
		/// </summary>
		private string id;

		/// <summary>
		/// Starts as an empty list, so a new object serializes an empty Translations element rather
		/// than omitting it; the setter can still replace it with null.
		/// </summary>
		private System.Collections.Generic.List<BI4Translation> translations = new System.Collections.Generic.List<BI4Translation>();

		/// <summary>
		/// Initializes new instance object.
		/// </summary>
		public ObjectTranslation()
		{
		}

	/// <summary>
	/// Gets or sets System.String.
	/// </summary>
	[XmlElement("ID")]
	public string ID
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}
		
		/// <summary>
		/// Gets or sets objects of type <see cref="BI4Translation"/>.
		/// </summary>
		[XmlArray("Translations")]
		[XmlArrayItem("Translation")]
	public System.Collections.Generic.List<BI4Translation> Translations
		{
			get
			{
				return this.translations;
			}
			set
			{
				this.translations = value;
			}
		}
	}
}
