/*
 * Models the process-flow XML: a ProcessFlow element holds three lists of ScriptType entries, one
 * for each stage, each written as processObject items.
 */
using RenveRex.Model.Modules.Base;
using RenveRex.Module.Classes.ProcessFlow;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Model.Modules.ProcessFlow
{
    public class Process
    {
        /// <summary>
        /// None of the three lists is created in this class, so each stays null until assigned, for
        /// example by the serializer.
        /// </summary>
        private List<ScriptType> processStageObjects;
        private List<ScriptType> processDwhObjects;
        private List<ScriptType> deploySnapshotObjects;

        [XmlArray("processStage")]
        [XmlArrayItem("processObject")]
        public List<ScriptType> ProcessStageObjects
        {
            get { return processStageObjects; }
            set { processStageObjects = value; }
        }

        [XmlArray("processDwh")]
        [XmlArrayItem("processObject")]
        public List<ScriptType> ProcessDwhObjects
        {
            get { return processDwhObjects; }
            set { processDwhObjects = value; }
        }

        [XmlArray("processSnapshot")]
        [XmlArrayItem("processObject")]
        public List<ScriptType> ProcessSnapshotObjects
        {
            // Backed by deploySnapshotObjects but serialized under the processSnapshot element.
            get { return deploySnapshotObjects; }
            set { deploySnapshotObjects = value; }
        }
    }

    public class ProcessFlow : ObjectXml
    {
        private Process processFlow;
        public ProcessFlow()
        {
        }

        /// <summary>
        /// Written as the ProcessFlow child element of the ObjectXml-based root.
        /// </summary>
        [XmlElement("ProcessFlow")]
        public Process ProcessFlowObject
        {
            get { return processFlow; }
            set { processFlow = value; }
        }
    }
}
