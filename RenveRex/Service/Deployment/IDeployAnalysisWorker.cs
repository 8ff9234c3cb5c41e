using RenveRex.Model;
using RenveRex.Model.Interface.Services;
using RenveRex.Tasking;
using RenveRex.Utility.LoggerService;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Core;


namespace RenveRex.Service.Deployment
{
    /// <summary>
    /// Worker contract for deploying the analysis model; runs through the shared execution
    /// interfaces.
    /// </summary>
    public interface IDeployAnalysisWorker : IExecutionDeploy, IExecutionBase {

        /// <param name="isAutoProcess">This flag, when set, informs the deployment that it is running within the auto process. Specific things are to be taken care of in this case.</param>
        void SetAutoProcess(bool isAutoProcess);

        /// <summary>
        /// Returns whether the deployment succeeded; the token allows cancelling a running
        /// deployment.
        /// </summary>
        bool Execute(BI4CancellationToken token);
    }
}
