/*
 * Groups SourceColumns into a table that serializes only its ID, its columns (each reduced to its
 * ID) and its relations. The constructor creates every collection and the primary-key index, so
 * none is null on a fresh instance, and Add links each column back to its table.
 */
using RenveRex.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class SourceTable
    {
        public int ID { get; set; }
        public ObservableCollection<SourceColumn> Columns { get; set; }
        [JsonIgnore]
        public string Name { get; set; }
        [JsonIgnore]
        public List<Index<SourceColumn>> Indexes { get; set; }
        [JsonIgnore]
        public Index<SourceColumn> PrimaryKey { get; set; }
        [JsonIgnore]
        public MergedTable MergedTable { get; set; }
        [JsonIgnore]
        public Dictionary<int,string> Translations { get; set; }
        public List<TableRelation> TableRelations { get; set; }
        public SourceTable()
        {
            Columns = new ObservableCollection<SourceColumn>();
            Indexes = new List<Index<SourceColumn>>();
            Translations = new Dictionary<int, string>();
            TableRelations = new  List<TableRelation>();
            PrimaryKey = new Index<SourceColumn>("PrimaryKey");
        }
        /// <summary>
        /// Adds a Source Column to the current Source Table
        /// and automatically sets the source column parent  to the current Source Table.
        /// </summary>
        /// <param name="column"></param>
        public void Add(SourceColumn column)
        {
            // The parent is set before insertion, so CollectionChanged handlers already see the
            // link; columns put in through Columns.Add directly or by deserialization get no
            // Parent.
            column.Parent = this;
            Columns.Add(column);
        }
        
    }
}
