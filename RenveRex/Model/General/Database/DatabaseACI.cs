/*
 * Holds connection settings that are saved to and loaded from XML. These are three credential
 * strings, a deploy flag, two container strings and a list that pairs container names with
 * subscription IDs. Each property only reads or writes its backing field, so nothing is validated
 * or parsed here. The XmlElement attributes fix the element names that an XmlSerializer reads and
 * writes.
 */
using System.Collections.Generic;
 

namespace RenveRex.Model.General.Database
{
    public class DatabaseACI
    {
        private string _tenantID = string.Empty;
        private string _clientID = string.Empty;
        private string _clientSecret = string.Empty;
        private bool _isDeploySelectedTablesEnabled = false;
        /// <summary>
        /// Unlike the credential fields above, these start as null rather than empty, so readers
        /// must handle null until a value is set or loaded.
        /// </summary>
        private string _selectedContainers;
        private string _allContainers;
        private  List<SelectedContainersClass> _allContainersIDs;
       


        [System.Xml.Serialization.XmlElement("TenantID")]
        public string TenantID
        {
            get { return _tenantID; }
            set { _tenantID = value; }
        }

        [System.Xml.Serialization.XmlElement("ClientID")]
        public string ClientID
        {
            get { return _clientID; }
            set { _clientID = value; }
        }

        [System.Xml.Serialization.XmlElement("ClientSecret")]
        public string ClientSecret
        {
            get { return _clientSecret; }
            set { _clientSecret = value; }
        }
        [System.Xml.Serialization.XmlElement("IsDeploySelectedTablesEnabled")]
        public bool IsDeploySelectedTablesEnabled
        {
            get { return _isDeploySelectedTablesEnabled; }
            set { _isDeploySelectedTablesEnabled = value; }
        }

        [System.Xml.Serialization.XmlElement("SelectedContainers")]
        public string SelectedContainers
        {
            get { return _selectedContainers; }
            set { _selectedContainers = value; }
        }

        [System.Xml.Serialization.XmlElement("AllContainers")]
        public string AllContainers
        {
            get { return _allContainers; }
            set { _allContainers = value; }
        }

        /// <summary>
        /// Because XmlElement sits on a list, each entry is written as its own repeated
        /// AllContainersIDs element with ContainerName and SubscriptionID children, and there is no
        /// wrapping element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("AllContainersIDs")]
        public List<SelectedContainersClass> AllContainersIDs
        {
            get { return _allContainersIDs; }
            set { _allContainersIDs = value; }
        }
    }

    /// <summary>
    /// One container entry, written with the default element names of its two auto-properties.
    /// </summary>
    public class SelectedContainersClass
    {
        public string ContainerName { get; set; }
        public string SubscriptionID { get; set; }

    }

}
