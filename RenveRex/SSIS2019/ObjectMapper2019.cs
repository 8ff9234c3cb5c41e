/*
 * Copies fields from SQL Server Integration Services runtime objects, an error and a task host,
 * into plain model objects, reducing the task's execution result to a yes/no success flag.
 */
using RenveRex.Model;
using RenveRex.SSIS.Model;
using Microsoft.SqlServer.Dts.Runtime;
using System;

namespace RenveRex.SSIS2019
{
    public class ObjectMapper2019
    {



        /// <summary>
        /// The package name comes from the caller rather than from the error object.
        /// </summary>
        public BI4DtsError GetBI4DtsError(Microsoft.SqlServer.Dts.Runtime.DtsError dstError, String pckName)
        {
            return new BI4DtsError
            {
                Description = dstError.Description,
                Source = dstError.Source,
                PackageName = pckName
            };
        }


        public Bi4TaskHost GetBI4TaskHost(Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost)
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
        /// Only Success maps to true; Failure, Completed and Canceled all become false.
        /// </summary>
        bool convertExecutionResult(DTSExecResult execResult)
        {
            return execResult == DTSExecResult.Success;
        }
    }
}
