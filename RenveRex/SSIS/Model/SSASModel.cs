/*
 * Describes an Analysis Services database as a tree: the database holds cubes, each cube holds
 * measure groups, and each group holds partitions with a query and a data source ID.
 */
using System.Collections.Generic;

namespace RenveRex.SSIS.Model
{
    public class SSASdb
    {
        public SSASdb(){
        }

        /// <summary>
        /// Kept apart from DimsId; it is not derived from that list's count.
        /// </summary>
        public int DimsCnt{ get; set; }
        public string ID {get; set; }
        /// <summary>
        /// None of these classes creates its lists, so SSASCubes, DimsId and the nested lists stay
        /// null until a caller assigns them.
        /// </summary>
        public List<SSASCube> SSASCubes {get; set; }
        public List<string> DimsId { get; set; }
        public string ProcessType
        {
            get;set;
        }
    }

    public class SSASCube
    {
        public SSASCube()
        {

        }

        public string ID { get; set; }
        public List<SSASMeasureGroup> SSASMeasureGroups { get; set; }
    }

    public class SSASMeasureGroup
    {
        public SSASMeasureGroup()
        {

        }

        public string ID { get; set; }
        public List<SSASPartition> SSASPartitions { get; set; }
    }

    public class SSASPartition
    {
        public SSASPartition()
        {

        }

        public string Query { get; set; }
        public string Name { get; set; }
        public string ID { get; set; }
        public string DataSourceID { get; set; }
    }

}
