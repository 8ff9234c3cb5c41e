/*
 * Converts Integration Services runtime errors and task hosts into model objects by copying their
 * fields, tagging each error with the caller's package name. No state is kept between calls.
 */
using RenveRex.SSIS.Model;
using Microsoft.SqlServer.Dts.Runtime;

namespace RenveRex.SSIS2022
{
    public class ObjectMapper2022
    {
        public BI4DtsError GetBI4DtsError(DtsError dstError, string pckName)
        {
            return new BI4DtsError() { Description = dstError.Description, Source = dstError.Source, PackageName = pckName };
        }

        public Bi4TaskHost GetBI4TaskHost(TaskHost taskHost)
        {
            return new Bi4TaskHost() { ExecutionDuration = taskHost.ExecutionDuration, Name = taskHost.Name, StartTime = taskHost.StartTime, StopTime = taskHost.StopTime, ExecutionResult = convertExecutionResult(taskHost.ExecutionResult) };
        }

        /// <summary>
        /// Only Success maps to true; Failure, Completion and Canceled all become false.
        /// </summary>
        private bool convertExecutionResult(DTSExecResult execResult)
        {
            return execResult == DTSExecResult.Success;
        }
    }
}
