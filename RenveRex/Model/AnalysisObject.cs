using System.Collections.Generic;

namespace RenveRex.Model
{
    /// <summary>
    /// A node of the analysis database tree (dimensions, attributes, cubes, measure groups, measures) that
    /// AnalysisDatabaseConnector reads and writes back: a node marked modified has its visibility updated.
    /// </summary>
    public class AnalysisObject
    {
        public AnalysisObject(string name, string id, bool visible, bool child, string size)
        {
            Name = name;
            ID = id;
            Visible = visible;
            Child = child;
            Size = size;
        }

        public string Name { get; set; }
        public string ID { get; set; }
        public bool Visible { get; set; }
        public bool Child { get; set; }
        /// <summary>Sum of the key columns' data sizes of an attribute.</summary>
        public string Size { get; set; }
        public TreeObjectType Type { get; set; }
        public AnalysisObject ParentObject { get; set; }
        public List<AnalysisObject> Items { get; } = new List<AnalysisObject>();
        public bool IsModified { get; set; }
        public bool IsUpdated { get; set; }
    }

    /// <summary>A calculated member: its node carries the MDX script statement that creates it.</summary>
    public class AnalysisObjectCommand : AnalysisObject
    {
        public AnalysisObjectCommand(string name, string id) : base(name, id, true, false, "") { }

        public string Text { get; set; }
    }
}
