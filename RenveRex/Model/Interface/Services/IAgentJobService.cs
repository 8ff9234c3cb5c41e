/*
 * Contract for creating agent jobs at an AgentjobFrequency, plain or for a process flow.
 * SetMainDataForAgentJob takes the name, a datetime string and the process flow name.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.Interface.Services
{
    public interface IAgentJobService
    {
        bool CreateAgentJob(AgentjobFrequency frequency);
        bool CreateAgentJobforProcessFlow(AgentjobFrequency frequency);
        void SetMainDataForAgentJob(string agentJobName, string datetime, string processFlowName);
    }

}
