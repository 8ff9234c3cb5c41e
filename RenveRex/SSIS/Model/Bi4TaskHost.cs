/*
 * Records one task's run within a package: its start and stop times, name, duration, owning
 * package and whether it succeeded. The constructor stores each value exactly as passed in.
 */
using System;

namespace RenveRex.SSIS.Model
{
    public class Bi4TaskHost
    {
        public Bi4TaskHost()
        {

        }

        public Bi4TaskHost(DateTime StartTime, DateTime StopTime, string Name, int ExecutionDuration, string PackageName, bool ExecutionResult)
        {
            this.ExecutionDuration = ExecutionDuration;
            this.ExecutionResult = ExecutionResult;
            this.Name = Name;
            this.PackageName = PackageName;
            this.StartTime = StartTime;
            this.StopTime = StopTime;
        }

        public DateTime StartTime
        {
            get;set;
        }

        public DateTime StopTime
        {
            get;set;
        }

        public string Name
        {
            get; set;
        }

        /// <summary>
        /// Stored on its own; nothing here works it out from StartTime and StopTime or checks it
        /// against them, so callers must keep the three consistent.
        /// </summary>
        public int ExecutionDuration
        {
            get; set;
        }

        public string PackageName
        {
            get; set;
        }

        public bool ExecutionResult
        {
            get; set;
        }
    }
}
