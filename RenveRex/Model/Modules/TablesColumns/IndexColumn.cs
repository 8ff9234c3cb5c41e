/*
 * TableIndex is a bindable model of one table index. Its Columns list of IndexIncludeColumn flags
 * is the single state. The IndexColumn and IncludeColumn strings are rebuilt from that list on
 * every read and parsed back into it on every write. Only the index name, the index column text
 * and two options are serialized. On load the IndexColumn setter therefore rebuilds the index
 * flags, while include flags are not written by this class. Changes raise property notifications,
 * and RefreshIndexIncludeColumns announces all four derived lists and strings at once.
 */
using RenveRex.Utility;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RenveRex.Model.Modules.TablesColumns
{
    public class TableIndex : ViewModelBase<TableIndex>
    {
        private bool _isChecked = false;
        private List<IndexIncludeColumn> _columns = new List<IndexIncludeColumn>();
        private string _indexName = string.Empty;
        private string _indexColumn;
        private string _includeColumn = "";
        private bool _clusteredIndex;
        private bool _autoUpdateStats;

        [XmlIgnore]
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        /// <summary>
        /// Every column of the index with its flags; not serialized, and rebuilt from the
        /// IndexColumn text on load.
        /// </summary>
        [XmlIgnore]
        public List<IndexIncludeColumn> Columns
        {
            get { return _columns; }
            set { _columns = value; OnPropertyChanged("IndexColumns"); }
        }

        [XmlIgnore]
        public List<IndexIncludeColumn> IndexColumns
        {
            // Columns not marked as include, including those with neither flag, so a column
            // already used as an include is left out of the index choices.
            get { return Columns.Where(x => x.IsInclude == false).ToList(); }
        }

        [XmlIgnore]
        public List<IndexIncludeColumn> IncludeColumns
        {
            // Mirror of IndexColumns: every column not marked as index, including those with
            // neither flag.
            get { return Columns.Where(x => x.IsIndex == false).ToList(); }
        }

        public void RefreshIndexIncludeColumns()
        {
            OnPropertyChanged("IndexColumns");
            OnPropertyChanged("IncludeColumns");
            OnPropertyChanged("IndexColumn");
            OnPropertyChanged("IncludeColumn");
        }

        [XmlElement("indexName")]
        public string IndexName
        {
            get { return _indexName; }
            set { _indexName = value; OnPropertyChanged("IndexName"); }
        }

        [XmlElement("indexColumn")]
        public string IndexColumn
        {
            // The getter recomputes the text from Columns on each read and stores it, so a value
            // given to the setter is replaced by its rebuilt form on the next read.
            get { _indexColumn = SetIndexColumn(Columns); return _indexColumn; }
            // Parses a comma list such as "[A], [B]": each part is trimmed, its first and last
            // characters are removed, and the matching column is marked as index or added as a new
            // index column. Index flags are cleared first, so a column left out of the new text
            // loses IsIndex. Empty or whitespace input clears every index flag.
            set
            {
                _indexColumn = value;

                // Matched columns keep their IsInclude flag, so a column can be both index and
                // include; when Columns is null no column is marked or added.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    ClearIndexColumns();
                    var splitedColumnsString = value.GetSplitStrings(",");

                    foreach (var splitedColumn in splitedColumnsString)
                    {
                        if (Columns != null)
                        {
                            var col = Columns.FirstOrDefault(x => x.Name == splitedColumn.Trim().RemoveFirstLastCharacter());
                            if (col != null)
                                col.IsIndex = true;
                            else
                                Columns.Add(new IndexIncludeColumn(splitedColumn.Trim().RemoveFirstLastCharacter(), true));
                        }
                    }
                }
                else
                {
                    ClearIndexColumns();
                }

                OnPropertyChanged("IndexColumn");
            }
        }

        [XmlElement("clusteredIndex")]
        public bool ClusteredIndex
        {
            get { return _clusteredIndex; }
            // The include list and text are announced as well, so views bound to them refresh when
            // the clustered option changes.
            set { _clusteredIndex = value; OnPropertyChanged("IncludeColumns"); OnPropertyChanged("IncludeColumn"); OnPropertyChanged("ClusteredIndex"); }
        }

        [XmlElement("autoUpdateStats")]
        public bool AutoUpdateStats
        {
            get { return _autoUpdateStats; }
            set { _autoUpdateStats = value; OnPropertyChanged("AutoUpdateStats"); }
        }

        [XmlIgnore]
        public string IncludeColumn
        {
            // Rebuilt from the IsInclude flags on every read; the property is not serialized, so
            // the include list does not appear in the XML this class writes.
            get { _includeColumn = SetIncludeColumn(Columns); return _includeColumn; }
            set
            {
                _includeColumn = value;
                // Same parsing as IndexColumn: include flags are cleared first, names are matched
                // after trimming and removing the first and last characters, and unknown names are
                // added as include-only columns.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    ClearIncludeColumns();
                    var splitedColumnsString = value.GetSplitStrings(",");
                    foreach (var splitedColumn in splitedColumnsString)
                    {
                        if (Columns != null)
                        {
                            var col = Columns.FirstOrDefault(x => x.Name == splitedColumn.Trim().RemoveFirstLastCharacter());
                            if (col != null)
                                col.IsInclude = true;
                            else
                                Columns.Add(new IndexIncludeColumn(splitedColumn.Trim().RemoveFirstLastCharacter(), false, true));
                        }
                    }
                }
                else
                {
                    ClearIncludeColumns();
                }

                OnPropertyChanged("IncludeColumn");
            }
        }

        [XmlIgnore]
        private bool _isCustom = false;
        [XmlIgnore]
        public bool IsCustom
        {
            get { return _isCustom; }
            set { _isCustom = value; }
        }

        /// <summary>
        /// Joins the index column names, trimmed and bracketed by the helper, with ", ". One column
        /// gets its own branch because Aggregate over a single element returns it without calling
        /// the lambda, so the helper would not run. The Any check keeps Aggregate from throwing on
        /// an empty sequence. With A and B flagged the lambda runs once and gives helper(A) + ", "
        /// + helper(B). With a third name, that accumulated text goes through the helper again
        /// before C is appended.
        /// </summary>
        private string SetIndexColumn(IEnumerable<IndexIncludeColumn> columns)
        {
            string val = string.Empty;
            if (columns.Count(x => x.IsIndex == true) == 1)
                val = columns.First(x => x.IsIndex == true).Name.Trim().AddBracketsToProcedureName();
            else if (columns.Any(x => x.IsIndex == true))
                val = columns.Where(x => x.IsIndex == true).Select(query => query.Name.Trim()).Aggregate((a, b) => a.AddBracketsToProcedureName() + ", " + b.AddBracketsToProcedureName());
            return val;
        }

        /// <summary>
        /// Same as SetIndexColumn but built from the IsInclude flags, and the names are not
        /// trimmed.
        /// </summary>
        private string SetIncludeColumn(IEnumerable<IndexIncludeColumn> columns)
        {
            string val = string.Empty;
            if (columns.Count(x => x.IsInclude == true) == 1)
                val = columns.First(x => x.IsInclude == true).Name.AddBracketsToProcedureName();
            else if (columns.Any(x => x.IsInclude == true))
                val = columns.Where(x => x.IsInclude == true).Select(query => query.Name).Aggregate((a, b) => a.AddBracketsToProcedureName() + ", " + b.AddBracketsToProcedureName());
            return val;
        }

        /// <summary>
        /// Names are compared exactly; a name already present is left unchanged, flags included,
        /// and the notifications are raised either way.
        /// </summary>
        public void AddIndexIncludeColumn(string columnName, bool isIndex = false, bool isInclude = false)
        {
            if (!Columns.Any(x => x.Name == columnName))
                Columns.Add(new IndexIncludeColumn(columnName, isIndex, isInclude));

            OnPropertyChanged("IncludeColumns");
            OnPropertyChanged("IndexColumns");
        }

        /// <summary>
        /// Removes the first column with that name; an unknown name changes nothing but still
        /// raises the notifications.
        /// </summary>
        public void RemoveIndexIncludeColumns(string columnName)
        {
            var col = Columns.FirstOrDefault(x => x.Name == columnName);
            if (col != null)
                Columns.Remove(col);

            OnPropertyChanged("IncludeColumns");
            OnPropertyChanged("IndexColumns");
        }

        /// <summary>
        /// Clearing goes through the IsInclude setter, so each column raises its own notification
        /// before the derived lists and strings are announced.
        /// </summary>
        public void ClearIncludeColumns()
        {
            if (Columns != null)
                foreach (var row in Columns)
                    row.IsInclude = false;

            RefreshIndexIncludeColumns();
        }

        public void ClearIndexColumns()
        {
            if (Columns != null)
                foreach (var row in Columns)
                    row.IsIndex = false;

            RefreshIndexIncludeColumns();
        }

        /// <summary>
        /// Renames the first column called oldVal and ignores a missing name. TableIndex raises no
        /// notification of its own here, so derived lists update only when refreshed.
        /// </summary>
        public void RefreshColumns(string oldVal, string newVal)
        {
            var col = Columns.FirstOrDefault(c => c.Name == oldVal);
            if (!col.IsNull()) col.Name = newVal;
        }

        /// <summary>
        /// Stores the given list without copying it or notifying, so the caller and this index then
        /// share one list.
        /// </summary>
        public void RefreshColumnsCollection(List<IndexIncludeColumn> columns) { _columns = columns; }

        /// <summary>
        /// Copies the column flags first, then assigns IncludeColumn and IndexColumn. Those setters
        /// clear and mark again the flags the same text was built from, so the flags stay intact.
        /// </summary>
        public TableIndex Clone()
        {
            TableIndex val = new TableIndex();
            val.ClusteredIndex = this.ClusteredIndex;
            // A new list with new column objects, so flag changes on the clone do not reach the
            // original.
            val.Columns = new List<IndexIncludeColumn>();
            foreach (var row in this.Columns)
            {
                var col = new IndexIncludeColumn
                {
                    IsInclude = row.IsInclude,
                    IsIndex = row.IsIndex,
                    Name = row.Name
                };
                val.Columns.Add(col);
            }
            val.IncludeColumn = this.IncludeColumn;
            val.IndexColumn = this.IndexColumn;
            val.IndexName = this.IndexName;
            val.IsChecked = this.IsChecked;
            val.IsCustom = this.IsCustom;
            val.AutoUpdateStats = this.AutoUpdateStats;
            return val;
        }
    }

    /// <summary>
    /// One column of an index with two independent flags, so a column can be index, include, both
    /// or neither.
    /// </summary>
    public class IndexIncludeColumn : ViewModelBase<IndexIncludeColumn>
    {
        private bool _isIndex = false;
        private bool _isInclude = false;
        private string _name = string.Empty;

        public IndexIncludeColumn() { }

        /// <summary>
        /// Fields are set directly, so construction raises no notifications. The argument order is
        /// name, index flag, include flag, which the IncludeColumn setter relies on when it passes
        /// false, true.
        /// </summary>
        public IndexIncludeColumn(string _name, bool _isIndex = false, bool _isInclude = false)
        {
            this._name = _name;
            this._isInclude = _isInclude;
            this._isIndex = _isIndex;
        }

        public bool IsIndex
        {
            get { return _isIndex; }
            set { _isIndex = value; OnPropertyChanged("IsIndex"); }
        }

        public bool IsInclude
        {
            get { return _isInclude; }
            set { _isInclude = value; OnPropertyChanged("IsInclude"); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }
    }
}
