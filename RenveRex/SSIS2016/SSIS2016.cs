using Microsoft.SqlServer.Dts.Runtime;
using RenveRex.Model;
using RenveRex.SSIS.Model;
using RenveRex.Utility.LoggerService;

namespace RenveRex.SSIS2016
{
    /// <summary>
    /// SSIS of SQL Server 2016: builds and runs the packages as SSIS2017 does, and reads the results through
    /// ObjectMapper2016.
    /// </summary>
    public class SSIS2016 : SSIS2017.SSIS2017
    {
        public SSIS2016(RalreTo Instance, ILoggerService _logger) : base(Instance, _logger) { }

        protected override BI4DtsError MapError(DtsError error, string packageName) { return new ObjectMapper2016().GetBI4DtsError(error, packageName); }
        protected override Bi4TaskHost MapTaskHost(TaskHost taskHost) { return new ObjectMapper2016().GetBI4TaskHost(taskHost); }
    }
}
