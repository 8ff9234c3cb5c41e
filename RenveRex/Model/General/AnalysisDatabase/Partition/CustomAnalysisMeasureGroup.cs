/*
 * Describes one measure group by ID, fact name and column name, with a date flag, a partition date
 * and a list of partitions that starts empty.
 */
namespace RenveRex.Model.General.AnalysisDatabase.Partition
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public class CustomAnalysisMeasureGroup
    {
        public CustomAnalysisMeasureGroup()
        {
            Partitions = new List<CustomAnalysisPartition>();
        }

        public bool IsDate { get; set; }

        public string ColumnName { get; set; }

        public string FactName { get; set; }

        public string MGId { get; set; }

        public DateTime PartitionDate { get; set; }

        public List<CustomAnalysisPartition> Partitions { get; set; }
    }
}
