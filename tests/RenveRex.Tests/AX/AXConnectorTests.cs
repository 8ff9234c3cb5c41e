/*
 * Tests for the Dynamics AX connector layer, each building its inputs inline and sharing no state.
 * A factory resolved through MEF is checked to pick one connector type per AXVersion. Config
 * objects are checked for validation. The 2012 and FO26 DTO mappers are checked for how they turn
 * service metadata into the model's tables, fields, indexes and enums. Connectors are checked for
 * how they report an unreachable service or a failed logon.
 */
using System.Collections.Generic;
using System.Linq;
using AXServerConnector;
using AXServerConnector.AX2009;
using AXServerConnector.AX2012;
using AXServerConnector.AX2012R2;
using AXServerConnector.AX2012R3;
using AXServerConnector.AX4;
using AXServerConnector.AX7;
using AXServerConnector.AXFO26;
using AXServerConnector.Model;
using AXServerConnector.Model.BusinessConnector;
using AXServerConnector.Model.FO;
using AXServerConnector.Model.Metadata;
using AXServerConnector.Model.Services;
using RenveRex.Utility.Exceptions;
using Xunit;
using Srv2012 = AXServerConnector.AX2012.AX2012MetadataService;
using Srv26 = AXServerConnector.AXFO26.AX26MetaDataService;

namespace RenveRex.Tests.AX
{
    public class AXConnectorTests
    {
        [Fact]
        public void FactoryPicksTheConnectorOfEachVersionAndIsExportedToMef()
        {
            // The factory comes from a MEF container built over a TypeCatalog of just that type,
            // so the test also proves it is exported as IAXConnectorFactory; GetExportedValue
            // throws when there is no matching export.
            var factory = new System.ComponentModel.Composition.Hosting.CompositionContainer(
                new System.ComponentModel.Composition.Hosting.TypeCatalog(typeof(AXConnectorFactory))).GetExportedValue<IAXConnectorFactory>();
            // One services config is shared by every service-based version, and the AX7 call is
            // expected to change it: its AXSecurityType must read Certificate afterwards.
            var services = new AXServicesConfig { Url = "net.tcp://localhost:8201/DynamicsAx/Services" };
            var businessConnector = new AXBusinessConnectorConfig { Address = "localhost@2712" };

            // Legacy and AXOF both take a Business Connector config, yet each maps to a different
            // connector class.
            Assert.IsType<AX2009BusinessConnector>(factory.GetConnector(AXVersion.Legacy, businessConnector));
            Assert.IsType<AX4BusinessConnector>(factory.GetConnector(AXVersion.AXOF, businessConnector));
            Assert.IsType<AX2012ServiceConnector>(factory.GetConnector(AXVersion.CU9, services));
            Assert.IsType<AX2012R2ServiceConnector>(factory.GetConnector(AXVersion.Oct2016, services));
            Assert.IsType<AX2012R3ServiceConnector>(factory.GetConnector(AXVersion.Nov2017, services));
            Assert.IsType<AXFO26StorageConnector>(factory.GetConnector(AXVersion.AXFO, new AXFOConfig()));
            // AXVersion.New is expected to yield an AX7 connector whose Version reports AX7 rather
            // than New.
            var ax7 = factory.GetConnector(AXVersion.New, services);
            Assert.IsType<AX7ServiceConnector>(ax7);
            Assert.Equal(AXVersion.AX7, ax7.Version);
            Assert.Equal(EAXServicesConfigSecurityType.Certificate, services.AXSecurityType);
            // SQLServer has no AX connector, and the factory answers with null instead of
            // throwing.
            Assert.Null(factory.GetConnector(AXVersion.SQLServer, services));
        }

        [Fact]
        public void ConfigWithoutServerOrUserIsRejected()
        {
            // A whitespace-only Url fails, SpecificUser security without credentials fails, and a
            // Url with the default security type passes; a Business Connector config with a user
            // but no address fails.
            Assert.False(new AXServicesConfig { Url = " " }.IsConfigValid());
            Assert.False(new AXServicesConfig { Url = "net.tcp://localhost:8201/DynamicsAx/Services", AXSecurityType = EAXServicesConfigSecurityType.SpecificUser }.IsConfigValid());
            Assert.True(new AXServicesConfig { Url = "net.tcp://localhost:8201/DynamicsAx/Services" }.IsConfigValid());
            Assert.False(new AXBusinessConnectorConfig { UserName = "admin" }.IsConfigValid());
        }

        [Fact]
        public void MapperTurnsTableDtoIntoTableWithClusterAndPrimaryIndex()
        {
            // The same RecId field object sits in both the cluster and the primary index, so each
            // index should map to exactly one field.
            var key = new Srv2012.DataFieldMetadata { Name = "RecId", FieldId = 65534, TableId = 77, DataTypeName = "System.Int64", Enabled = true };
            var dto = new Srv2012.TableMetadata
            {
                Name = "CustTable", Id = 77, LabelId = "@SYS7149", HasCompanySpecificData = true,
                ClusterIndex = new Srv2012.IndexMetadata { Name = "AccountIdx", Id = 1, Fields = new List<Srv2012.DataFieldMetadata> { key } },
                PrimaryIndex = new Srv2012.IndexMetadata { Name = "RecId", Id = 2, Fields = new List<Srv2012.DataFieldMetadata> { key } }
            };

            var table = new AXServerConnector.AX2012.DtoObjectMapper().GetTableMetaData(dto);

            // Object arrays are compared element by element, which checks name, id, label and the
            // company-specific flag in one assertion.
            Assert.Equal(new object[] { "CustTable", 77, "@SYS7149", true }, new object[] { table.Name, table.ID, table.LabelId, table.HasCompanySpecificData });
            var clusterField = Assert.Single(table.ClusterIndex.Fields);
            // The service's type name string "System.Int64" is expected to map to
            // ESFieldType.Int64, and the field's name surfaces as FiledName.
            Assert.Equal(ESFieldType.Int64, clusterField.DataTypeName);
            Assert.Equal("RecId", clusterField.FiledName);
            Assert.Equal("AccountIdx", table.ClusterIndex.IndexName);
            Assert.Equal(65534, Assert.Single(table.PrimaryIndex.DataFieldsMetadata).FieldId);
        }

        // A table without a cluster index keeps the primary index the service sends, in both mappers.
        [Fact]
        public void MappersKeepThePrimaryIndexOfATableWithoutClusterIndex()
        {
            // The 2012 DTO carries index fields in a List while the FO26 DTO uses an array, so
            // each mapper's own collection path is exercised.
            var table2012 = new AXServerConnector.AX2012.DtoObjectMapper().GetTableMetaData(new Srv2012.TableMetadata
            {
                Name = "SysHeap", Id = 78,
                PrimaryIndex = new Srv2012.IndexMetadata { Name = "RecId", Id = 2, Fields = new List<Srv2012.DataFieldMetadata> { new Srv2012.DataFieldMetadata { Name = "RecId", FieldId = 65534 } } }
            });
            var table26 = new AXServerConnector.AXFO26.DtoObjectMapper().GetTableMetaData(new Srv26.TableMetadata
            {
                Name = "SysHeap", Id = 78,
                PrimaryIndex = new Srv26.IndexMetadata { Name = "RecId", Id = 2, Fields = new[] { new Srv26.DataFieldMetadata { Name = "RecId", FieldId = 65534 } } }
            });

            Assert.Equal(65534, Assert.Single(table2012.PrimaryIndex.DataFieldsMetadata).FieldId);
            Assert.Equal(65534, Assert.Single(table26.PrimaryIndex.DataFieldsMetadata).FieldId);
        }

        [Fact]
        public void MapperTypesEnumFieldsByTheirExtensionAndOthersByFieldType()
        {
            var mapper = new AXServerConnector.AXFO26.DtoObjectMapper();

            // The field type is Integer, but the enum extension makes the mapper type it as Enum
            // with EnumID 42.
            var enumField = mapper.GetFieldMetadata(new Srv26.DataFieldMetadata { Name = "Blocked", FieldType = Srv26.Types.Integer, FieldExtendedProperty = new Srv26.EnumFieldExtensionMetadata { EnumId = 42 } });
            // A field without an extension keeps its mapped FieldType and gets EnumID -1.
            var dateField = mapper.GetFieldMetadata(new Srv26.DataFieldMetadata { Name = "Created", FieldType = Srv26.Types.UtcDateTime });

            Assert.Equal(ESFieldType.Enum, enumField.FieldType);
            Assert.Equal(42, enumField.EnumID);
            Assert.Equal(ESFieldType.UtcDateTime, dateField.FieldType);
            Assert.Equal(-1, dateField.EnumID);
        }

        [Fact]
        public void MapperKeepsEnumValuesInServiceOrder()
        {
            // Values 0 and 2 leave a gap, and the expected "No:0", "All:2" shows that order and
            // values are kept as sent rather than renumbered.
            var dto = new Srv26.EnumMetadata
            {
                EnumId = 42, Name = "CustVendorBlocked", LabelId = "@SYS1",
                Entries = new[] { new Srv26.EnumEntryMetadata { Value = 0, Name = "No" }, new Srv26.EnumEntryMetadata { Value = 2, Name = "All", LabelId = "@SYS2" } }
            };

            var axEnum = AXServerConnector.AXFO26.DtoObjectMapper.GetEnum(dto);

            Assert.Equal(42, axEnum.Id);
            Assert.Equal(new[] { "No:0", "All:2" }, axEnum.EnumEntries.Select(v => v.Name + ":" + v.IntValue));
        }

        [Fact]
        public void IndexFieldOfUnknownTypeIsKeptAsUnknown()
        {
            // One field names a type the mapper cannot resolve and the other names none; both are
            // expected to come out as Unknnown.
            var index = new AXServerConnector.AXFO26.DtoObjectMapper().GetIndic(new Srv26.IndexMetadata
            {
                Name = "Idx",
                Fields = new[] { new Srv26.DataFieldMetadata { Name = "A", DataTypeName = "Custom.NoSuchType" }, new Srv26.DataFieldMetadata { Name = "B" } }
            });

            Assert.Equal(new[] { ESFieldType.Unknnown, ESFieldType.Unknnown }, index.Fields.Select(f => f.DataTypeName).ToArray());
        }

        [Fact]
        public void UnreachableServiceGivesConnectionErrorAndFailedTest()
        {
            // Port 1 on localhost is expected to refuse connections; the second constructor
            // argument is passed as null.
            var connector = new AX7ServiceConnector(new AXServicesConfig { Url = "https://localhost:1/soap/services" }, null);

            // A service call throws AXServiceConnectionException, while the connection check below
            // returns a result with Success false instead of throwing.
            Assert.Throws<AXServiceConnectionException>(() => connector.GetLanguages_Service());
            Assert.False(connector.CanConnectToMetaDataService().Success);
        }

        // The connection test reports a failed logon as its own failed result for the Business Connector,
        // holding the logon's error, instead of throwing it to the instance window.
        [Fact]
        public void BusinessConnectorReportsAFailedLogonInItsConnectionTest()
        {
            // The using block disposes the connector even though the logon fails.
            using (var connector = new AX2009BusinessConnector(new AXBusinessConnectorConfig { Address = "localhost@2712" }))
            {
                var result = connector.CanConnectToService();

                // The result names its target as "AX 2009 Business Connector", so the failure can
                // be attributed to that connection.
                Assert.Equal("AX 2009 Business Connector", result.Target);
                Assert.IsType<Microsoft.Dynamics.BusinessConnectorNet.AxaptaException>(result.Exception);
            }
        }

        // The AX 4 integrated logon (no user name) goes to the configured object server only.
        [Fact]
        public void AX4IntegratedLogonGoesToTheConfiguredServer()
        {
            var connector = new AX4BusinessConnector(new AXBusinessConnectorConfig { Address = "aos01@2712" });

            // With no user name, the logon error message must contain the configured address,
            // which shows the integrated logon went to that object server.
            var error = Assert.Throws<Microsoft.Dynamics.BusinessConnectorNet.AxaptaException>(() => connector.GetAxDimensions("DAT", null));
            Assert.Contains("aos01@2712", error.Message);
        }
    }
}
