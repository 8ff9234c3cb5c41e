/*
 * Root XML model of a deployment flow. It holds three ScriptType lists for the stage, snapshot and
 * data-warehouse steps, each under its own wrapper element with deployObject items, plus an
 * optional deployUdm element and a list of name/value/caption properties.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RenveRex.Module.Classes.ProcessFlow;

namespace RenveRex.Model.Modules.DeploymentFlow
{
    [XmlRoot("DeploymentFlow")]
    public class Deployment
    {
        #region [ "Members" ]

        /// <summary>
        /// The three step lists are not created here. They are null on a new object, and still null
        /// after reading XML that lacks their element, so iterating them without a check throws.
        /// The properties list, by contrast, starts empty.
        /// </summary>
        private List<ScriptType> deployStageObjects;
        private List<ScriptType> deploySnapshotObjects;
        private List<ScriptType> deployDwhObjects;
        private List<DeploymentProperty> properties = new List<DeploymentProperty>();
        private DeployUdmObject deployUdm;

        #endregion

        [XmlArray("deployStage")]
        [XmlArrayItem("deployObject")]
        public List<ScriptType> DeployStageObjects
        {
            get { return deployStageObjects; }
            set { deployStageObjects = value; }
        }

        [XmlArray("deploySnapshot")]
        [XmlArrayItem("deployObject")]
        public List<ScriptType> DeploySnapshotObjects
        {
            get { return deploySnapshotObjects; }
            set { deploySnapshotObjects = value; }
        }

        [XmlArray("deployDwh")]
        [XmlArrayItem("deployObject")]
        public List<ScriptType> DeployDwhObjects
        {
            get { return deployDwhObjects; }
            set { deployDwhObjects = value; }
        }

        /// <summary>
        /// Null unless it is assigned or present in the XML.
        /// </summary>
        [XmlElement("deployUdm")]
        public DeployUdmObject DeployUdm
        {
            get { return deployUdm; }
            set { deployUdm = value; }
        }

        [XmlArray("properties")]
        [XmlArrayItem("property", typeof(DeploymentProperty))]
        public List<DeploymentProperty> Properties
        {
            get { return properties; }
            set { properties = value; }
                
        }
    }
}
