/*
 * Merges several process flows into the first one. Each later flow's DWH, stage and snapshot
 * script lists are merged into the running lists in sequence order using the base class's
 * MergeList. The resulting lists replace those on the first flow object, which is then returned.
 */
using RenveRex.Model.Modules.Base;
using RenveRex.Module.Classes.ProcessFlow;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Model.Modules.ProcessFlow;
namespace RenveRex.Model.Module.Versioning
{
    public class ProcessFlowMerger : FlowMerger
    {
        private IEnumerable<ProcessFlow> processFlows;

        public ProcessFlowMerger(IEnumerable<ProcessFlow> processFlows)
        {
            this.processFlows = processFlows;
        }
        public override ObjectXml GetMergedFlow()
        {
            // Copying keeps RemoveAt off the caller's collection.
            List<ProcessFlow> processFlowList = new List<ProcessFlow>(processFlows);

            // The first flow becomes the merge target and is modified in place. An empty sequence
            // throws here.
            ProcessFlow mergedProcessFlow = processFlowList.ElementAt(0);
            processFlowList.RemoveAt(0);

            List<ScriptType> dwhObjectsMain = mergedProcessFlow.ProcessFlowObject.ProcessDwhObjects;
            List<ScriptType> stageObjectsMain = mergedProcessFlow.ProcessFlowObject.ProcessStageObjects;
            List<ScriptType> snapshotsObjectsMain = mergedProcessFlow.ProcessFlowObject.ProcessSnapshotObjects;

            // Each MergeList call returns a new list, which becomes the base for the next flow.
            foreach (ProcessFlow processFlow in processFlowList)
            {
                dwhObjectsMain = MergeList(dwhObjectsMain, processFlow.ProcessFlowObject.ProcessDwhObjects);
                stageObjectsMain = MergeList(stageObjectsMain, processFlow.ProcessFlowObject.ProcessStageObjects);
                snapshotsObjectsMain = MergeList(snapshotsObjectsMain, processFlow.ProcessFlowObject.ProcessSnapshotObjects);
            }

            // The merged lists are assigned back, because the originals on the first flow were not
            // modified.
            mergedProcessFlow.ProcessFlowObject.ProcessDwhObjects = dwhObjectsMain;
            mergedProcessFlow.ProcessFlowObject.ProcessStageObjects = stageObjectsMain;
            mergedProcessFlow.ProcessFlowObject.ProcessSnapshotObjects = snapshotsObjectsMain;

            return mergedProcessFlow;
        }
    }
}
