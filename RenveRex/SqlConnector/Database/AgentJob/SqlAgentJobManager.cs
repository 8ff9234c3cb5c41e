/*
 * Creates, lists, changes and deletes SQL Server Agent jobs through SMO, reaching the JobServer
 * through the injected connector's DynamicsServer. Both create methods build one job, then one
 * CmdExec step, then one schedule, in that order. Each object is sent to the server by its own
 * Create call before the next object is attached to it. Listing keeps only jobs whose first step's
 * command contains one of two substrings, and the existence check searches that filtered list by
 * name. Failures are rethrown as AgentJobException, except non-binder failures in SaveAgentJob,
 * which become BI4Exception.
 */
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.AgentJob;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Microsoft.SqlServer.Management.Smo.Agent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenveRex.SqlConnector.Database.AgentJob
{
    public class SqlAgentJobManager : ISqlAgentJobManager
    {
        /// <summary>
        /// Every method reaches the server through this connector's DynamicsServer.JobServer, and
        /// SaveAgentJob also opens and closes its connection.
        /// </summary>
        private IDataWarehouseConnector connector;
        public SqlAgentJobManager(IDataWarehouseConnector connector)
        {
           this.connector = connector;
        }
        /// <summary>
        /// Creates a SQL Agent Job based on the datetime settings and the command to execute.
        /// Note: The Job has schedule in SAME TIMEZONE as the SQL Server, NOT THE SSAS or Navision Timestamp timezone!!
        /// </summary>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="loginName"></param>
        /// <param name="command"></param>
        /// <param name="instanceName"></param>
        /// <param name="processflowName"></param>
        /// <param name="outputFile"></param>
        /// <param name="startDateTime"></param>
        /// <param name="startTime"></param>
        /// <param name="agentJobFrequency"></param>
        /// <returns></returns>
        public bool CreateSqlAgentJob(string name, string description, string loginName, string command, string instanceName, string processflowName, string outputFile, DateTime startDateTime, TimeSpan startTime, FrequencyTypes agentJobFrequency)
        {
            string add = "Agent job can not be created!\n";
            try
            {
                // The job has to exist on the server (Create) before a step or schedule can be
                // added to it, so the order below matters. ApplyToTargetServer("(local)") then
                // assigns the job to the local server.
                Job job = new Job(connector.DynamicsServer.JobServer, name);
                job.IsEnabled = true;
                job.Description = description;
                job.OwnerLoginName = loginName;
                job.Category = "[Uncategorized (Local)]";
                job.Create();
                job.ApplyToTargetServer("(local)");

                JobStep step = new JobStep(job, "RenveRex Auto Process Step");
                step.ID = 1;
                // With one attempt, no retry, exit code 0 counted as success and quit on either
                // outcome, the single step's result is the job's result. Its output is appended to
                // the job history and written to outputFile.
                step.JobStepFlags = JobStepFlags.AppendAllCmdExecOutputToJobHistory;
                step.CommandExecutionSuccessCode = 0;
                step.RetryInterval = 0;
                step.RetryAttempts = 0;
                step.SubSystem = AgentSubSystem.CmdExec;
                step.OnFailAction = StepCompletionAction.QuitWithFailure;
                step.OnSuccessAction = StepCompletionAction.QuitWithSuccess;
                step.OutputFileName = outputFile;

                // Each argument is wrapped in double quotes. instanceName and processflowName are
                // escaped so an embedded quote or trailing backslash cannot end the quoted
                // argument early, while command is inserted as given. For example, command
                // C:\run.exe, instance Inst and flow Flow give "C:\run.exe" "Inst" "Flow".
                step.Command = "\"" + command + "\" \"" + EscapeCommandArgument(instanceName) + "\" \"" + EscapeCommandArgument(processflowName) + "\"";
                step.Create();

                JobSchedule jobSchedule = new JobSchedule(job, "RenveRex Auto Process Schedule");

                jobSchedule.ActiveStartDate = startDateTime;
                jobSchedule.ActiveStartTimeOfDay = startTime;
                // SQL Server Agent reads FrequencyInterval according to FrequencyTypes: every N
                // days for Daily, a day bitmask where 1 is Sunday for Weekly, and a day of the
                // month for Monthly.
                jobSchedule.FrequencyInterval = 1; //Recurring schedule happens every day


                // All three branches set the same factor of 1, and for any other FrequencyTypes
                // value the factor is not set here.
                if (agentJobFrequency == FrequencyTypes.Daily)
                    jobSchedule.FrequencyRecurrenceFactor = 1;
                else if (agentJobFrequency == FrequencyTypes.Weekly)
                {
                    jobSchedule.FrequencyRecurrenceFactor = 1;
                }
                else if (agentJobFrequency == FrequencyTypes.Monthly)
                {
                    jobSchedule.FrequencyRecurrenceFactor = 1;
                }
                jobSchedule.FrequencyTypes = agentJobFrequency;
                jobSchedule.Create();

                return true;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                // A RuntimeBinderException is reported as the SMO assembly being missing, while
                // other failures keep their own text via Message4BI. All of them carry ERROR_68
                // and are prefixed with the text in add.
                throw new AgentJobException("ERROR_68", add + "Microsoft.SqlServer.Smo.dll could not be found on your system!", e, "SqlAgentJobManager.CreateSqlAgentJob");
            }
            catch (AssemblyLoadException e)
            {
                throw new AgentJobException("ERROR_68", add + e.Message4BI(), e, "SqlAgentJobManager.CreateSqlAgentJob");
            }
            catch (Exception e)
            {
                throw new AgentJobException("ERROR_68", add + e.Message4BI(), e, "SqlAgentJobManager.CreateSqlAgentJob");
            }
        }

        /// <summary>
        /// Creates a SQL Agent Job based on the datetime settings and the command to execute.
        /// Note: The Job has schedule in SAME TIMEZONE as the SQL Server, NOT THE SSAS or Navision Timestamp timezone!!
        /// </summary>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="loginName"></param>
        /// <param name="command"></param>
        /// <param name="instanceName"></param>
        /// <param name="processflowName"></param>
        /// <param name="outputFile"></param>
        /// <param name="startDateTime"></param>
        /// <param name="startTime"></param>
        /// <param name="agentJobFrequency"></param>
        /// <returns></returns>
        public bool CreateSqlAgentJobforProcessFlow(string name, string description, string loginName, string command, string instanceName, string processflowName, string outputFile, DateTime startDateTime, TimeSpan startTime, FrequencyTypes agentJobFrequency)
        {
            string add = "Agent job can not be created!\n";
            try
            {
                Job job = new Job(connector.DynamicsServer.JobServer, name);
                job.IsEnabled = true;
                job.Description = description;

                job.OwnerLoginName = loginName;
                job.Category = "[Uncategorized (Local)]";
                job.Create();
                job.ApplyToTargetServer("(local)");

                JobStep step = new JobStep(job, "RenveRex Auto Process Step");
                step.ID = 1;
                step.JobStepFlags = JobStepFlags.AppendAllCmdExecOutputToJobHistory;
                step.CommandExecutionSuccessCode = 0;
                step.RetryInterval = 0;
                step.RetryAttempts = 0;
                step.SubSystem = AgentSubSystem.CmdExec;
                step.OnFailAction = StepCompletionAction.QuitWithFailure;
                step.OnSuccessAction = StepCompletionAction.QuitWithSuccess;
                step.OutputFileName = outputFile;

                // Same as CreateSqlAgentJob but passes a third argument "All". Daily, weekly and
                // monthly frequencies set a factor explicitly.
                step.Command = "\"" + command + "\" \"" + EscapeCommandArgument(instanceName) + "\" \"" + EscapeCommandArgument(processflowName) + "\" \"All\"";
                step.Create();

                JobSchedule jobSchedule = new JobSchedule(job, "RenveRex Auto Process Schedule");

                jobSchedule.ActiveStartDate = startDateTime;
                jobSchedule.ActiveStartTimeOfDay = startTime;
                jobSchedule.FrequencyInterval = 1; //Recurring schedule happens every day


                if (agentJobFrequency == FrequencyTypes.Daily || agentJobFrequency == FrequencyTypes.Weekly || agentJobFrequency == FrequencyTypes.Monthly)
                    jobSchedule.FrequencyRecurrenceFactor = 1;
                jobSchedule.FrequencyTypes = agentJobFrequency;
                jobSchedule.Create();

                return true;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                throw new AgentJobException("ERROR_68", add + "Microsoft.SqlServer.Smo.dll could not be found on your system!", e, "SqlAgentJobManager.CreateSqlAgentJobforProcessFlow");
            }
            catch (AssemblyLoadException e)
            {
                throw new AgentJobException("ERROR_68", add + e.Message4BI(), e, "SqlAgentJobManager.CreateSqlAgentJobforProcessFlow");
            }
            catch (Exception e)
            {
                throw new AgentJobException("ERROR_68", add + e.Message4BI(), e, "SqlAgentJobManager.CreateSqlAgentJobforProcessFlow");
            }
        }

        /// <summary>
        /// Escapes a value so that it stays a single quoted argument on the job step command line.
        /// </summary>
        private static string EscapeCommandArgument(string value)
        {
            // Null or empty input is returned unchanged, so an empty value ends up as "" on the
            // command line.
            if (string.IsNullOrEmpty(value)) return value;
            // Follows the Windows command-line parsing rule that backslashes are literal unless
            // they come before a quote. Each quote gets a backslash, and the backslashes right
            // before it are doubled. For example, a\"b becomes a\\\"b, which parses back to a\"b.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled because the caller appends a closing quote right
            // after the value. For example, C:\dir\ becomes C:\dir\\, which parses back to C:\dir\
            // rather than escaping the closing quote.
            return Regex.Replace(escaped, @"(\\+)$", "$1$1");
        }

        public bool RemoveAgentJob(Guid AgentJobId)
        {
            // notForm is never changed, so the method returns true whenever DropJobByID does not
            // throw.
            bool notForm = false;
            try
            {
                // The job is addressed by its JobID, such as the Guid returned by AgentJobExists.
                this.connector.DynamicsServer.JobServer.DropJobByID(AgentJobId);
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                throw new AgentJobException("", e.Message4BI(), e, "SqlAgentJobManager.RemoveAgentJob");
            }
            catch (Exception e)
            {
                throw new AgentJobException("", e.Message, e, "SqlAgentJobManager.RemoveAgentJob");
            }
            return !notForm;
        }

        public List<Job> GetAllAgentJobs(string filter = "")
        {
            var jobList = new List<Job>();
            try
            {
                // A job is kept only if its first step's command contains ".bi4nav" or ".bi4ax",
                // and String.Contains makes this a case-sensitive ordinal test. Jobs without steps
                // are skipped before JobSteps[0] is read.
                foreach (Job jobs in this.connector.DynamicsServer.JobServer.Jobs)
                {
                    if (jobs.JobSteps.Count > 0 && (jobs.JobSteps[0].Command.Contains(".bi4nav") || jobs.JobSteps[0].Command.Contains(".bi4ax")))
                    {
                        jobList.Add(jobs);
                    }
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                throw new AgentJobException("", ex.Message4BI(), ex, "SqlAgentJobManager.GetAllAgentJobs");
            }
            catch (Exception ex)
            {
                throw new AgentJobException("", ex.Message, ex, "SqlAgentJobManager.GetAllAgentJobs");
            }
            return jobList;
        }

        public bool SaveAgentJob(Job Job)
        {
            try
            {
                // The connection is opened before Alter and closed in finally even when Alter
                // throws. Alter sends the property changes made on the Job object to the server.
                this.connector.OpenConnection(false, false);
                Job.Alter();
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                throw new AgentJobException("", ex.Message4BI(), ex, "SqlAgentJobManager.SaveAgentJob");
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, a non-binder failure in this method surfaces as
                // BI4Exception.
                throw new BI4Exception("", ex.Message, ex, "SqlAgentJobManager.SaveAgentJob");
            }
            finally
            {
                this.connector.Disconnect();
            }
            return true;
        }

        public Guid AgentJobExists(string name)
        {
            // Only jobs returned by GetAllAgentJobs are searched, so a job with the same name but
            // a non-matching first step command yields Guid.Empty.
            List<Job> AgentJobs = GetAllAgentJobs();

            foreach (Job job in AgentJobs)
            {
                string jobName = job.Name;
                // Both names pass through ToUpperTrim before comparing. The first matching job's
                // JobID is returned, and Guid.Empty is returned when none match.
                if (jobName.ToUpperTrim().Equals(name.ToUpperTrim()))
                    return job.JobID;
            }
            return Guid.Empty;
        }
    }
}
