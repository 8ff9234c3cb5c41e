/*
 * Declares unattended entry points that each take an instance's full name and an optional process
 * flow name, and either start a run or deploy or process one layer or all of them.
 */
namespace RenveRex.Model.Interface.Services
{
    /// <summary>
    /// Starts an instance run without user interaction.
    /// </summary>
    public interface IAutoProcessService
    {
        /// <summary>
        /// Without processType, this overload takes an optional processFlowName that defaults to an
        /// empty string.
        /// </summary>
        void StartAutoProcessInstance(string instanceFullName, string processFlowName = "");
        /// <summary>
        /// The processType chooses what kind of run is started.
        /// </summary>
        void StartAutoProcessInstance(string instanceFullName, string processFlowName, string processType);
        /// <summary>
        /// The deploy methods cover all layers, stage, DWH and SSAS.
        /// </summary>
        void DeployAll(string instanceFullName, string processFlowName = "");
        void DeployStage(string instanceFullName, string processFlowName = "");
        void DeployDWH(string instanceFullName, string processFlowName = "");
        void DeploySSAS(string instanceFullName, string processFlowName = "");
        /// <summary>
        /// The process methods cover the same four scopes as the deploy methods.
        /// </summary>
        void ProcessAll(string instanceFullName, string processFlowName = "");
        void ProcessStage(string instanceFullName, string processFlowName = "");
        void ProcessDWH(string instanceFullName, string processFlowName = "");
        void ProcessSSAS(string instanceFullName, string processFlowName = "");
    }
}
