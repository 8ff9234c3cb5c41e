/*
 * Creates SQL Server Agent jobs in the data warehouse, either for the loaded instance
 * configuration or for a process flow. Callers first fill the imported DatabaseAgentJob, for
 * example through SetMainDataForAgentJob, and then call one of the two Create methods, which read
 * it. Each Create method opens a warehouse connection and maps the requested frequency onto an SMO
 * schedule type. If a job with the same name already exists, it asks the user before replacing it,
 * then creates the job through SqlAgentJobManager. Connector errors during creation are shown and
 * return false, while any other exception is rewrapped as an AgentJobException with ERROR_206.
 */
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.SqlConnector.Database.AgentJob;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Microsoft.SqlServer.Management.Smo.Agent;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace RenveRex.Service
{
    [Export(typeof(IAgentJobService))]
    public class AgentJobService : IAgentJobService
    {
        [Import]
        private IConnector Connector { get; set; }

        [Import("AppInstance")]
        private AppInstance App { get; set; }


        private LoggerService _logger = null;
        [Import("LoggerService")]
        public LoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }
        [Import("DatabaseAgentJob")]
        public DatabaseAgentJob DatabaseAgentJob { get; set; }

        /// <summary>
        /// Reads and writes go straight to App.Instance, so this service works on the
        /// application-wide RalreTo object rather than a copy of its own.
        /// </summary>
        public RalreTo Instance { get => App.Instance; set => App.Instance = value; }

        /// <summary>
        /// Database access class.
        /// </summary>
        private SqlAgentJobManager AgentJobManager { get; set; }


        /// <summary>
        /// Agent job service constructor.
        /// </summary>
        public AgentJobService()
        {
        }

        /// <summary>
        /// Set the agent job name and process flow name.
        /// </summary>
        public void SetMainDataForAgentJob(string agentJobName, string datetime, string processFlowName)
        {
            // Only the name and process flow name are stored, on the shared DatabaseAgentJob
            // object that both Create methods later read.
            DatabaseAgentJob.Name = agentJobName;
            DatabaseAgentJob.ProcessFlowName = processFlowName;
        }

        /// <summary>
        /// Create agent job for instance configuration.
        /// </summary>
        /// <returns></returns>
        public bool CreateAgentJob(AgentjobFrequency frequency)
        {
            // Which plan must be selected depends on IsSSISEditPFEnabled: the SSIS plan when it is
            // true, the regular plan when it is false. A missing plan returns false silently,
            // whereas a blank job name shows ERROR_269.
            if (Instance.SelectedProcessExecutionPlan.IsNull() && !Instance.IsSSISEditPFEnabled)
                return false;
            else if (Instance.SelectedProcessExecutionSSISPlan.IsNull() && Instance.IsSSISEditPFEnabled)
                return false;
            else if (string.IsNullOrWhiteSpace(DatabaseAgentJob.Name))
            {
                Logger.ShowError("ERROR_269");
                return false;
            }
            try
            {
                IDataWarehouseConnector warehouseDb = this.Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);
                // A new manager is built on every call, bound to this call's connector, and
                // replaces any manager left from an earlier call.
                AgentJobManager = new SqlAgentJobManager(warehouseDb);

                // The using block disposes the connector on every way out, including the early
                // return inside and any thrown exception.
                using (warehouseDb)
                {
                    if (warehouseDb.OpenConnection(false, false))
                    {
                        DatabaseAgentJob.Path2Instance = Instance.InstanceFullName;
                        // Daily is the default, so any AgentjobFrequency other than Weekly or
                        // Onetime produces a daily schedule.
                        var fr = FrequencyTypes.Daily;
                        if (frequency == AgentjobFrequency.Weekly)
                            fr = FrequencyTypes.Weekly;
                        if (frequency == AgentjobFrequency.Onetime)
                            fr = FrequencyTypes.OneTime;

                        // Guid.Empty means no job has this name; any other id triggers WARNING_32,
                        // formatted with the job name, and the user's answer is stored.
                        Guid jobId = AgentJobManager.AgentJobExists(DatabaseAgentJob.Name);
                        MessageBoxResult responseChoice = MessageBoxResult.None;
                        if (jobId != Guid.Empty)
                        {
                            string textMessage = ResourceMessages.Message("WARNING_32", "WARNING");
                            textMessage = string.Format(textMessage, DatabaseAgentJob.Name);
                            responseChoice = WindowMessage.ShowWarning(textMessage);
                        }

                        // None means no existing job was found, and Yes means the user agreed to
                        // replace it. Any other answer skips creation and reaches the final return
                        // false.
                        if (responseChoice == MessageBoxResult.Yes || responseChoice == MessageBoxResult.None)
                        {
                            try
                            {
                                Logger.LogInfo("INFO_23", true);
                                // The existing job is deleted before the new job with the same
                                // name is created, and only after a Yes.
                                if (responseChoice == MessageBoxResult.Yes)
                                    AgentJobManager.RemoveAgentJob(jobId);

                                // DefaultStartTime supplies both the start date and, through its
                                // TimeOfDay, the start time of the schedule.
                                if (!AgentJobManager.CreateSqlAgentJob(DatabaseAgentJob.Name, DatabaseAgentJob.Description, DatabaseAgentJob.LoginName,
                                        DatabaseAgentJob.Command, DatabaseAgentJob.Path2Instance, DatabaseAgentJob.ProcessFlowName,
                                        DatabaseAgentJob.OutputFile, DatabaseAgentJob.DefaultStartTime, DatabaseAgentJob.DefaultStartTime.TimeOfDay,
                                        agentJobFrequency: fr))
                                {
                                    // A false result from the manager only shows WARNING_6;
                                    // control still reaches return true below.
                                    Logger.ShowWarning("WARNING_6", DatabaseAgentJob.Name);
                                }
                                else
                                    Logger.LogInfo("INFO_24", DatabaseAgentJob.Name);

                            }
                            catch (ConnectorException ex)
                            {
                                // A ConnectorException from removal or creation is shown to the
                                // user and turned into false instead of propagating.
                                Logger.ShowError(ex);
                                return false;
                            }
                            return true;
                        }
                    }
                    else
                    {
                        // A failed OpenConnection is only logged, not shown, and the method then
                        // returns false.
                        Logger.LogWarning("WARNING_6", DatabaseAgentJob.Name);
                        Logger.LogError("ERROR_144", "", "");
                    }
                }
                return false;
            }
            catch (AgentJobException ex)
            {
                // The caught exception becomes the inner exception, and this method's name is
                // recorded as the source.
                throw new AgentJobException("ERROR_206", ex.Message4BI(), ex, "AgentJobService.CreateAgentJob");
            }
            catch (Exception ex)
            {
                // Any other failure, including a ConnectorException thrown outside the inner try,
                // is wrapped the same way.
                throw new AgentJobException("ERROR_206", ex.Message4BI(), ex, "AgentJobService.CreateAgentJob");
            }
        }

        /// <summary>
        /// Create agent job for process flow configuration.
        /// </summary>
        /// <returns></returns>
        public bool CreateAgentJobforProcessFlow(AgentjobFrequency frequency)
        {
            // Unlike CreateAgentJob, no execution plan is checked here; a non-blank job name is
            // the only precondition.
            if (string.IsNullOrWhiteSpace(DatabaseAgentJob.Name))
            {
                Logger.ShowError("ERROR_269");
                return false;
            }
            try
            {
                IDataWarehouseConnector warehouseDb = this.Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);
                AgentJobManager = new SqlAgentJobManager(warehouseDb);

                using (warehouseDb)
                {
                    if (warehouseDb.OpenConnection(false, false))
                    {
                        DatabaseAgentJob.Path2Instance = Instance.InstanceFullName;
                        var fr = FrequencyTypes.Daily;
                        if (frequency == AgentjobFrequency.Weekly)
                            fr = FrequencyTypes.Weekly;
                        if (frequency == AgentjobFrequency.Onetime)
                            fr = FrequencyTypes.OneTime;

                        Guid jobId = AgentJobManager.AgentJobExists(DatabaseAgentJob.Name);
                        MessageBoxResult responseChoice = MessageBoxResult.None;
                        if (jobId != Guid.Empty)
                        {
                            string textMessage = ResourceMessages.Message("WARNING_32", "WARNING");
                            textMessage = string.Format(textMessage, DatabaseAgentJob.Name);
                            responseChoice = WindowMessage.ShowWarning(textMessage);
                        }

                        if (responseChoice == MessageBoxResult.Yes || responseChoice == MessageBoxResult.None)
                        {
                            try
                            {
                                Logger.LogInfo("INFO_23", true);
                                if (responseChoice == MessageBoxResult.Yes)
                                    AgentJobManager.RemoveAgentJob(jobId);

                                // The start is midnight of the next day. When called at 15:40, the
                                // date is moved forward one day and formatted as a short date
                                // string. Parsing that string back drops the time, so time becomes
                                // TimeSpan.Zero. Both steps use the current culture, and
                                // DatabaseAgentJob.DefaultStartTime is not used by this method.
                                DateTime defaultStartTime = DateTime.Now.AddDays(1);
                                string day = defaultStartTime.Date.ToShortDateString();
                                DateTime defaultStartDate = Convert.ToDateTime(day);
                                TimeSpan time = defaultStartDate.TimeOfDay;

                                // This calls the process-flow variant of the manager and passes
                                // the computed midnight start rather than the stored default.
                                if (!AgentJobManager.CreateSqlAgentJobforProcessFlow(DatabaseAgentJob.Name, DatabaseAgentJob.Description, DatabaseAgentJob.LoginName,
                                        DatabaseAgentJob.Command, DatabaseAgentJob.Path2Instance, DatabaseAgentJob.ProcessFlowName,
                                        DatabaseAgentJob.OutputFile, defaultStartDate, time,
                                        agentJobFrequency: fr))
                                {
                                    Logger.ShowWarning("WARNING_6", DatabaseAgentJob.Name);
                                }
                                else
                                    Logger.LogInfo("INFO_24", DatabaseAgentJob.Name);

                            }
                            catch (ConnectorException ex)
                            {
                                Logger.ShowError(ex);
                                return false;
                            }
                            return true;
                        }
                    }
                    else
                    {
                        Logger.LogWarning("WARNING_6", DatabaseAgentJob.Name);
                        Logger.LogError("ERROR_144", "", "");
                    }
                }
                return false;
            }
            catch (AgentJobException ex)
            {
                // The wrapping matches CreateAgentJob, but the source name identifies this method.
                throw new AgentJobException("ERROR_206", ex.Message4BI(), ex, "AgentJobService.CreateAgentJobforProcessFlow");
            }
            catch (Exception ex)
            {
                throw new AgentJobException("ERROR_206", ex.Message4BI(), ex, "AgentJobService.CreateAgentJobforProcessFlow");
            }
        }

    }
}
