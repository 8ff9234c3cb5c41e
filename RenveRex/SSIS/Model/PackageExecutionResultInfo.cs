/*
 * Groups the errors and task records gathered from a package execution into two lists.
 */
using System.Collections.Generic;

namespace RenveRex.SSIS.Model
{
    public class PackageExecutionResultInfo
    {
        /// <summary>
        /// Both lists start empty rather than null, so results can be added right away.
        /// </summary>
        public PackageExecutionResultInfo()
        {
            SSISTaskHosts = new List<Bi4TaskHost>();
            SSISExecErrors = new List<BI4DtsError>();
        }

        public List<BI4DtsError> SSISExecErrors
        {
            get;set; 
        }

        public List<Bi4TaskHost> SSISTaskHosts
        {
            get; set;
        }
    }
}
