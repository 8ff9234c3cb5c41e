using System.Collections.Generic;
using System.Collections.ObjectModel;
using RenveRex.Model;
using RenveRex.Model.General.SSIS;
using RenveRex.Model.Nav;
using RenveRex.SqlConnector;
using RenveRex.SSIS.Service;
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

            // Under Mono SqlClient fails already in SMO's server object (ERROR_92); elsewhere opening fails (ERROR_145).
            var error = Assert.Throws<ConnectorException>(() => new DataWarehouseConnector(ds).OpenConnection());
            Assert.Contains(error.Code, new[] { "ERROR_92", "ERROR_145" });
        }

        [Fact]
        public void SsisExecutionStopsWithoutAConnectorForAnUnsupportedServerVersion()
        {
            var instance = new BI4NavInstance();
            instance.IntegrationService.ServerVersion = "12.0";
            var logger = new RecordingLogger();

            Assert.False(new SSISExecution(instance, logger).ExecutionStage(new List<SSISPackage>()));
            Assert.Contains("ERROR_292_1", logger.Errors);
        }

        /// <summary>Keeps the codes of the errors logged.</summary>
        private class RecordingLogger : ILoggerService
        {
            public List<string> Errors = new List<string>();
            public bool AutoProcess { get; set; }
            public bool IsUpdated { get; set; }
            public IList<LogMessage> MessageHistory { get; set; }
            public ObservableCollection<LogMessage> MessageHistoryUIWindow { get; set; }
            public event LogMessagePostedHandler ErrorLoggedEvent { add { } remove { } }
            public event LogMessagePostedHandler InfoLoggedEvent { add { } remove { } }
            public event LogMessagePostedHandler WarningLoggedEvent { add { } remove { } }
            public event CollectionChangedEventHandler UpdateLoggerMessageCollection { add { } remove { } }
            public event ProgressMessagePostedHandler UpdateProgressMessage { add { } remove { } }
            public event ProgressPercentagePostedHandler UpdateProgressPercentage { add { } remove { } }
            public void ClearHistory() { }
            public void ClearUIHistory() { }
            public void DeleteAgentLog() { }
            public LogErrorMessage LogError(string code, string message4BI = "", string stackTrace = "") { Errors.Add(code); return null; }
            public LogErrorMessage LogErrorWithParams(string code, params string[] parameters) { Errors.Add(code); return null; }
            public LogErrorMessage LogFullError(string code, string message4BI = "", string stackTrace = "", params string[] parameters) { Errors.Add(code); return null; }
            public void LogInfo(string code, params string[] parameters) { }
            public void LogInfo(string code, bool useProgress = true) { }
            public void LogInfo(string code, bool useProgress, params string[] parameters) { }
            public void LogMessage(object param) { }
            public void LogProgress(double progressPercentage) { }
            public void LogProgress(int val, int maxVal) { }
            public string LogWarning(string code) { return code; }
            public string LogWarning(string code, params string[] parameters) { return code; }
            public string ShowError(object param) { return null; }
            public string ShowError(string code) { return code; }
            public string ShowError(string code, params string[] param) { return code; }
            public string ShowWarning(string code) { return code; }
            public string ShowWarning(string code, params string[] param) { return code; }
        }
    }
}
