using Microsoft.SqlServer.Dts.Runtime;
using RenveRex.Model;
using RenveRex.SSIS.Model;
using RenveRex.Utility.LoggerService;

namespace RenveRex.SSIS2019
{
    /// <summary>
    /// SSIS of SQL Server 2019: builds and runs the packages as SSIS2017 does, and reads the results through
    /// ObjectMapper2019.
    /// </summary>
    public class SSIS2019 : SSIS2017.SSIS2017
    {
        public SSIS2019(RalreTo Instance, ILoggerService _logger) : base(Instance, _logger) { }

        protected override BI4DtsError MapError(DtsError error, string packageName) { return new ObjectMapper2019().GetBI4DtsError(error, packageName); }
        protected override Bi4TaskHost MapTaskHost(TaskHost taskHost) { return new ObjectMapper2019().GetBI4TaskHost(taskHost); }
    }
}
