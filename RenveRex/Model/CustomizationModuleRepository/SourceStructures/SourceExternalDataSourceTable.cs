/*
 * Describes a table of an external data source: its schema, owning data source id and table
 * schema, with its columns and indexes kept in memory. Columns are added through
 * AddSourceExternalDataSourceColumn, which links each one to this table, and indexes through
 * AddIndex, both under the syncRoot lock. Columns and indexes are left out of JSON.
 */
using System.Collections.Generic;
using System.Linq;

using RenveRex.Model.Enums;

using Newtonsoft.Json;


namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    public class SourceExternalDataSourceTable : SourceObjectBase
    {
        [JsonIgnore]
        public List<SourceExternalDataSourceColumn> Columns { get; set; } = new List<SourceExternalDataSourceColumn>();

        [JsonIgnore]
        public List<Index<SourceExternalDataSourceColumn>> Indexes { get; set; } = new List<Index<SourceExternalDataSourceColumn>>();

        public int ExternalDataSourceId { get; set; }

        public string SourceSchema { get; set; }

        public string TableSchema { get; set; }

        [JsonIgnore]
        public Key<SourceExternalDataSourceColumn> PrimaryKey
        {
            // Returns the first Key marked IsPrimary, or null when there is none; plain Index
            // entries are skipped.
            get { return this.Indexes.FirstOrDefault(x => x is Key<SourceExternalDataSourceColumn> && (x as Key<SourceExternalDataSourceColumn>).IsPrimary) as Key<SourceExternalDataSourceColumn>; }
        }

        [JsonIgnore]
        public string FullTableName => this.SourceSchema + "." + this.Name;

        /// <summary>
        /// Bracket-quoted form: schema "dbo" and name "Sales" give "[dbo].[Sales]".
        /// </summary>
        [JsonIgnore]
        public string FullTableNameQ => "[" + this.SourceSchema + "].[" + this.Name + "]";

        [JsonConstructor]
        public SourceExternalDataSourceTable() { }

        public SourceExternalDataSourceTable(string name, string schema, int externalDataSourceId, SourceType type, string tableSchema) : base(name, type)
        {
            this.SourceSchema = schema;
            this.ExternalDataSourceId = externalDataSourceId;
            TableSchema = tableSchema;
        }

        /// <summary>
        /// Returns null when a column with the same name already exists, compared case-sensitively;
        /// a new column takes this table's SourceType.
        /// </summary>
        public SourceExternalDataSourceColumn AddSourceExternalDataSourceColumn(string columnName, string dataType)
        {
            lock (syncRoot)
            {
                if (!this.Columns.Any(x => x.Name == columnName))
                {
                    var newColumn = new SourceExternalDataSourceColumn(columnName, dataType, this.SourceType);
                    newColumn.Parent = this;
                    this.Columns.Add(newColumn);
                    return newColumn;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the existing index with this number if there is one; otherwise key number 1 is
        /// created as a Key and any other number as a plain Index, then stored.
        /// </summary>
        public Index<SourceExternalDataSourceColumn> AddIndex(int keyNo)
        {
            lock (syncRoot)
            {
                var result = this.Indexes.Find(x => x.KeyNo == keyNo);
                if (result == null)
                {
                    if (keyNo == 1)
                        result = new Key<SourceExternalDataSourceColumn>(keyNo, false);
                    else
                        result = new Index<SourceExternalDataSourceColumn>(keyNo, false);
                    this.Indexes.Add(result);
                }
                return result;
            }
        }
    }
}
