/*
 * Pairs a Deployment, serialized as the DeploymentFlow child element, with the shared ObjectXml
 * header. It uses default XmlSerializer mapping, so the header is written as attributes through
 * the base properties.
 */
using System.Xml.Serialization;
using RenveRex.Model.Modules.Base;

namespace RenveRex.Model.Modules.DeploymentFlow
{
    public class DeploymentFlowObject : ObjectXml
    {
        #region [ "Members" ]

        private Deployment deploymentFlow;

        #endregion

        #region [ "Constructors" ]

        public DeploymentFlowObject()
        {
        }

        #endregion

        #region [ "Accessors" ]

        [XmlElement("DeploymentFlow")]
        public Deployment DeploymentFlow
        {
            get { return deploymentFlow; }
            set { deploymentFlow = value; }
        }

        #endregion
    }
}
