using RenveRex.Tasking;

namespace RenveRex.Model.Interface.Services
{
    /// <summary>
    /// A deploy or process step the services run; false or an exception ends the run.
    /// </summary>
    public interface IExecutionBase
    {
        bool Execute(BI4CancellationToken token);
    }
}
