/*
 * Base type for log entries serialized with XmlSerializer. The XmlInclude attributes register the
 * three derived message types, while the display-only members TypeString, Icon and Color are kept
 * out of the XML.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Media;
using RenveRex.Utility.LoggerService;
namespace RenveRex.Utility
{
    [XmlInclude(typeof(LogErrorMessage))]
    [XmlInclude(typeof(LogInfoMessage))]
    [XmlInclude(typeof(LogWarningMessage))]
    public abstract class LogMessage : ViewModelBase<LogMessage>
    {
        [XmlIgnore]
        public abstract string TypeString { get;}
        [XmlIgnore]
        public abstract Uri Icon { get; }

        [XmlElement("dateTime")]
        public string DateTime { get; set; }
        [XmlElement("mainMessage")]
        public string MainMessage { get; set; }
        [XmlElement("Code")]
        public string Code { get; set; }
        [XmlIgnore]
        public virtual Color Color { get { return Colors.Black; } }
        DetailMessage detailMessage=new DetailMessage();
        /// <summary>
        /// The element name decides the DetailMessage subtype: detailErrorMessage reads back as
        /// DetailErrorMessage, detailWarningMessage as DetailWarningMessage, and detailMessage as
        /// the base type.
        /// </summary>
        [XmlElement(Type = typeof(DetailErrorMessage), ElementName = "detailErrorMessage")]
        [XmlElement(Type = typeof(DetailWarningMessage), ElementName = "detailWarningMessage")]
        [XmlElement(Type = typeof(DetailMessage), ElementName = "detailMessage")]
        public DetailMessage DetailMessage { get { return detailMessage; } set { detailMessage = value; } }


        /// <summary>
        /// XmlSerializer needs this parameterless constructor; entries built through it keep
        /// DateTime, MainMessage and Code null until they are set.
        /// </summary>
        public LogMessage()
        {

        }
        public LogMessage(string code, string mainMessage)
        {
            // Stored as local time in text form, day-month-year order with a 24-hour clock.
            this.DateTime = System.DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
            this.MainMessage = mainMessage;
            this.Code = code;
        }
    }
}
