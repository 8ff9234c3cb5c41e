using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Microsoft.Data.SqlClient;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Modules.Script;
using RenveRex.Service.Base;
using RenveRex.Tasking;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Service.Process
{
    /// <summary>
    /// The process system: the execution statistics of a process run. Each stage times its steps
    /// (StartStatistics/StopStatistics) into one batch, which is written into setup.ExecutionLog of
    /// the warehouse when the batch is processed. Deploy puts the framework's system objects into
    /// the instance's system warehouse, where one is set.
    /// </summary>
    public class DeployProcessSystem : ExecutionBase
    {
        private const string INSERT_EXECUTION_LOG =
            "INSERT INTO setup.ExecutionLog (StoredProcedureName, StoredProcedureParams, ExecutionStart, ExecutionTime, RowsInserted, RowsDeleted, RowsUpdated) " +
            "VALUES (@StoredProcedureName, @StoredProcedureParams, @ExecutionStart, @ExecutionTime, @RowsInserted, @RowsDeleted, @RowsUpdated)";

        private class Statistic
        {
            public string Name;
            public string Params;
            public DateTime Start;
            public long Duration;
            public string Inserted = "0";
            public string Deleted = "0";
            public string Updated = "0";
        }

        private readonly List<Statistic> batch = new List<Statistic>();
        private Statistic running;
        private readonly Stopwatch watch = new Stopwatch();

        public ProcessExecutionStage Stage { get; private set; }
        public bool AutoProcess { get; private set; }

        public DeployProcessSystem(IConnector connector, IGlobal global, ILoggerService logger, IModuleRepository moduleRepository)
            : base(connector, global, logger, moduleRepository)
        {
        }

        public void NewBatch(ProcessExecutionStage stage, bool autoProcess)
        {
            batch.Clear();
            running = null;
            Stage = stage;
            AutoProcess = autoProcess;
        }

        public void EndBatch()
        {
            ForceStopExecuting();
        }

        public void StartStatistics(string databaseName, string planId, string name, string parameters)
        {
            ForceStopExecuting();
            running = new Statistic { Name = name, Params = parameters, Start = DateTime.Now };
            watch.Restart();
        }

        public void StopStatistics(string deleted, string inserted, string updated)
        {
            if (running == null) return;
            running.Deleted = deleted;
            running.Inserted = inserted;
            running.Updated = updated;
            ForceStopExecuting();
        }

        /// <summary>
        /// Closes the running step (a failed or cancelled one keeps zero rows).
        /// </summary>
        public void ForceStopExecuting()
        {
            if (running == null) return;
            running.Duration = watch.ElapsedMilliseconds;
            batch.Add(running);
            running = null;
        }

        public void ExecuteAnalysisStatistics(DateTime startTime, DateTime endTime, string planId, string databaseName)
        {
            batch.Add(new Statistic { Name = databaseName, Params = Stage.ToString(), Start = startTime, Duration = (long)(endTime - startTime).TotalMilliseconds });
        }

        /// <summary>
        /// Writes the batch into the warehouse the step processes against.
        /// </summary>
        public void Process(BI4CancellationToken token, ProcessSingleStep step)
        {
            if (batch.Count == 0) return;
            IDataWarehouseConnector dwh = step.DataWarehouseConnector;
            if (!dwh.IsConnectionOpen()) dwh.OpenConnection(true);

            foreach (Statistic statistic in batch)
            {
                dwh.ExecuteProcedureWithParams(INSERT_EXECUTION_LOG, CommandType.Text,
                    new SqlParameter("@StoredProcedureName", statistic.Name ?? string.Empty),
                    new SqlParameter("@StoredProcedureParams", statistic.Params ?? string.Empty),
                    new SqlParameter("@ExecutionStart", statistic.Start),
                    new SqlParameter("@ExecutionTime", statistic.Duration),
                    new SqlParameter("@RowsInserted", statistic.Inserted),
                    new SqlParameter("@RowsDeleted", statistic.Deleted),
                    new SqlParameter("@RowsUpdated", statistic.Updated));
            }
            batch.Clear();
        }

        /// <summary>
        /// Runs the framework scripts on the system warehouse; nothing when the instance has none.
        /// A system warehouse that does not exist yet is created first, as the stage creates the
        /// warehouse.
        /// </summary>
        public void Deploy(FrameworkModule framework)
        {
            if (string.IsNullOrEmpty(Instance.SystemWarehouseDataSource?.DatabaseName)) return;

            if (!SystemDataWarehouseConnector.Connect() && !SystemDataWarehouseConnector.CreateDatabase()) return;
            if (!SystemDataWarehouseConnector.IsConnectionOpen()) SystemDataWarehouseConnector.OpenConnection(true);
            foreach (ScriptObject script in framework.FrameworkScripts(Instance.DataVersion, Instance.DeployConfiguration, false))
            {
                if (!string.IsNullOrEmpty(script.Script))
                    SystemDataWarehouseConnector.ExecuteSqlScripts(script.Script, true);
            }
        }

        public override bool Execute(BI4CancellationToken ct)
        {
            Process(ct, new ProcessSingleStep(Connector, global, logger, moduleRepository));
            return true;
        }
    }
}
