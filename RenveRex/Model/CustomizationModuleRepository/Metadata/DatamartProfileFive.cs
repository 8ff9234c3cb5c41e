/*
 * Plain data holders that describe a table by schema and name together with its indexes. Each
 * index has a KeyNo and a list of columns, each with a key field sequence number, and both lists
 * start empty.
 */
using System.Collections.Generic;

namespace RenveRex.Model.CustomizationModuleRepository.Metadata
{
    public class DatamartProfileFive
    {
        public string Schema { get; set; }
        public string TableName { get; set; }
        public List<DatamartProfileFiveIndex> Indexes { get; set; } = new List<DatamartProfileFiveIndex>();
    }

    public class DatamartProfileFiveIndex
    {
        public int KeyNo { get; set; }
        public List<DatamartProfileFiveIndexColumn> Columns { get; set; } = new List<DatamartProfileFiveIndexColumn>();
    }

    public class DatamartProfileFiveIndexColumn
    {
        public string FieldName { get; set; }
        public int KeyFieldSequenceNo { get; set; }
    }
}
