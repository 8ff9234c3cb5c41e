/*
 * Maps an "objects" XML root to one list that mixes several module object types, all derived from
 * ObjectXml. XmlSerializer picks the element name for each item from its concrete type, such as a
 * BI4Cube written as "CubeObject", and maps it back on reading. An item whose type is not listed
 * cannot be serialized. FilePath stays out of the XML.
 */
namespace RenveRex.Module.Classes.Base
{
	using RenveRex.Model.Modules.Cube;
	using RenveRex.Model.Modules.DeploymentFlow;
	using RenveRex.Model.Modules.Dimension;
	using RenveRex.Model.Modules.ProcessFlow;
	using RenveRex.Model.Modules.Script;
	using RenveRex.Model.Modules.TablesColumns;
	using RenveRex.Model.Modules.Translations;
	using RenveRex.Module.Classes.Tabular;
	using RenveRex.Module.Classes.Translations;
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;
	
	
	/// <summary>
	/// Class to represent 'ObjectsXml'.
	/// </summary>
	[XmlRoot("objects")]
	public class ObjectsXml
	{
		/// <summary>
		/// Backing store for Objects, shared by the getter and setter.
		/// </summary>
		private System.Collections.Generic.List<RenveRex.Model.Modules.Base.ObjectXml> objects;
		
		/// <summary>
		/// Initializes new instance object.
		/// </summary>
		public ObjectsXml()
		{
		// Starting with an empty list means a fresh instance exposes an empty Objects list rather
		// than null.
		this.objects = new System.Collections.Generic.List<RenveRex.Model.Modules.Base.ObjectXml>();
		}
		/// <summary>
		/// Gets or sets objects of type <see cref="RenveRex.Model.Modules.Base.ObjectXml"/>.
		/// </summary>
		[XmlElement("ProcessFlowObject", Type = typeof(ProcessFlow))]
		[XmlElement("DeploymentFlowObject", Type = typeof(DeploymentFlowObject))]
		[XmlElement("SqlScriptObject", Type = typeof(ScriptObject))]
		[XmlElement("CubeTranslationObject", Type = typeof(BI4CubeTranslation))]
		[XmlElement("DimTranslationObject", Type = typeof(BI4DimensionTranslation))]
		[XmlElement("CubeObject", Type = typeof(BI4Cube))]
		[XmlElement("DimensionObject", Type = typeof(BI4Dimension))]
		[XmlElement("TablesColumnsObject", Type = typeof(TablesColumns))]
		[XmlElement("TranslationOptionsObject", Type = typeof(TranslationOptions))]
		[XmlElement("TabularDimensionObject", Type = typeof(BI4TabDimension))]
	public System.Collections.Generic.List<RenveRex.Model.Modules.Base.ObjectXml> Objects
		{
			get
			{
				return this.objects;
			}
			// Replaces the whole list, so later reads return the assigned instance itself.
			set
			{
				this.objects = value;
			}
		}
		
		/// <summary>
		/// Gets or sets System.String.
		/// </summary>
		[XmlIgnore]
	public string FilePath
		{
			// Holds only in memory where the document came from or goes to, since XmlIgnore keeps
			// it out of the XML.
			get; set;
		}
	}
}
