namespace AXServerConnector.Model
{
    /// <summary>
    /// Settings a connector needs to reach the AX server; stored with the data source in the
    /// instance file.
    /// </summary>
    public abstract class AXConnectorConfig
    {
        /// <returns>True when the settings are complete enough to open a connection.</returns>
        public abstract bool IsConfigValid();
    }
}
