/*
 * Creates the connector for an AX version from its settings, with or without a logger.
 */
using RenveRex.Utility.LoggerService;

namespace AXServerConnector.Model
{
    public interface IAXConnectorFactory
    {
        AXConnectorBase GetConnector(AXVersion version, AXConnectorConfig clientConfig);

        AXConnectorBase GetConnector(AXVersion version, AXConnectorConfig clientConfig, ILoggerService logger);
    }
}
