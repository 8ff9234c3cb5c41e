namespace AXServerConnector.Model.Services
{
    /// <summary>
    /// Settings of the connectors that use the AX web services, and of the cloud (data lake /
    /// Synapse) sources read through them.
    /// </summary>
    public class AXServicesConfig : AXConnectorConfig
    {
        public AXServicesConfig()
        { }

        /// <summary>
        /// Base address of the AX services, e.g. net.tcp://aos:8201/DynamicsAx/Services; each
        /// service's endpoint is this address followed by the service name.
        /// </summary>
        public string Url { get; set; }

        public EAXServicesConfigSecurityType AXSecurityType { get; set; }

        /// <summary>Used when AXSecurityType is SpecificUser.</summary>
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }

        public int CloudDataSourceID { get; set; }

        public string SynapseEndpoint { get; set; }
        public string SynapseAdminUsername { get; set; }
        public string SynapseAdminPassword { get; set; }
        public bool SynapseIsAADAuth { get; set; }

        public string AdfTenantId { get; set; }
        public string AdfBlobAccountName { get; set; }
        public string AdfBlobKey { get; set; }
        public string AdfBlobContainerName { get; set; }
        public string AdfBlobFolderName { get; set; }

        /// <returns>True when the services address is set and, for a specific user, the user name.</returns>
        public override bool IsConfigValid()
        {
            if (string.IsNullOrWhiteSpace(Url))
                return false;
            return AXSecurityType != EAXServicesConfigSecurityType.SpecificUser || !string.IsNullOrWhiteSpace(UserName);
        }
    }
}
