/*
 * Maps an XML root element named dtslogs to an object holding a list of record entries, for use
 * with XmlSerializer.
 */
using System.Collections.Generic;

namespace RenveRex.Model.General.SSIS
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class dtslogs
    {

        private List<dtslogsDtslogRecord> dtslogField;

        /// <summary>
        /// The list is read and written as a dtslog element whose children are each a record
        /// element, with items of type dtslogsDtslogRecord.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("record", typeof(dtslogsDtslogRecord), IsNullable = false)]
        public List<dtslogsDtslogRecord> dtslog
        {
            get
            {
                return this.dtslogField;
            }
            set
            {
                this.dtslogField = value;
            }
        }
    }
}
