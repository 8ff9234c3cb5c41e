using System;
using System.ComponentModel.Composition;
using System.Reflection;

namespace RenveRex.Model
{
    /// <summary>
    /// The SQL Server Agent job that runs an instance's process flow unattended: a CmdExec step running
    /// Command (the program) with the instance and the flow. One shared object: the process tab names the
    /// job and its flow, the agent job service creates it on the warehouse server.
    /// </summary>
    [Export("DatabaseAgentJob")]
    public class DatabaseAgentJob
    {
        public string Name { get; set; }
        public string Description { get; set; } = "RenveRex auto process";
        /// <summary>The job's owner: the login that creates it.</summary>
        public string LoginName { get; set; } = Environment.UserDomainName + "\\" + Environment.UserName;
        /// <summary>The program the job step runs.</summary>
        public string Command { get; set; } = Assembly.GetEntryAssembly()?.Location;
        public string Path2Instance { get; set; }
        public string ProcessFlowName { get; set; }
        /// <summary>File the job step writes its output to; none when empty (SMO refuses a null one).</summary>
        public string OutputFile { get; set; } = string.Empty;
        public DateTime DefaultStartTime { get; set; } = DateTime.Now;
        public string DateTimeStr { get; set; }
    }
}
