/*
 * Processing execution contract that adds cancelling database execution to IExecutionBase.
 */
namespace RenveRex.Model.Interface.Services
{
    public interface IExecutionProcess : IExecutionBase
    {
        void CancelDatabaseExecution();
    }
}
