/*
 * Defines two AX data source kinds that differ in the connector configuration they wrap: the
 * legacy one takes a business connector configuration and the new one a services configuration.
 * Typed accessors return ConnectorConfiguration cast to one type, or null when it is of another
 * type, and are XML-ignored because they only view the same object. Clone makes a deep copy
 * through an XML serialize and deserialize round trip and turns serialization failures into
 * DataSourceException.
 */
using AXServerConnector.Model;
using AXServerConnector.Model.BusinessConnector;
using AXServerConnector.Model.FO;
using AXServerConnector.Model.Services;
using RenveRex.Model.AX;
using RenveRex.Model.Enums;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Serialization;
using System.Xml.Serialization;

namespace RenveRex.Model.Dynamics.AX
{
    public class AXDataSourceLegacy : AXDataSource
    {
        #region Constructors

        public AXDataSourceLegacy(AXDatabaseDataSource axDatabaseDataSource, AXBusinessConnectorConfig axBusinessConnectorConfig) : base(axDatabaseDataSource, axBusinessConnectorConfig) { }

        /// <summary>
        /// Needed by XmlSerializer, which Clone relies on when it deserializes the copy.
        /// </summary>
        public AXDataSourceLegacy() { }

        #endregion

        #region Properties

        [XmlIgnore]
        public AXBusinessConnectorConfig AxBusinessConnectorConfig
        {
            get
            {
                if (ConnectorConfiguration is AXBusinessConnectorConfig) return ConnectorConfiguration as AXBusinessConnectorConfig;

                return null;
            }
        }

        #endregion

        #region Methods Inherited

        /// <summary>
        /// The round trip copies only what the XML serializer writes, so members marked XmlIgnore
        /// are not carried over on their own.
        /// </summary>
        public override AXDataSource Clone()
        {
            try
            {
                return StringXmlSerializer.DeserializeFromString<AXDataSourceLegacy>(StringXmlSerializer.SerializeToString(this));
            }
            catch (BI4SerializationException)
            {
                throw new DataSourceException("ERROR_58");
            }
        }

        #endregion
    }

    public class AXDataSourceNew : AXDataSource
    {
        #region Constructors

        public AXDataSourceNew(AXDatabaseDataSource axDatabaseDataSource, AXServicesConfig axServicesConfig) : base(axDatabaseDataSource, axServicesConfig) { }

        public AXDataSourceNew() { }

        #endregion

        #region Properties

        [XmlIgnore]
        public AXFOConfig AxFoConfig
        {
            get
            {
                // Returns null unless the stored configuration is an AXFOConfig, even though the
                // constructor takes an AXServicesConfig.
                if (ConnectorConfiguration is AXFOConfig) return ConnectorConfiguration as AXFOConfig;

                return null;
            }
        }

        [XmlIgnore]
        public AXServicesConfig AxServicesConfig
        {
            get
            {
                if (ConnectorConfiguration is AXServicesConfig) return ConnectorConfiguration as AXServicesConfig;

                return null;
            }
        }

        #endregion

        #region Methods Inherited

        /// <summary>
        /// Deserializes as AXDataSourceNew, so the copy keeps the concrete type.
        /// </summary>
        public override AXDataSource Clone()
        {
            try
            {
                return StringXmlSerializer.DeserializeFromString<AXDataSourceNew>(StringXmlSerializer.SerializeToString(this));
            }
            catch (BI4SerializationException)
            {
                throw new DataSourceException("ERROR_58");
            }
        }

        #endregion
    }
}
