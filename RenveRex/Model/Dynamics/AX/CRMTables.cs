/*
 * One table found in the model. TableQuery is its OPENROWSET select, SQLFields the column list
 * inside it, and Location the wildcard CSV path. Only IsSelected raises a change notice.
 */
using System.Collections.Generic;

namespace RenveRex.Model.Dynamics.AX
{
    public class CRMTables : ModelBase<CRMTables>
    {
        public string TableName { get; set; }
        public string TableQuery { get; set; }
        public int DataSourceTableID { get; set; }
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged("IsSelected"); }
        }
        public string SQLFields { get; set; }

        public string Location { get; set; }
        public List<CRMFields> Fields { get; set; }
    }
}
