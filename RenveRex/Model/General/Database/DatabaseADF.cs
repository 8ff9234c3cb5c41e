/*
 * Holds the settings for a Data Factory deployment and a Business Central connection, which are
 * saved and loaded with XmlSerializer. The string setters from ADFAppId through BCPassword trim
 * their input, while the later setters store values as given. AdfInstance and BCAccessToken exist
 * only at run time and are kept out of the XML. Once AdfInstance is attached, ADFAppId refuses to
 * return an empty value. Clone gives a shallow copy that shares its reference-typed fields with
 * the original.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace RenveRex.Model.General.Database
{
    public class DatabaseADF
    {
        private string _ADFAppId = string.Empty;
        private string _ADFAuthenticationKey = string.Empty;
        private string _ADFSubscriptionId = string.Empty;
        private string _ADFTenantId = string.Empty; 
        private string _ADFResourceGroup = string.Empty;
        private string _ADFRegion = string.Empty;
        /// <summary>
        /// These three start as null rather than empty, so their getters can return null until they
        /// are set or loaded.
        /// </summary>
        private string _ADFContainerName;
        private string _ADFAccountName;
        private string _ADFBlobKey;
        /// <summary>
        /// This default is kept unless the XML or a caller supplies another value, and the setter
        /// trims any replacement.
        /// </summary>
        private string _ADFIntegrationRuntime = "bi4-ir";
        private string _AdfDFName = string.Empty;

        private string _BCUsername = string.Empty;
        private string _BCPassword = string.Empty;
        private string _BCEnviromentName = String.Empty;
        private List<string> _BCProductionEnvironments;
        private string _BCSandboxEnviromentName = String.Empty;
        private List<string> _BCSandboxEnvironments;
        private string _BCTenantId = String.Empty;
        private string _ActiveDirectoryUsername = string.Empty;
        private string _ActiveDirectoryPassword = string.Empty;
        private string _AppRegistrationClientId = string.Empty;
        private string _AppRegistrationClientSecret = string.Empty;
        /// <summary>
        /// Stays UserInteraction when the XML has no TokenType element; the enum is written by
        /// member name.
        /// </summary>
        private GetTokenType _TokenType = GetTokenType.UserInteraction;
        /// <summary>
        /// Exists only at run time and is excluded from the XML below, so a deserialized instance
        /// starts with this null and the ADFAppId check inactive.
        /// </summary>
        RalreTo _AdfInstance;
        [XmlIgnore]
        public string _BCAccessToken = string.Empty;
        /// <summary>
        /// The sign-in cache is saved with the instance (this public field is serialized), so an
        /// unattended run can refresh the token silently.
        /// </summary>
        public byte[] _BCAccessTokenCache = null;
        bool _isEditDS = false;


        [XmlElement("ADFAppId")]
        public string ADFAppId
        {
            // Throws only when an AdfInstance is attached and the id is null or empty. For
            // example, an instance with AdfInstance set and ADFAppId "" throws here. XmlSerializer
            // also reads this getter when saving, so saving such an instance throws as well.
            get {
                if (_AdfInstance != null && string.IsNullOrEmpty(_ADFAppId))
                    throw new Exception("ADFAppId is null...");
                return _ADFAppId;
            }
            // Trim makes a null assignment throw NullReferenceException, as in each trimming
            // setter up to BCPassword; " abc " is stored as "abc".
            set { _ADFAppId = value.Trim(); }
        }

        [XmlElement("ADFAuthenticationKey")]
        public string ADFAuthenticationKey
        {
            get { return _ADFAuthenticationKey; }
            set { _ADFAuthenticationKey = value.Trim(); }
        }

        [XmlElement("ADFSubscriptionId")]
        public string ADFSubscriptionId
        {
            get { return _ADFSubscriptionId; }
            set { _ADFSubscriptionId = value.Trim(); }
        }
        [XmlElement("ADFTenantId")]
        public string ADFTenantId
        {
            get { return _ADFTenantId; }
            set { _ADFTenantId = value.Trim(); }
        }
        


        [XmlElement("ADFResourceGroup")]
        public string ADFResourceGroup
        {
            get { return _ADFResourceGroup; }
            set { _ADFResourceGroup = value.Trim(); }
        }

        [XmlElement("ADFRegion")]
        public string ADFRegion
        {
            get { return _ADFRegion; }
            set { _ADFRegion = value.Trim(); }
        }

        [XmlElement("ADFContainerName")] 
        public string ADFContainerName
        {
            get { return _ADFContainerName; }
            set { _ADFContainerName = value.Trim(); }
        }

        [XmlElement("ADFAccountName")]
        public string ADFAccountName
        {
            get { return _ADFAccountName; }
            set { _ADFAccountName = value.Trim(); }
        }

        [XmlElement("ADFBlobKey")]
        public string ADFBlobKey
        {
            get { return _ADFBlobKey; }
            set { _ADFBlobKey = value.Trim(); }
        }

        [XmlElement("ADFIntegrationRuntime")]
        public string ADFIntegrationRuntime
        {
            get { return _ADFIntegrationRuntime; }
            set { _ADFIntegrationRuntime = value.Trim(); }
        }

        [XmlElement("AdfDFName")]
        public string AdfDFName
        {
            get { return _AdfDFName; }
            set { _AdfDFName = value.Trim(); }
        }

        [XmlElement("BCUsername")]
        public string BCUsername
        {
            get { return _BCUsername; }
            set { _BCUsername = value.Trim(); }

        }


        [XmlElement("BCPassword")]
        public string BCPassword
        {
            get { return _BCPassword; }
            set { _BCPassword = value.Trim(); }

        }

        [XmlElement("BCEnviromentName")]
        public string BCEnviromentName
        {
            get { return _BCEnviromentName; }
            // From here on the setters store the value untrimmed, so surrounding spaces survive
            // and null is accepted.
            set { _BCEnviromentName = value; }

        }

        /// <summary>
        /// The element name is spelled differently from the property, and XML is matched on the
        /// element name. Each list entry becomes its own repeated element, and the field starts as
        /// null.
        /// </summary>
        [XmlElement("BCProductionEnviroments")]
        public List<string> BCProductionEnvironments
        {
            get { return _BCProductionEnvironments; }
            set { _BCProductionEnvironments = value; }
        }

        [XmlElement("BCSandboxEnviromentName")]
        public string BCSandboxEnviromentName
        {
            get { return _BCSandboxEnviromentName; }
            set { _BCSandboxEnviromentName = value; }
        }

        [XmlElement("BCSandboxEnviroments")]
        public List<string> BCSandboxEnvironments
        {
            get { return _BCSandboxEnvironments; }
            set { _BCSandboxEnvironments = value; }
        }

        [XmlElement("BCTenantId")]
        public string BCTenantId
        {
            get { return _BCTenantId; }
            set { _BCTenantId = value; }
        }

        [XmlElement("ActiveDirectoryUsername")]
        public string ActiveDirectoryUsername
        {
            get { return _ActiveDirectoryUsername; }
            set { _ActiveDirectoryUsername = value; }
        }

        [XmlElement("ActiveDirectoryPassword")]
        public string ActiveDirectoryPassword
        {
            get { return _ActiveDirectoryPassword; }
            set { _ActiveDirectoryPassword = value; }
        }


        /// <summary>
        /// Unlike the property, this element name keeps a leading underscore, and reading matches
        /// on this name rather than the property name.
        /// </summary>
        [XmlElement("_AppRegistrationClientId")]
        public string AppRegistrationClientId
        {
            get { return _AppRegistrationClientId; }
            set { _AppRegistrationClientId = value; }
        }

        [XmlElement("AppRegistrationClientSecret")]
        public string AppRegistrationClientSecret
        {
            get { return _AppRegistrationClientSecret; }
            set { _AppRegistrationClientSecret = value; }
        }

        [XmlElement("TokenType")]
        public GetTokenType TokenType
        {
            get { return _TokenType; }
            set { _TokenType = value; }
        }



        /// <summary>
        /// Has no attribute, but as a public read/write property XmlSerializer still writes it
        /// under the name IsEditDS.
        /// </summary>
        public bool IsEditDS
        {
            get { return _isEditDS; }
            set { _isEditDS = value; }
        }

        /// <summary>
        /// MemberwiseClone copies field values, so the clone shares both environment lists, the
        /// token cache array and AdfInstance with the original. Changing a list through one copy
        /// shows in the other, while assigning a new string affects only one copy.
        /// </summary>
        public DatabaseADF Clone()
        {
            return (DatabaseADF)MemberwiseClone();
        }


        [XmlIgnore]
        public RalreTo AdfInstance
        {
            get { return _AdfInstance; }
            set { _AdfInstance = value; }
        }


        /// <summary>
        /// The access token is not saved: both this property and its public backing field above
        /// are excluded from the XML.
        /// </summary>
        [XmlIgnore]
        public string BCAccessToken
        {
            get { return _BCAccessToken; }
            set { _BCAccessToken = value; }
        }

        /// <summary>
        /// The property is ignored, but the public field behind it is not. The cache therefore
        /// appears in the XML as base64 text under the element name _BCAccessTokenCache.
        /// </summary>
        [XmlIgnore]
        public byte[] BCAccessTokenCache
        {
            get { return _BCAccessTokenCache; }
            set { _BCAccessTokenCache = value; }
        }



    }


}
