/*
 * One deployment setting, serialized as Name, Value and Caption child elements. XmlSerializer uses
 * the parameterless constructor when reading. The three-argument constructor is for building
 * settings in code.
 */
using System.Xml.Serialization;

namespace RenveRex.Model.Modules.DeploymentFlow
{
    public class DeploymentProperty
    {
        #region [ "Members" ]

        private string propertyName;
        private string propertyValue;
        private string propertyCaption;

        #endregion

        #region [ "Accessors" ]

        [XmlElement("Name")]
        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }
        [XmlElement("Value")]
        public string PropertyValue
        {
            get { return propertyValue; }
            set { propertyValue = value; }
        }
        [XmlElement("Caption")]
        public string PropertyCaption
        {
            get { return propertyCaption; }
            set { propertyCaption = value; }
        }

        #endregion

        #region [ "Constructors" ]

        /// <summary>
        /// Arguments come in the order name, value, caption. The body assigns caption before value,
        /// which does not affect the result.
        /// </summary>
        public DeploymentProperty(string name, string value, string caption)
        {
            propertyName = name;
            propertyCaption = caption;
            propertyValue = value;
        }

        public DeploymentProperty()
        {
            
        }
        #endregion
    }
}
