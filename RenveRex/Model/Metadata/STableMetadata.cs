/*
 * Aggregates one table's metadata: its fields as SFieldMetadata, cluster and primary index, other
 * indices and relationships to other tables, plus table flags. The nullable flags IsTempDb and
 * HasPartitionSpecificData can hold null, which is distinct from false. Parent is an integer.
 */
using AXServerConnector.Model.Metadata;
using System.Collections.Generic;

namespace RenveRex.Model.Metadata
{
    public class STableMetadata
    {
        #region Properties
        public string Name { get; set; }
        public string LabelId { get; set; }
        public int ID { get; set; }

        public SClusterIndex ClusterIndex { get; set; }

        public List<SFieldMetadata> Fields { get; set; }
        public bool IsAbstract { get; set; }
        public bool IsTemp { get; set; }
        public bool? IsTempDb { get; set; }
        public bool IsView { get; set; }
        public string ListPageRef { get; set; }
        public bool OccEnabled { get; set; }
        public int Parent { get; set; }

        public bool HasRecIdIndex { get; set; }
        public bool? HasPartitionSpecificData { get; set; }
        public bool HasCompanySpecificData { get; set; }
        public bool Visible { get; set; }

        public List<SIndic> Indices { get; set; }

        public List<TableRelationship> TableRelationships { get; set; }
        public SPrimaryIndex PrimaryIndex { get; set; }
        #endregion

        /// <summary>
        /// Starts the three lists empty, so callers can append directly. ClusterIndex and
        /// PrimaryIndex stay null until assigned.
        /// </summary>
        public STableMetadata()
        {
            Fields = new List<SFieldMetadata>();
            Indices = new List<SIndic>();
            TableRelationships = new List<TableRelationship>();
        }
    }
}
