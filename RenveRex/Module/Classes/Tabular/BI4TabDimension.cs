namespace RenveRex.Module.Classes.Tabular
{
	using RenveRex.Model.Modules.Base;
	using RenveRex.Utility;
	using Microsoft.AnalysisServices.Tabular;
	using System.Xml.Serialization;
	
	/// <summary>
	/// Class to represent 'BI4TabDimension'.
	/// </summary>
	public partial class BI4TabDimension : ObjectXml, System.Xml.Serialization.IXmlSerializable
	{
		/// <summary>
		/// Gets or sets value.
		/// </summary>
		[XmlIgnore]
		public Microsoft.AnalysisServices.Tabular.NamedMetadataObject AnalyticalObject
		{
			// Only this class can assign it; a null value is passed to the JSON serializer as is.
			get; private set;
		}
		/// <summary>
		/// Initializes new instance object.
		/// </summary>
		public BI4TabDimension()
		{
		}
		
		/// <summary>
		/// Method for Schema.
		/// </summary>
		public System.Xml.Schema.XmlSchema GetSchema()
		{
		    // Returns an empty schema, so no schema describes the JSON content of this element.
		    return new System.Xml.Schema.XmlSchema();
		}
		
		/// <summary>
		/// Method for Deserialization: the attributes, then the tabular table as JSON text.
		/// </summary>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			reader.MoveToContent();
			ReadXmlObjectAttributes(reader);
			string json = reader.ReadElementContentAsString();
			this.AnalyticalObject = JsonSerializer.DeserializeObject<Table>(json);
		}

		/// <summary>
		/// Method for Serialization.
		/// </summary>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
		   WriteXmlObjectAttributes(writer);
			// The tabular object is stored as JSON text inside the element, after the attributes,
			// so readers must parse that text back into a tabular object.
			string json = JsonSerializer.SerializeObject(this.AnalyticalObject);
			writer.WriteString(json);
		}
	}
}
