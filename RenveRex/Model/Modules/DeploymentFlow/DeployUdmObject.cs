/*
 * XML model for the deployUdm element of a deployment flow: a deployObject string and a list of
 * ScriptType entries written as dswTables/dswTable. The constructor creates the list, so a new
 * object, or one read from XML without dswTables, has an empty list rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RenveRex.Module.Classes.ProcessFlow;

namespace RenveRex.Model.Modules.DeploymentFlow
{
    [XmlRoot("deployUdm")]
    public class DeployUdmObject
    {
        private string deployObject;
        private List<ScriptType> dswTables;

        #region [ "Constructors" ]

        public DeployUdmObject()
        {
            dswTables = new List<ScriptType>();
        }

        #endregion

        #region [ "Accessors" ]

        [XmlElement("deployObject")]
        public string DeployObject
        {
            get
            {
                return deployObject;
            }
            set
            {
                deployObject = value;
            }
        }

        [XmlArray("dswTables")]
        [XmlArrayItem("dswTable")]
        public List<ScriptType> DswTables
        {
            get
            {
                return dswTables;
            }
            set
            {
                dswTables = value;
            }
        }

        #endregion
    }
}
