using AXServerConnector.Model;
using AXServerConnector.Model.BusinessConnector;
using RenveRex.Utility;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Xml.Serialization;

namespace RenveRex.Model.Dynamics.AX
{
    /// <summary>
    /// Abstract class that holds information about Dynamics AX Data Source
    /// </summary>
    public abstract class AXDataSource
    {
        #region [Properties]

        private AXServerConnector.Model.AXConnectorConfig connectorConfiguration;
        /// <summary>
        /// Connector configuration used to create connection to Dynamics AX server based on specified configuration
        /// </summary>
        [XmlElement("ServicesConfig", Type = typeof(AXServerConnector.Model.Services.AXServicesConfig))]
        [XmlElement("BusinessConnectorConfig", Type = typeof(AXServerConnector.Model.BusinessConnector.AXBusinessConnectorConfig))]
        [XmlElement("FoConfig", Type = typeof(AXServerConnector.Model.FO.AXFOConfig))]
        public AXServerConnector.Model.AXConnectorConfig ConnectorConfiguration
        {
            get
            {
                return connectorConfiguration;
            }

            set
            {
                connectorConfiguration = value;
            }
        }

        /// <summary>
        /// Null when no configuration is set, otherwise whether that configuration reports itself
        /// valid.
        /// </summary>
        [XmlIgnore]
        public bool? IsUsingServices
        {
            get
            {
                if (ConnectorConfiguration != null)
                    return ConnectorConfiguration.IsConfigValid();
                else
                    return null;
            }
        }
        private AXServerConnector.Model.AXVersion axVersion;
        public AXServerConnector.Model.AXVersion AXVersion
        {
            get
            {
                return axVersion;
            }
            set
            {
                axVersion = value;
            }
        }
        private RenveRex.Model.AX.AXDatabaseDataSource axDatabaseDataSource;
        public RenveRex.Model.AX.AXDatabaseDataSource AxDatabaseDataSource
        {
            get
            {
                return axDatabaseDataSource;
            }

            set
            {
                axDatabaseDataSource = value;
            }
        }

        [XmlIgnore]
        public string ID
        {
            get
            {
                // Throws when AxDatabaseDataSource is null, as after the parameterless
                // constructor.
                return this.AxDatabaseDataSource.ID;
            }
        }

        #endregion

        /// <summary>
        /// Matches exact version strings only; "6.1", " 6.3" or any unknown value falls through to
        /// SQLServer, the same result as an empty string. A null string also gives SQLServer.
        /// </summary>
        public AXServerConnector.Model.AXVersion GetAXVer(string _axver)
        {
            // 5.0 = AX2009
            // 6.3 = AX2012
            if (_axver == "4.0")
            {
                return AXVersion.AX2008;
            }
            else if (_axver == "5.0")
            {
                return AXVersion.AX2009;
            }
            else if (_axver == "6.0")
            {
                return AXVersion.AX2011;
            }
            else if (_axver == "6.2")
            {
                return AXVersion.AX2012R2;
            }
            else if (_axver == "6.3")
            {
                return AXVersion.AX2012R3;
            }
            else if (_axver == "7.0")
            {
                return AXVersion.AXFO;
            }
            else if (_axver == "26.0")
            {
                return AXVersion.CommonDataService;
            }
            else if (_axver == "")
            {
                return AXVersion.SQLServer;
            }
            return AXVersion.SQLServer;
        }

        /// <summary>
        /// Creates AXDataSource instance and determines AX version from the data source version
        /// </summary>
        /// <param name="axDatabaseDataSource">DataSource inside model(contains information about database server, name...)</param>
        /// <param name="connectorConfiguration">Configuration used in connection creation(Kernel with database, BusinessConnector, Services...)</param>
        public AXDataSource(RenveRex.Model.AX.AXDatabaseDataSource axDatabaseDataSource, AXServerConnector.Model.AXConnectorConfig connectorConfiguration)
        {
            // Order matters: the data source must be assigned and non-null before its
            // DataSourceVersion is read to set AXVersion.
            this.AxDatabaseDataSource = axDatabaseDataSource;
            this.ConnectorConfiguration = connectorConfiguration;
            this.AXVersion = GetAXVer(axDatabaseDataSource.DataSourceVersion);
        }
        /// <summary>
        /// Leaves every property null and AXVersion at its default, as needed by XmlSerializer.
        /// </summary>
        public AXDataSource()
        {

        }

        /// <summary>
        /// The AX sources an instance holds, as the AX connectors take them: the source database,
        /// read through the kernel (the instance keeps no services configuration).
        /// </summary>
        public static System.Collections.Generic.IEnumerable<AXDataSource> OfInstance(RalreTo instance)
        {
            return instance.DataSources.OfType<RenveRex.Model.AX.AXDatabaseDataSource>().Select(ds => new AXDataSourceLegacy(ds, new AXBusinessConnectorConfig()));
        }

        /// <summary>
        /// Each data source kind supplies its own copy.
        /// </summary>
        public abstract AXDataSource Clone();
    }
}
