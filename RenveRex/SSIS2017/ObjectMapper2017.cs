/*
 * Converts SSIS runtime objects into model objects: a DtsError becomes a BI4DtsError tagged with
 * the caller's package name, and a TaskHost becomes a Bi4TaskHost with its timing and a boolean
 * result. Each call builds a new object, and the class keeps no state.
 */
using RenveRex.SSIS.Model;
using Microsoft.SqlServer.Dts.Runtime;

namespace RenveRex.SSIS2017
{
    public class ObjectMapper2017
    {
        public BI4DtsError GetBI4DtsError(DtsError dstError, string pckName)
        {
            return new BI4DtsError() {Description = dstError.Description, Source = dstError.Source, PackageName = pckName };
        }

        public Bi4TaskHost GetBI4TaskHost(TaskHost taskHost)
        {
            return new Bi4TaskHost()
            {
                ExecutionDuration = taskHost.ExecutionDuration,
                Name = taskHost.Name,
                StartTime = taskHost.StartTime,
                StopTime = taskHost.StopTime,
                ExecutionResult = convertExecutionResult(taskHost.ExecutionResult)
            };
        }
        /// <summary>
        /// Only DTSExecResult.Success maps to true; every other result becomes false.
        /// </summary>
        private bool convertExecutionResult(DTSExecResult execResult)
        {
            if (execResult == DTSExecResult.Success)
                return true;
            else
                return false;
        }
    }
}
