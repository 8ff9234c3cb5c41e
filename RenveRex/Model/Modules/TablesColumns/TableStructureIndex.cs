/*
 * Describes one table index as a shared list of IndexIncludeColumn entries, each flagged as index
 * key, include column, or both. The IndexColumn and IncludeColumn strings are views over that
 * list: setting one parses comma-separated names into flags, and reading one rebuilds the text
 * from the current flags. Because both parse into the same Columns list, a name given in both
 * strings ends up as one entry with both flags set. Columns is ignored by XML serialization, so
 * the index is stored only as the two strings plus its name and clustered flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using RenveRex.Utility;
using Microsoft.AnalysisServices.Tabular;
using Table = Microsoft.AnalysisServices.Tabular.Table;

namespace RenveRex.Model.Modules.TablesColumns
{
    public class TableStructureIndex
    {
        private string _indexColumn = string.Empty;
        private string _includeColumn = string.Empty;

        public TableStructureIndex()
        {
            Columns = new List<IndexIncludeColumn>();
        }
        [XmlElement("indexName")]
        public string IndexName { get; set; }
        [XmlElement("indexColumn")]
        public string IndexColumn
        {
            // Rebuilds the text from the IsIndex flags on every read, overwriting whatever the
            // setter stored. Columns must be non-null here, since the LINQ calls throw on a null
            // source.
            get
            {
                
                _indexColumn = SetIndexColumn(Columns);
                return _indexColumn;
                
            }
            set
            {
                _indexColumn = value;

                // Null or whitespace text goes to the else branch, which only clears the IsIndex
                // flags and adds nothing.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    ClearIndexColumns();
                    var columnNames = value.GetSplitStrings(",");

                    foreach (var s in columnNames)
                    {
                        // Flags are cleared first, so names missing from the new text lose IsIndex.
                        if (Columns != null)
                        {
                            // Each piece is trimmed and passed through RemoveFirstLastCharacter
                            // before matching, and a name not yet listed is appended as a new
                            // entry.
                            var col = Columns.FirstOrDefault(x => x.Name == s.Trim().RemoveFirstLastCharacter());

                            if (col != null)
                                col.IsIndex = true;
                            else
                                Columns.Add(new IndexIncludeColumn(s.Trim().RemoveFirstLastCharacter(), true, false));
                        }
                    }
                }
                else
                {
                    ClearIndexColumns();

                }
            }
        }
        [XmlElement("includeColumn")]
        public string IncludeColumn
        {
            // As with IndexColumn, the text is recomputed from the IsInclude flags on each read.
            get
            {
                
                _includeColumn = SetIncludeColumn(Columns);
                return _includeColumn;
                
            }
            set
            {
                _includeColumn = value;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    ClearIncludeColumns();
                    var columnNames = value.GetSplitStrings(",");

                    foreach (var s in columnNames)
                    {
                        if (Columns != null)
                        {
                            // Matching mirrors IndexColumn, so an entry already flagged as index
                            // keeps that flag and gains IsInclude.
                            var col = Columns.FirstOrDefault(x => x.Name == s.Trim().RemoveFirstLastCharacter());

                            if (col != null)
                                col.IsInclude = true;
                            else
                                Columns.Add(new IndexIncludeColumn(s.Trim().RemoveFirstLastCharacter(), false, true));
                        }
                    }
                }
                else
                {
                    ClearIncludeColumns();
                }
            }
        }
        [XmlElement("clusteredIndex")]
        public bool ClusteredIndex { get; set; }

        [XmlIgnore]
        public List<IndexIncludeColumn> Columns { get; set; }
        [XmlIgnore]
        public List<IndexIncludeColumn> IndexColumns
        {
            get
            {
                // Returns the entries not flagged IsInclude, which also takes in entries with
                // neither flag; returns null when Columns is null.
                if (Columns != null)
                {
                    return Columns.Where(x => x.IsInclude == false).ToList();
                }
                return null;
            }
        }
        [XmlIgnore]
        public List<IndexIncludeColumn> IncludeColumns
        {
            get
            {
                // Returns the entries not flagged IsIndex, unflagged ones included; returns null
                // when Columns is null.
                if (Columns != null)
                {
                    return Columns.Where(x => x.IsIndex == false).ToList();
                }
                return null;
            }
        }

        private void ClearIncludeColumns()
        {
            if (Columns != null)
            {
                foreach (var c in Columns)
                {
                    c.IsInclude = false;
                }
            }
        }

        private void ClearIndexColumns()
        {
            if (Columns != null)
            {
                foreach (var c in Columns)
                {
                    c.IsIndex = false;
                }
            }
        }

        private string SetIndexColumn(IEnumerable<IndexIncludeColumn> columns)
        {
            
            string val = string.Empty;
            // One flagged column yields its trimmed, bracketed name; none yields an empty string.
            if (columns.Count(x => x.IsIndex) == 1)
            {
                val = columns.First(x => x.IsIndex).Name.Trim().AddBracketsToProcedureName();
            }
            else if (columns.Any(x => x.IsIndex))
            {
                // Aggregate folds left, so at each step the text built so far is passed through
                // AddBracketsToProcedureName again, together with the next name, joined by a comma
                // and a space.
                val = columns.Where(x => x.IsIndex).Select(query => query.Name.Trim()).Aggregate((a, b) => $"{a.AddBracketsToProcedureName()}, {b.AddBracketsToProcedureName()}");
            }

            return val;
        }

        private string SetIncludeColumn(IEnumerable<IndexIncludeColumn> columns)
        {
            string val = string.Empty;

            if (columns.Count(x => x.IsInclude) == 1)
            {
                // Unlike the index path, include names are not trimmed before bracketing.
                val = columns.First(x => x.IsInclude).Name.AddBracketsToProcedureName();
            }
            else if (columns.Any(x => x.IsInclude))
            {
                val = columns.Where(x => x.IsInclude).Select(query => query.Name).Aggregate((a, b) => $"{a.AddBracketsToProcedureName()}, {b.AddBracketsToProcedureName()}");
            }
            return val;

        }



    }
}
