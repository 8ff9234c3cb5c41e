/*
 * Contract for managing SQL Server Agent jobs through SMO Agent Job objects. A job is created from
 * a name, a command, a schedule start and FrequencyTypes. Jobs can also be listed, saved, removed
 * and looked up by name.
 */
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Agent;
using System;
using System.Collections.Generic;

namespace RenveRex.Model.Interface.AgentJob
{
    public interface ISqlAgentJobManager
    {
        bool CreateSqlAgentJob(string name, string description, string loginName, string command,
            string instanceName, string processflowName, string outputFile,
            DateTime startDateTime, TimeSpan startTime,
            FrequencyTypes agentJobFrequency);

        /// <summary>
        /// Takes the same parameter list as CreateSqlAgentJob; the two differ here only by name.
        /// </summary>
        bool CreateSqlAgentJobforProcessFlow(string name, string description, string loginName, string command,
       string instanceName, string processflowName, string outputFile,
       DateTime startDateTime, TimeSpan startTime,
       FrequencyTypes agentJobFrequency);

        /// <summary>
        /// filter defaults to an empty string.
        /// </summary>
        List<Job> GetAllAgentJobs(string filter="");

        bool RemoveAgentJob(Guid AgentJobId);

        bool SaveAgentJob(Job Job);

        /// <summary>
        /// Returns a Guid, the same type that RemoveAgentJob takes as its job id.
        /// </summary>
        Guid AgentJobExists(string name);
    }
}
