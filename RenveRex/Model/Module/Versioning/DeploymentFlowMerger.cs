/*
 * Merges several deployment flows into the first one. For each later flow, in the order given, it
 * merges that flow's DWH, stage, DSW and snapshot script lists into the running lists using the
 * base class's order-preserving MergeList. The first flow object is changed in place and returned.
 */
using System.Collections.Generic;
using System.Linq;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.Model.Modules.Base;
using RenveRex.Model.Modules.DeploymentFlow;

namespace RenveRex.Model.Module.Versioning
{
    public class DeploymentFlowMerger : FlowMerger
    {
        private IEnumerable<DeploymentFlowObject> deploymentFlows;

        public DeploymentFlowMerger(IEnumerable<DeploymentFlowObject> deploymentFlows)
        {
            this.deploymentFlows = deploymentFlows;
        }

        public override ObjectXml GetMergedFlow()
        {
            // The sequence is copied so that removing the first element does not touch the
            // caller's collection; an empty sequence makes ElementAt(0) throw.
            List<DeploymentFlowObject> processFlowList = new List<DeploymentFlowObject>(deploymentFlows);

            DeploymentFlowObject mergedProcessFlow = processFlowList.ElementAt(0);
            processFlowList.RemoveAt(0);

            List<ScriptType> DwhObjectsMain = mergedProcessFlow.DeploymentFlow.DeployDwhObjects;
            List<ScriptType> StageObjectsMain = mergedProcessFlow.DeploymentFlow.DeployStageObjects;
            List<ScriptType> DswObjectsMain = mergedProcessFlow.DeploymentFlow.DeployUdm.DswTables;
            List<ScriptType> SnapshotObjectsMain = mergedProcessFlow.DeploymentFlow.DeploySnapshotObjects;

            // Flows are merged in sequence order, so items already placed by earlier flows keep
            // their relative positions and later flows only insert what is new.
            foreach (DeploymentFlowObject processFlow in processFlowList)
            {
                DwhObjectsMain = MergeList(DwhObjectsMain, processFlow.DeploymentFlow.DeployDwhObjects);
                StageObjectsMain = MergeList(StageObjectsMain, processFlow.DeploymentFlow.DeployStageObjects);
                DswObjectsMain = MergeList(DswObjectsMain, processFlow.DeploymentFlow.DeployUdm.DswTables);
                SnapshotObjectsMain = MergeList(SnapshotObjectsMain, processFlow.DeploymentFlow.DeploySnapshotObjects);
            }

            // MergeList builds new lists rather than editing the originals, so the results must be
            // written back onto the first flow here.
            mergedProcessFlow.DeploymentFlow.DeployDwhObjects = DwhObjectsMain;
            mergedProcessFlow.DeploymentFlow.DeployStageObjects = StageObjectsMain;
            mergedProcessFlow.DeploymentFlow.DeployUdm.DswTables = DswObjectsMain;
            mergedProcessFlow.DeploymentFlow.DeploySnapshotObjects = SnapshotObjectsMain;

            return mergedProcessFlow;
        }
    }
}
