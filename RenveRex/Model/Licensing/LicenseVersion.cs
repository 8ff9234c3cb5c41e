/*
 * Holds licence version data as settable properties marked for data-contract and XML
 * serialisation, with no checks of its own.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Newtonsoft.Json;


namespace RenveRex.Model.Licensing
{   
    /// <summary>
    /// Licence version data, serialisable as data contract, XML or JSON.
    /// </summary>
    [Serializable()]
    [DataContract]
    [XmlRoot("LicenseVersion")]
    public class LicenseVersion
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor when reading.
        /// </summary>
        public LicenseVersion()
        {
            
        }

        [DataMember]
        [XmlElement("EnhancementMaxVer")]
        public string EnhancementMaxVer { get; set; }

        /// <summary>
        /// XML stores the enum member name, so renaming a RenveRexType member breaks reading stored
        /// data.
        /// </summary>
        [DataMember]
        [XmlElement("Type")]
        public RenveRexType Type { get; set; }

        [DataMember]
        [XmlElement("ReleaseDate")]
        public string ReleaseDate { get; set; }


     
    }
}
