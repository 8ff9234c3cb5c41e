/*
 * Abstract base for module objects stored as XML. It holds ten string header values that are
 * mapped to XML attributes, and helpers that copy them between objects or read and write them by
 * hand. The XmlInclude list names the derived types so an XmlSerializer built on this base type
 * can handle them. Subclasses that implement IXmlSerializable, such as BI4Cube, call
 * ReadXmlObjectAttributes while the reader sits on their element, and WriteXmlObjectAttributes
 * before writing any child content. Equality looks at only four of the ten values.
 */
using System.Xml;
using System.Xml.Serialization;
using RenveRex.Model.Modules.Cube;
using RenveRex.Model.Modules.Dimension;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Model.Modules.ProcessFlow;
using RenveRex.Model.Modules.Script;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.Modules.Translations;
using RenveRex.Module.Classes.Tabular;
using RenveRex.Module.Classes.Translations;

namespace RenveRex.Model.Modules.Base
{
    /// <summary>
    /// XmlSerializer handles a derived type through a property or root typed as ObjectXml only if
    /// that type is listed here; an unlisted subclass makes the serializer throw
    /// InvalidOperationException.
    /// </summary>
    [XmlInclude(typeof(DeploymentFlowObject))]
    [XmlInclude(typeof(ProcessFlow.ProcessFlow))]
    [XmlInclude(typeof(ScriptObject))]
    [XmlInclude(typeof(TablesColumns.TablesColumns))]
    [XmlInclude(typeof(TranslationOptions))]
    [XmlInclude(typeof(BI4CubeTranslation))]
    [XmlInclude(typeof(BI4Cube))]
    [XmlInclude(typeof(BI4DimensionTranslation))]
    [XmlInclude(typeof(BI4Cube))]    
    [XmlInclude(typeof(BI4Dimension))]
    [XmlInclude(typeof(BI4TabDimension))]
    public abstract class ObjectXml
    {
        #region [ "Members" ]

        /// <summary>
        /// bi4Product, bi4ObjectVersion and bi4Module start as null, while the other seven start
        /// empty. Under XmlSerializer a null attribute is left out, but an empty one is written as
        /// an attribute with no value.
        /// </summary>
        protected string bi4Product;
        protected string bi4ObjectVersion;
        protected string bi4Module;        
        protected string renveRexVersion = string.Empty;
        /// <summary>
        /// Backing field for the LanvoTorSourceVersion property and attribute. The field name
        /// differs from the property name, so trace this value by the property name.
        /// </summary>
        protected string datasourceversion = string.Empty;
        protected string sqlversion = string.Empty;
        protected string sqltype = string.Empty;
        protected string executeAfterDeployment = string.Empty;
        protected string processFlowPriority = string.Empty;
        protected string deploymentFlowPriority = string.Empty;
        #endregion

        #region [ "Constructors" ]

        public ObjectXml()
        {

        }

        #endregion

        #region [ "Accessors" ]

        /// <summary>
        /// Each accessor simply passes through to its field. It is written as an XML attribute
        /// named after the property, which is the same name ReadXmlObjectAttributes and
        /// WriteXmlObjectAttributes use by hand.
        /// </summary>
        [XmlAttribute]
        public string BI4Product
        {
            get { return bi4Product; }
            set { bi4Product = value; }
        }

        [XmlAttribute]
        public string BI4ObjectVersion
        {
            get { return bi4ObjectVersion; }
            set { bi4ObjectVersion = value; }
        }

        [XmlAttribute]
        public string BI4Module
        {
            get { return bi4Module; }
            set { bi4Module = value; }
        }

        [XmlAttribute]
        public string RenveRexVersion
        {
            get { return renveRexVersion; }
            set { renveRexVersion = value; }
        }

        /// <summary>
        /// The attribute name comes from this property, but the value lives in datasourceversion.
        /// </summary>
        [XmlAttribute]
        public string LanvoTorSourceVersion
        {
            get { return datasourceversion; }
            set { datasourceversion = value; }
        }

        [XmlAttribute]
        public string SqlVersion
        {
            get { return sqlversion; }
            set { sqlversion = value; }
        }

        [XmlAttribute]
        public string SqlType
        {
            get { return sqltype; }
            set { sqltype = value; }
        }

        [XmlAttribute]
        public string ExecuteAfterDeployment
        {
            get { return executeAfterDeployment; }
            set { executeAfterDeployment = value; }
        }

        [XmlAttribute]
        public string ProcessFlowPriority
        {
            get { return processFlowPriority; }
            set { processFlowPriority = value; }
        }

        [XmlAttribute]
        public string DeploymentFlowPriority
        {
            get { return deploymentFlowPriority; }
            set { deploymentFlowPriority = value; }
        }

        #endregion

        #region [ "Public Methods" ]

        /// <summary>
        /// Gives true when obj is any ObjectXml, derived types included, and RenveRexVersion,
        /// SqlVersion, SqlType and BI4Module match by ordinal string comparison. Product, object
        /// version, data source version and the three flow values are ignored, so two objects that
        /// differ only in BI4Product compare equal. A null or non-ObjectXml argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            ObjectXml objXmlRoot = obj as ObjectXml;
            return objXmlRoot != null &&
                objXmlRoot.renveRexVersion == renveRexVersion &&
                objXmlRoot.sqlversion == sqlversion &&
                objXmlRoot.sqltype == sqltype &&
                objXmlRoot.bi4Module == bi4Module;
        }

        /// <summary>
        /// Copies all ten header values from objXml; strings are immutable, so sharing them is
        /// harmless. Child content such as a cube or a deployment flow is not copied. A null objXml
        /// throws NullReferenceException at the first property read.
        /// </summary>
        public void CopyAttributes(ObjectXml objXml ) 
        {
            LanvoTorSourceVersion = objXml.LanvoTorSourceVersion;
            RenveRexVersion = objXml.RenveRexVersion;            
            BI4Module = objXml.BI4Module;          
            BI4ObjectVersion = objXml.BI4ObjectVersion;
            BI4Product = objXml.BI4Product;
            DeploymentFlowPriority = objXml.DeploymentFlowPriority;
            ExecuteAfterDeployment = objXml.ExecuteAfterDeployment;
            ProcessFlowPriority = objXml.ProcessFlowPriority;           
            SqlType = objXml.SqlType;
            SqlVersion = objXml.SqlVersion;
        }

        /// <summary>
        /// Must be called while the reader is positioned on the element itself; BI4Cube calls
        /// MoveToContent first. GetAttribute returns null for a missing attribute, so an absent
        /// attribute replaces even the empty-string defaults with null.
        /// </summary>
        protected void ReadXmlObjectAttributes(XmlReader reader)
        {
            LanvoTorSourceVersion = reader.GetAttribute("LanvoTorSourceVersion");
            RenveRexVersion = reader.GetAttribute("RenveRexVersion");           
            BI4Module = reader.GetAttribute("BI4Module");           
            BI4ObjectVersion = reader.GetAttribute("BI4ObjectVersion");
            BI4Product = reader.GetAttribute("BI4Product");
            DeploymentFlowPriority = reader.GetAttribute("DeploymentFlowPriority");
            ExecuteAfterDeployment = reader.GetAttribute("ExecuteAfterDeployment");
            ProcessFlowPriority = reader.GetAttribute("ProcessFlowPriority");          
            SqlType = reader.GetAttribute("SqlType");
            SqlVersion = reader.GetAttribute("SqlVersion");
        }

        /// <summary>
        /// Writes all ten values as attributes of the current element. It must run after the
        /// element start and before any child content, because XmlWriter rejects attributes once
        /// content has been written. The names match ReadXmlObjectAttributes, so writing and then
        /// reading gives the values back.
        /// </summary>
        protected void WriteXmlObjectAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString("LanvoTorSourceVersion", LanvoTorSourceVersion);
            writer.WriteAttributeString("RenveRexVersion", RenveRexVersion);           
            writer.WriteAttributeString("BI4Module", BI4Module);           
            writer.WriteAttributeString("BI4ObjectVersion", BI4ObjectVersion);
            writer.WriteAttributeString("BI4Product", BI4Product);
            writer.WriteAttributeString("DeploymentFlowPriority", DeploymentFlowPriority);
            writer.WriteAttributeString("ExecuteAfterDeployment", ExecuteAfterDeployment);
            writer.WriteAttributeString("ProcessFlowPriority", ProcessFlowPriority);           
            writer.WriteAttributeString("SqlType", SqlType);
            writer.WriteAttributeString("SqlVersion", SqlVersion);
        }

        #endregion
    }
}
