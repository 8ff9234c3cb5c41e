namespace RenveRex.Model.Interface.Services
{
    /// <summary>
    /// Starts an instance run without user interaction.
    /// </summary>
    public interface IAutoProcessService
    {
        void StartAutoProcessInstance(string instanceFullName, string processFlowName = "");
        /// <summary>
        /// The processType chooses what kind of run is started.
        /// </summary>
        void StartAutoProcessInstance(string instanceFullName, string processFlowName, string processType);
        void DeployAll(string instanceFullName, string processFlowName = "");
    }
}
