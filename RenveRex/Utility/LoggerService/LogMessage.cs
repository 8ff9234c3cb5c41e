/*
 * Builds the XML-serializable message types used for logging. The DetailMessage family holds a
 * code, description, ID and exception text, and its error and warning subtypes add a reason and a
 * resolution. The LogMessage subclasses for error, info and warning each give a fixed icon and
 * type label, and error and warning also give a color. These display-only overrides are marked
 * XmlIgnore, so they are worked out on each read and are never written out.
 */
using System.Windows.Media;
using System.Xml.Serialization;

namespace RenveRex.Utility.LoggerService
{
    /// <summary>
    /// XmlSerializer handles a DetailErrorMessage or DetailWarningMessage stored through a
    /// DetailMessage-typed member only because these two types are listed here.
    /// </summary>
    [XmlInclude(typeof(DetailWarningMessage))]
    [XmlInclude(typeof(DetailErrorMessage))]
    public class DetailMessage
    {
        [XmlElement("Code")]
        public string Code { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
        [XmlElement("ID")]
        public string ID { get; set; }
        [XmlElement("DetailExceptionMessage")]
        public string DetailExceptionMessage { get; set; }
    }

    /// <summary>
    /// This type has the same shape as DetailWarningMessage but is a separate type, so the
    /// serialized type name still tells errors and warnings apart.
    /// </summary>
    public class DetailErrorMessage : DetailMessage
    {
        [XmlElement("Reason")]
        public string Reason { get; set; }
        [XmlElement("Resolution")]
        public string Resolution { get; set; }
    }

    public class DetailWarningMessage : DetailMessage
    {
        [XmlElement("Reason")]
        public string Reason { get; set; }
        [XmlElement("Resolution")]
        public string Resolution { get; set; }
    }

    public class LogErrorMessage : LogMessage
    {
        [XmlElement("stackTrace")]
        public string StackTrace { get; set; }
        [XmlElement("message4BI")]
        public string Message4BI { get; set; }
        /// <summary>
        /// A get-only value shown to the viewer, kept out of the XML.
        /// </summary>
        [XmlIgnore()]
        public override Color Color
        {
            get
            {
                return Colors.Red;
            }
        }
        [XmlIgnore()]
        public override System.Uri Icon
        {
            get
            {
                // Each read builds a new relative pack-style URI; RelativeOrAbsolute lets the
                // leading-slash form be built without a base address.
                return new System.Uri("/RenveRexNAV;component/Assets/views/Metro/error.png", System.UriKind.RelativeOrAbsolute);
            }
        }
        /// <summary>
        /// This parameterless form is the one XmlSerializer uses; it sets empty strings and a plain
        /// DetailMessage, while StackTrace stays unset.
        /// </summary>
        public LogErrorMessage() : base()
        {
            Code = string.Empty;
            DetailMessage = new DetailMessage();
            MainMessage = string.Empty;
            Message4BI = string.Empty;
        }

        /// <summary>
        /// The code and main message go to the base constructor; the optional strings default to
        /// empty rather than null.
        /// </summary>
        public LogErrorMessage(string code, string mainMessage, string message4BI = "", string stackTrace = "") : base(code, mainMessage)
        {
            StackTrace = stackTrace;
            Message4BI = message4BI;
        }

        [XmlIgnore()]
        public override string TypeString
        {
            get
            {
                return "Error";
            }
        }
    }

    /// <summary>
    /// This type has no Color override, so an info entry keeps whatever color the base class gives.
    /// </summary>
    public class LogInfoMessage : LogMessage
    {
        public LogInfoMessage() : base()
        {
        }

        public LogInfoMessage(string code, string mainmsg) : base(code, mainmsg)
        {
        }
        [XmlIgnore()]
        public override System.Uri Icon
        {
            get
            {
                return new System.Uri("/RenveRexNAV;component/Assets/views/Metro/info.png", System.UriKind.RelativeOrAbsolute);
            }
        }
        [XmlIgnore()]
        public override string TypeString
        {
            get
            {
                return "Info";
            }
        }
    }

    public class LogWarningMessage : LogMessage
    {
        [XmlIgnore()]
        public override Color Color
        {
            get
            {
                // A fixed RGB triple is used here instead of a named color.
                return Color.FromRgb(228, 132, 64);
            }
        }
        [XmlIgnore()]
        public override System.Uri Icon
        {
            get
            {
                return new System.Uri("/RenveRexNAV;component/Assets/views/warning.png", System.UriKind.RelativeOrAbsolute);
            }
        }
        public LogWarningMessage(string code, string mainmsg) : base(code, mainmsg)
        {
        }

        public LogWarningMessage() : base()
        {
        }

        [XmlIgnore()]
        public override string TypeString
        {
            get
            {
                return "Warning";
            }
        }

    }
}
