using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using AXServerConnector.Model.Metadata;
using Microsoft.Data.SqlClient;
using RenveRex.Model;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.General.External;
using RenveRex.Model.Interface;
using RenveRex.Model.General.PBI;
using RenveRex.Model.Interface.PBI;
using RenveRex.Tests.Updates;
using Xunit;

namespace RenveRex.Tests.Services
{
    public class SourceIndexMetadataTests
    {
        // Reading the source metadata (DSMetaData's index rows) flags the included columns of the AX indexes.
        // The source database connector returns the SQL names (upper case) with the I_ prefix dropped, e.g. I_077ACCOUNTIDX as
        // 077ACCOUNTIDX; the reader matches them to the metadata's CustTable / AccountIdx / AccountNum,
        // and to table IDs of three digits (InventTrans 177) without the zero padding.
        // DSMetaData needs IGlobal to be built, so the reader runs on an uninitialized instance.
        [Fact]
        public void IncludedColumnOfAnAXIndexIsFlaggedFromTheSqlIndexName()
        {
            var type = typeof(RenveRex.Service.DSMetaData.DSMetaData);
            object reader = FormatterServices.GetUninitializedObject(type);
            var account = new DataField { FiledName = "AccountNum" };
            var custIndex = new SIndic { Name = "AccountIdx" };
            custIndex.Fields.Add(account);
            var custTable = new STableMetadata { Name = "CustTable", ID = 77 };
            custTable.Indices.Add(custIndex);
            var datePhysical = new DataField { FiledName = "DatePhysical" };
            var transIndex = new SIndic { Name = "StatusItemIdx" };
            transIndex.Fields.Add(datePhysical);
            var transTable = new STableMetadata { Name = "InventTrans", ID = 177 };
            transTable.Indices.Add(transIndex);
            type.GetProperty("DSMetaTables", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reader, new List<STableMetadata> { custTable, transTable });

            type.GetMethod("updateMetaDataIndexes", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(reader, new object[] {
                new List<DSIndexes> {
                    new DSIndexes { TableName = "CUSTTABLE", IndexName = "077ACCOUNTIDX", ColumnName = "ACCOUNTNUM" },
                    new DSIndexes { TableName = "INVENTTRANS", IndexName = "177STATUSITEMIDX", ColumnName = "DATEPHYSICAL" } } });

            Assert.True(account.IsIndxColIncl);
            Assert.True(datePhysical.IsIndxColIncl);
        }

        // Get metadata of a Power BI datamart or an external source: a query that fails (here a command
        // without a connection) is thrown to the caller, not returned as no rows that the caller would
        // store over the old ones.
        [Fact]
        public void AFailedMetadataQueryOfADatamartOrAnExternalSourceIsThrown()
        {
            var type = typeof(RenveRex.Service.DSMetaData.DSMetaData);
            object reader = FormatterServices.GetUninitializedObject(type);
            var datamart = new Recorder<IPbiDatamartDatabaseConnector>(true);
            datamart.Answers["GetCommand"] = new SqlCommand("SELECT 1");
            var connector = new Recorder<IConnector>();
            connector.Answers["GetPbiDatamartDatabaseConnector"] = datamart.Instance;
            var external = new Recorder<IDatabaseConnector>(true);
            external.Answers["GetCommand"] = new SqlCommand("SELECT 1");
            connector.Answers["GetDatabaseConnector"] = external.Instance;
            type.GetProperty("Connector", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reader, connector.Instance);

            var error = Assert.Throws<TargetInvocationException>(() => type.GetMethod("CollectRecords", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(reader, new object[] { new PbiDatamartDataSource() }));
            Assert.IsType<InvalidOperationException>(error.InnerException);
            error = Assert.Throws<TargetInvocationException>(() => type.GetMethod("CollectExternalRecords", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(reader, new object[] { new ExternalDataSource() }));
            Assert.IsType<InvalidOperationException>(error.InnerException);
        }
    }
}
