using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using RenveRex.ADF.Model.Helpers.DB;
using RenveRex.SqlConnector;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// What the stage deploy checks in a cloud source's data lake, and where its virtual company
    /// insert reads VIRTUALDATAAREALIST from (DeployStageWorker.Execute and DeployDataSource).
    /// </summary>
    public class DataLakeAndVirtualCompanyTests
    {
        [Fact]
        public void ListedTablesTheLakeLacksAreReturnedAndLoggedWithTheLakePath()
        {
            var logger = new Logger();
            var lake = new List<DbScripts.SQLMetadata> { new DbScripts.SQLMetadata { TableName = "CustTable" }, new DbScripts.SQLMetadata { TableName = "DATAAREA" } };

            var missing = DbScripts.CompareDataLakeToTableList(lake, new List<string> { "CUSTTABLE", "DATAAREA", "LEDGER" }, "data/ax", logger.Instance);

            Assert.Equal(new[] { "LEDGER" }, missing);
            Assert.Equal(new[] { "Tables not found in data lake data/ax: LEDGER" }, logger.Warnings);
        }

        [Fact]
        public void VirtualCompaniesAreReadFromTheAzureExternalTableTheWarehousesOwnServerOrTheLinkedServer()
        {
            string azure = AXSqlScripts.VirtualCompany("ax", "AXDB", "DWH", "2", "6.3", true, null, "dwh", false);
            string sameServer = AXSqlScripts.VirtualCompany("SQL01", "AXDB", "DWH", "2", "6.3", false, null, "sql01", false);
            string linked = AXSqlScripts.VirtualCompany("ax", "AXDB", "DWH", "2", "6.3", false, null, "dwh", false);

            Assert.Contains("FROM [dbo].[VIRTUALDATAAREALIST] a", azure);
            Assert.Contains("FROM [AXDB].dbo.VIRTUALDATAAREALIST a", sameServer);
            Assert.Contains("@DataSourceID = N'2'", sameServer);
            Assert.Equal(AXSqlScripts.VirtualCompany("ax", "AXDB", "DWH", "2"), linked);
        }

        /// <summary>Keeps the warnings logged; every other call answers its default.</summary>
        private class Logger : RealProxy
        {
            public readonly List<string> Warnings = new List<string>();

            public Logger() : base(typeof(ILoggerService)) { }

            public ILoggerService Instance => (ILoggerService)GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName == nameof(ILoggerService.LogWarning)) Warnings.Add(((string[])call.Args[1])[0]);
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                object result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
