namespace AXServerConnector.Model.BusinessConnector
{
    /// <summary>
    /// Settings of the .NET Business Connector logon. An empty user name or password logs on as
    /// the Windows user running the program.
    /// </summary>
    public class AXBusinessConnectorConfig : AXConnectorConfig
    {
        public AXBusinessConnectorConfig()
        { }

        public string UserName { get; set; }
        public string Password { get; set; } = string.Empty;
        public string Domain { get; set; }

        /// <summary>Object server (AOS) to log on to, e.g. aos@2712.</summary>
        public string Address { get; set; }

        /// <summary>Name of a Business Connector client configuration to use instead of the local default.</summary>
        public string AXBCLocalConfiguration { get; set; }

        /// <returns>True when an object server or a client configuration is named.</returns>
        public override bool IsConfigValid()
        {
            return !string.IsNullOrWhiteSpace(Address) || !string.IsNullOrWhiteSpace(AXBCLocalConfiguration);
        }
    }
}
