using RenveRex.Model.Modules.Base;
using System.Xml.Serialization;

namespace RenveRex.Model.Modules.Script
{
    /// <summary>
    /// Wraps one SQL script, serialized under "sqlScript".
    /// </summary>
    public class ScriptObject : ObjectXml
    {
        private string _script;

        public ScriptObject()
        {
        }

        [XmlElement("sqlScript")]
        public string Script
        {
            get { return _script; }
            set { _script = value; }
        }

        /// <summary>
        /// Name of the resource the script was read from, for the log.
        /// </summary>
        [XmlIgnore]
        public string BI4ScriptName { get; set; }
    }
}
