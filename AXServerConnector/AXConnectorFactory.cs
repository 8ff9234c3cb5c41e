/*
 * Maps an AXVersion to a concrete AXConnectorBase. Each supported version builds its own connector
 * class from the shared config, after casting it with `as` to the config type that connector
 * expects, and then stamps the requested version on the result. The factory is exported through
 * MEF as IAXConnectorFactory. The two-argument overload forwards with no logger.
 */
using System;
using AXServerConnector.AX2009;
using AXServerConnector.AX2012;
using AXServerConnector.AX2012R2;
using AXServerConnector.AX2012R3;
using AXServerConnector.AX4;
using AXServerConnector.AX7;
using AXServerConnector.AXFO26;
using AXServerConnector.Model;
using RenveRex.Utility.LoggerService;

namespace AXServerConnector
{
    [System.ComponentModel.Composition.Export(typeof(IAXConnectorFactory))]
    public class AXConnectorFactory : IAXConnectorFactory
    {
        public AXConnectorBase GetConnector(AXVersion version, AXConnectorConfig clientConfig)
        {
            // Only the AX2012, AX2012R3 and AX7 branches pass the logger on, so those connectors
            // receive null here.
            return GetConnector(version, clientConfig, null);
        }

        public AXConnectorBase GetConnector(AXVersion version, AXConnectorConfig clientConfig, ILoggerService logger)
        {
            if (version == AXVersion.AX2009)
            {
                // `as` yields null instead of throwing when clientConfig is another config type,
                // so a mismatched config reaches the constructor as null.
                var connClient = new AX2009BusinessConnector(clientConfig as Model.BusinessConnector.AXBusinessConnectorConfig);
                connClient.Version = version;
                return connClient;
            }
            else if (version == AXVersion.AX2012)
            {
                var serviceClient = new AX2012ServiceConnector(clientConfig as Model.Services.AXServicesConfig,logger);
                serviceClient.Version = version;
                return serviceClient;
            }
            else if (version == AXVersion.AX2012R2)
            {
                var serviceClient = new AX2012R2ServiceConnector(clientConfig as Model.Services.AXServicesConfig);
                serviceClient.Version = version;
                return serviceClient;
            }
            else if (version == AXVersion.AX2012R3)
            {
                var serviceClient = new AX2012R3ServiceConnector(clientConfig as Model.Services.AXServicesConfig, logger);
                serviceClient.Version = version;
                return serviceClient;
            }
            else if (version == AXVersion.AXFO)
            {
                var serviceClient = new AXFO26StorageConnector(clientConfig as Model.FO.AXFOConfig);
                serviceClient.Version = version;
                return serviceClient;
            }
            else if (version == AXVersion.AXOF)
            {
                var connClient = new AX4BusinessConnector(clientConfig as Model.BusinessConnector.AXBusinessConnectorConfig);
                // Version comes from the argument, so a connector built from AX4BusinessConnector
                // reports AXOF.
                connClient.Version = version;
                return connClient;
            }
            else if (version == AXVersion.AX7)
            {
                var cfg = (clientConfig as Model.Services.AXServicesConfig);
                // This writes to the caller's own config object, because the reference is shared.
                // If clientConfig is not an AXServicesConfig, cfg is null and this assignment
                // throws NullReferenceException.
                cfg.AXSecurityType = Model.Services.EAXServicesConfigSecurityType.Certificate;
                var serviceClient = new AX7ServiceConnector(cfg, logger);
                serviceClient.Version = version;
                return serviceClient;
            }
            // Any version without a branch returns null, so callers must check the result.
            return null;
        }
    }
}
