/*
 * Holds one cube's ID, whether it is selected, and its measure groups; the list starts empty so
 * groups can be added right away.
 */
namespace RenveRex.Model.General.AnalysisDatabase.Partition
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public class CustomAnalysisCubePartition
    {
        public CustomAnalysisCubePartition()
        {
            MeasureGroups = new List<CustomAnalysisMeasureGroup>();
        }

        public string CubeId { get; set; }

        public bool IsSelected { get; set; }

        public List<CustomAnalysisMeasureGroup> MeasureGroups { get; set; }
    }
}
