using RenveRex.Tasking;

namespace RenveRex.Model.Interface.Services
{
    /// <summary>
    /// A deploy or process step the services run; true when it succeeded.
    /// </summary>
    public interface IExecutionBase
    {
        bool Execute(BI4CancellationToken ct);
    }
}
