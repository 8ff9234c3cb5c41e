using System.Collections.Generic;

namespace AXServerConnector.Model.Metadata
{
    /// <summary>
    /// An AX base enum; EnumEntries holds its values in server order.
    /// </summary>
    public class AXEnum
    {
        public AXEnum()
        {
            EnumEntries = new List<SAXEnumValue>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string LabelID { get; set; }
        public string LabelString { get; set; }
        public List<SAXEnumValue> EnumEntries { get; set; }
    }

    /// <summary>
    /// A language of the AX server; IsSelected marks the languages the user picked for
    /// translations.
    /// </summary>
    public class SLangDesc
    {
        public string ISOCode { get; set; }
        public int LCID { get; set; }
        public bool IsSelected { get; set; }
    }

    public enum EConnectorProgressStatus
    {
        NotStarted,
        InProgress,
        Finished,
        Failed
    }
}
