/*
 * Describes one partition of a fact table and builds its source SELECT for three ranges on
 * ColumnName. The current range is ">= From", the intermediate range is ">= From AND < To", and
 * the archive range is "< To". Example: FactName "Sales", ColumnName DateKey, From 20200101 and To
 * 20210101 give "SELECT * FROM [fact].[Sales] WHERE DateKey >= 20200101 AND DateKey < 20210101".
 */
using Microsoft.AnalysisServices;
using System;

namespace RenveRex.Model.General.AnalysisDatabase.Partition
{
    public class CustomAnalysisPartition
    {
        private string _PartitionQuery;

        public CustomAnalysisPartition() { }

        public int OrderID { get; set; }
        public string PartitionID { get; set; }
        public string PartitionValue { get; set; }
        public string PartitionQuery
        {
            get => _PartitionQuery;
            set
            {
                _PartitionQuery = value;
            }
        }
        public int From { get; set; }
        public int To { get; set; }

        public string FactName { get; set; }
        public string ColumnName { get; set; }
        public string Select { get => "SELECT * FROM [fact]."; }
        public string WhereCondition { get => "WHERE"; }
        /// <summary>
        /// Doubles "]" so the name stays inside its brackets: "A]B" becomes "[A]]B]". A null
        /// FactName yields "[]". ColumnName is inserted without any quoting.
        /// </summary>
        private string FactNameQ { get => FactName?.Replace("]", "]]"); }

        public string GetCurrentQueryString()
        {
            return $"{Select}[{FactNameQ}] {WhereCondition} {ColumnName} >= {From}";
        }
        public string GetIntermediateQueryString()
        {
            return $"{Select}[{FactNameQ}] {WhereCondition} {ColumnName} >= {From} AND {ColumnName} < {To}";
        }
        public string GetArchiveQueryString()
        {
            return $"{Select}[{FactNameQ}] {WhereCondition} {ColumnName} < {To}";
        }
    }
}
