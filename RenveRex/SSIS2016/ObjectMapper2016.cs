using System.Data.SqlClient;
using Microsoft.SqlServer.Dts.Runtime;

namespace RenveRex.SSIS2016
{
    /*
     * Class to convert SQL Server Model objects to internal SSIS model objects
     */
    public class ObjectMapper2016
    {
        // covert error object to internal error object
        public RenveRex.SSIS.Model.BI4DtsError GetBI4DtsError(Microsoft.SqlServer.Dts.Runtime.DtsError dstError, string pckName)
        {
            RenveRex.SSIS.Model.BI4DtsError error = new RenveRex.SSIS.Model.BI4DtsError();
            error.Description = dstError.Description;
            error.Source = dstError.Source;
            // The package name is supplied by the caller because it is not taken from the DtsError
            // here.
            error.PackageName = pckName;

            return error;
        }

        // convert task object to internal task object
        public RenveRex.SSIS.Model.Bi4TaskHost GetBI4TaskHost(Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost)
        {
            RenveRex.SSIS.Model.Bi4TaskHost thost = new RenveRex.SSIS.Model.Bi4TaskHost();
            // ExecutionDuration, StartTime and StopTime are read from the container after the run,
            // so this mapping is meaningful only once the package has executed.
            thost.ExecutionDuration = taskHost.ExecutionDuration;
            thost.Name = taskHost.Name;
            thost.StartTime = taskHost.StartTime;
            thost.StopTime = taskHost.StopTime;
            thost.ExecutionResult = convertExecutionResult(taskHost.ExecutionResult);

            return thost;
        }

        // helper function to set the execution result
        private bool convertExecutionResult(DTSExecResult execResult)
        {
            // Only Success maps to true; every other DTSExecResult value, such as Failure,
            // Completion or Canceled, maps to false, so a task that was canceled or merely
            // completed is reported as failed.
            return execResult == DTSExecResult.Success;
        }
    }

}
