/*
 * Shared base of the wizard update services. ExecuteUpdateNow takes an untyped parameter, and two
 * setters choose the stage, DWH, analysis, deploy and process flags. Partitions can also be
 * deployed and processed directly.
 */
using System.Collections.Generic;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;

namespace RenveRex.Model.Interface.Services
{
    public interface IWizardUpdateServiceBase : IService
    {
        void ExecuteUpdateNow(object param);
        void DeployPartitions(IEnumerable<IMeasureGroupObject> facts);
        void ProcessPartitions(IEnumerable<TabularFactTablePartition> partitions);
        void ClearObjectsToUpdate();
        void SetUpdateAreas(bool updateStage, bool updateDwh, bool updateAnalysis);
        void SetDeployProcessOptions(bool deploy, bool process);
    }

}
