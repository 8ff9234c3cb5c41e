/*
 * Deployment execution contract that adds cancelling database execution to IExecutionBase.
 */
namespace RenveRex.Model.Interface.Services
{
    public interface IExecutionDeploy : IExecutionBase
    {
        void CancelDatabaseExecution();
    }
}
