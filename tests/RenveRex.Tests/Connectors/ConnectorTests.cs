using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using RenveRex.Model;
using RenveRex.Model.General.SSIS;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Nav;
using RenveRex.Model.Nav;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.SqlConnector;
using RenveRex.SqlConnector.Database.Analysis;
using RenveRex.SSIS.Service;
using RenveRex.Tests.Updates;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.Connectors
{
    public class ConnectorTests
    {
        [Fact]
        public void WarehouseConnectorReportsItsOwnCodeWhenTheServerCannotBeReached()
        {
            var ds = new DatabaseDataSource { ServerInstanceName = "localhost,1", DatabaseName = "RenveRexDWH" };

            var error = Assert.Throws<ConnectorException>(() => new DataWarehouseConnector(ds).OpenConnection());
            Assert.Equal("ERROR_145", error.Code);
        }

        [Fact]
        public void SsisExecutionRunsTheStagePackagesOnlyWithTheConnectorOfTheServerVersion()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var instance = new BI4NavInstance { InstancePath = folder };
            var tables = new List<SSISPackage> { new SSISPackage { SQLText = new ScriptType { ScriptName = "dbo.SalesLine" } } };
            var logger = new Recorder<ILoggerService>();
            try
            {
                instance.IntegrationService.ServerVersion = "12.0";
                Assert.False(new SSISExecution(instance, logger.Instance).ExecutionStage(tables));
                Assert.Contains(logger.Calls, c => c.MethodName == nameof(ILoggerService.LogError) && (string)c.Args[0] == "ERROR_292_1");

                // SQL Server 2022's connector builds and runs the first stage package; its task cannot reach the warehouse.
                instance.IntegrationService.ServerVersion = "16.0";
                var error = Assert.Throws<BI4Exception>(() => new SSISExecution(instance, logger.Instance).ExecutionStage(tables));
                Assert.Equal("ERROR_288", error.Code);
                Assert.Contains("RenveRex_Stage_01_Delete", error.Message);
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CubeCommandsGetTheInstanceDimensionNamesOnlyWhereTheWholeNameMatches()
        {
            var cube = new Microsoft.AnalysisServices.Cube("Sales");
            var script = cube.MdxScripts.Add("MdxScript");
            var mine = script.Commands.Add("SCOPE([Global Dimension 1].[Code].&[SALES]);");
            var other = script.Commands.Add("SCOPE([Global Dimension 10].[Code].&[SALES]);");

            Assert.True(CubeCommandTranslator.TranslateCubeCommands(cube, new List<ScriptTranslation> { new ScriptTranslation("Global Dimension 1", "Department", ScriptTranslationType.FUNCTION) }));
            Assert.Equal("SCOPE([Department].[Code].&[SALES]);", mine.Text);
            Assert.Equal("SCOPE([Global Dimension 10].[Code].&[SALES]);", other.Text);
        }

        [Fact]
        public void GlobalDimensionRenameLeavesItsOtherHierarchiesTheirOwnNames()
        {
            var dimension = new Microsoft.AnalysisServices.Dimension("Dimension 1", "Dimension 1");
            dimension.Hierarchies.Add("Dimension 1", "Dimension 1");
            dimension.Hierarchies.Add("Code - Name", "Code - Name");

            Assert.True(CubeCommandTranslator.ChangeTranslationsINGlobalDim(dimension, "Dimension 1", "Dim Department"));
            Assert.Equal(new[] { "Dim Department", "Code - Name" }, dimension.Hierarchies.Select(h => h.Name));
        }

        [Fact]
        public void ScriptsRunInBatchesThatEndOnlyAtALineHoldingTheWordGo()
        {
            var connector = new DataWarehouseConnector(new DatabaseDataSource { ServerInstanceName = "localhost,1", DatabaseName = "RenveRexDWH" });

            // The connection is never opened, so the first batch that runs fails and the error names it.
            var error = Assert.Throws<ConnectorException>(() => connector.ExecuteSqlScripts("\nGO\nUPDATE a SET b = 1\nGOTO done\n  go \nSELECT 2"));
            Assert.Equal("ERROR_114", error.Code);
            Assert.Contains("Query: UPDATE a SET b = 1\nGOTO done\n", error.Message);
            Assert.DoesNotContain("SELECT 2", error.Message);
        }

        [Fact]
        public void MetadataDeleteKeepsAProfileAndTableOfZeroInItsCondition()
        {
            var connector = new DataWarehouseConnector(new DatabaseDataSource { ServerInstanceName = "localhost,1", DatabaseName = "RenveRexDWH" });

            string sql = connector.SQLStringDeleteStageMetaData(new List<BI4MetaData> { new BI4MetaData { Profile = 0, Table = 0, Field = 18 } });
            Assert.Equal("DELETE FROM [metadata].[NAV] WHERE  [Profile] = 0 AND  [Table] = 0 AND  [Field] = 18", sql.Trim());
        }

        [Fact]
        public void ConnectorExportHandsTheConnectorOfEachRequestedKindThroughMef()
        {
            var connector = ComposeConnector();
            var ds = new DatabaseDataSource { ServerInstanceName = "localhost,1", DatabaseName = "RenveRexDWH" };

            Assert.IsType<DataWarehouseConnector>(connector.GetConnector(typeof(IDataWarehouseConnector), ds));
            Assert.IsType<SnapshotDatabaseConnector>(connector.GetConnector(typeof(ISnapshotDatabaseConnector), ds));
            Assert.IsType<NavDatabaseConnector>(connector.GetConnector(typeof(INavDatabaseConnector), new NavDatabaseDataSource()));
            Assert.IsType<NavDatabaseConnectorTenat>(connector.GetConnector(typeof(INavDatabaseConnectorTenat), new NavDatabaseDataSourceTenat()));
            Assert.IsType<DatabaseConnector>(connector.GetConnector(typeof(IDatabaseConnector), ds));
            Assert.Null(connector.GetConnector(typeof(string), ds));
        }

        [Fact]
        public void NavConnectorReportsAStructureReadErrorWhenTheSourceServerDoesNotAnswer()
        {
            var source = new NavDatabaseDataSource { ServerInstanceName = "localhost,1", DatabaseName = "NAV", DataSourceVersion = "14.0" };
            var nav = ComposeConnector().GetNavDatabaseConnector(source);

            var error = Assert.Throws<ConnectorException>(() => nav.ReadDynamicsStructure(new BI4NavInstance()));
            Assert.Equal("ERROR_121", error.Code);
        }

        [Fact]
        public void NavConnectorReadsTheTableListOfANewSourceFromTheSourceInsteadOfTheMissingCache()
        {
            var instance = new BI4NavInstance { InstancePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) };
            var source = new NavDatabaseDataSource { ID = "NAV", ServerInstanceName = "localhost,1", DatabaseName = "NAV", DataSourceVersion = "14.0" };
            var nav = ComposeConnector().GetNavDatabaseConnector(source);

            // No cache file exists for the source: the read sends the table query to the source, whose connection is not open.
            var error = Assert.Throws<TargetInvocationException>(() => typeof(NavDatabaseConnector).GetMethod("ReadTableStructure", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(nav, new object[] { NavSqlScripts.TableCollection(""), "CRONUS$", new List<string> { "CRONUS" }, source, instance }));
            Assert.Equal("ERROR_121", ((ConnectorException)error.InnerException).Code);
            Assert.IsType<System.InvalidOperationException>(error.InnerException.InnerException);
        }

        /// <summary>
        /// The NAV table read looks each table up in the source's object metadata on the source connection
        /// while the table list's reader is open on it; the connection it opens allows a second reader.
        /// </summary>
        [Fact]
        public void NavSourceConnectionAllowsTheTableLookupWhileTheTableListIsRead()
        {
            var source = new NavDatabaseDataSource { ServerInstanceName = "navsql", DatabaseName = "NAV", DataSourceVersion = "14.0" };

            Assert.True(new Microsoft.Data.SqlClient.SqlConnectionStringBuilder(source.GetConnectionString(true, false, 0)).MultipleActiveResultSets);
        }

        /// <summary>
        /// The NAV connector reads a company's date range (BC 15) with the SQL names of G/L Entry and Item
        /// Budget Entry from the table list; the latest budget date comes from both budget tables.
        /// </summary>
        [Fact]
        public void NavDateRangeReadsTheGLBudgetAndTheItemBudgetEntries()
        {
            string query = NavSqlScripts.DateProperties("15.0", "NAV", "CRONUS", "G_L Entry$437dbf0e-84ff-417a-965d-ed2bb9650972", "Item Budget Entry$437dbf0e-84ff-417a-965d-ed2bb9650972");

            Assert.Contains("[CRONUS$G_L Budget Entry$437dbf0e-84ff-417a-965d-ed2bb9650972]", query);
            Assert.Contains("[CRONUS$Item Budget Entry$437dbf0e-84ff-417a-965d-ed2bb9650972]", query);
        }

        /// <summary>
        /// The warehouse create scripts the files with the source's DatabaseInfo, which the instance window
        /// makes new (sizes unset); run on an SMO server in offline mode, so the script is kept, not sent.
        /// </summary>
        [Fact]
        public void NewWarehouseGetsDataAndLogFilesOfAFileSizeTheServerAccepts()
        {
            var ds = new DatabaseDataSource { ServerInstanceName = "dwhsql", DatabaseName = "RenveRexDWH" };
            ds.Info.DefaultCollation = "Latin1_General_CI_AS";
            var connection = new Microsoft.SqlServer.Management.Common.ServerConnection { ServerVersion = new Microsoft.SqlServer.Management.Common.ServerVersion(15, 0, 2000), TrueName = "dwhsql" };
            var server = new Microsoft.SqlServer.Management.Smo.Server(connection);
            ((Microsoft.SqlServer.Management.Sdk.Sfc.ISfcHasConnection)server).ConnectionContext.Mode = Microsoft.SqlServer.Management.Sdk.Sfc.SfcConnectionContextMode.Offline;
            var connector = new DataWarehouseConnector(ds);
            typeof(DatabaseConnector).GetField("_dynamicServer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connector, server);

            Assert.True(connector.CreateDatabase());
            string script = string.Join("\n", connector.DynamicsDatabase.Script().Cast<string>());
            Assert.Contains("RenveRexDWH_Data.mdf' , SIZE = 102400KB , MAXSIZE = UNLIMITED, FILEGROWTH = 10240KB )", script);
            Assert.Contains("RenveRexDWH_Log.ldf' , SIZE = 102400KB , MAXSIZE = UNLIMITED, FILEGROWTH = 10240KB )", script);
        }

        /// <summary>
        /// The multidimensional deploy fills the data source view from the warehouse over a SqlClient
        /// connection (AnalysisDatabaseConnector.FillDatasourceViews), while the analysis database's own
        /// data source to the warehouse names its OLE DB provider.
        /// </summary>
        [Fact]
        public void DataSourceViewFillConnectsToTheWarehouseWithASqlClientConnectionString()
        {
            var warehouse = new DatabaseDataSource { ServerInstanceName = "localhost,1", DatabaseName = "RenveRexDWH", ServerVersion = "15.0" };
            var connector = new AnalysisDatabaseConnector(new RalreTo { InstanceTargetMode = InstanceTargetMode.Analysis_MultiDim, WarehouseDataSource = warehouse }, null);

            // The warehouse does not answer: the SQL error of the fill, not a refused connection string.
            var error = Assert.Throws<AnalysisConnectorException>(() => connector.FillDatasourceViews(new List<string> { "dim.Customer" }, warehouse));
            Assert.Equal("ERROR_103", error.Code);
            Assert.StartsWith("Provider=SQLNCLI11.1;", new RenveRex.Model.AnalysisServices.AnalysisDatabaseDataSource().GetAnalysisConnectionStringToDatawarehouse("localhost,1", "RenveRexDWH", "15.0", true, null, null));
        }

        /// <summary>The Connector export as the program composes it; the NAV connectors compose themselves from the same parts.</summary>
        private static IConnector ComposeConnector()
        {
            var catalog = new TypeCatalog(typeof(Connector), typeof(Host));
            RenveRex.Mef.MefLibrary.InitializeContainer(catalog);
            return new CompositionContainer(catalog).GetExportedValue<IConnector>();
        }

        /// <summary>The exports the program's App gives the connectors.</summary>
        public class Host
        {
            [Export("ApplicationSettings")]
            public ApplicationSettings Settings { get; } = new ApplicationSettings();
            [Export(typeof(ILoggerService))]
            public ILoggerService Logger { get; } = new Recorder<ILoggerService>().Instance;
        }
    }
}
