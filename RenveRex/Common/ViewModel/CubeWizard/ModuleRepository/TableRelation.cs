/*
 * Describes a relation from a source column to related tables, with optional filters. Type 2 marks
 * a column-based relation whose name, stage name and translations come from Column. Any other type
 * takes them from the table held in RelTable. Clone copies the structure into new wrapper objects
 * while sharing the same column and table objects.
 */
using System;
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository {
	public class RelationFilter {
		public SourceColumn Column { get; set; }
		public SourceColumn RelColumn { get; set; }
		public string Value { get; set; }
		public bool isValue { get; set; }
		public RelationFilter() { }
	}
	public class RelatedTable {
		public SourceTable RelTable { get; set; }
		public SourceColumn RelColumn { get; set; }
		public string Value { get; set; }
		public RelatedTable() { }
	}
	public class TableRelation {
		public int Type { get; set; }
		public SourceColumn Column { get; set; }
		public SourceColumn ConditionColumn { get; set; }
		public RelatedTable RelTable { get; set; }
		public List<RelatedTable> RelatedTables { get; set; }
		public List<RelationFilter> Filters { get; set; }
		public TableRelation(int type) {
			this.Type = type;
			this.RelatedTables = new List<RelatedTable>();
			this.Filters = new List<RelationFilter>();
		}
		public Dictionary<int, string> Translations() {
			// For any type other than 2, RelTable and its inner RelTable must be set before this
			// is called; the same holds for Name and StageName.
			if (Type == 2) {
				return Column.Translations;
			} else {
				return RelTable.RelTable.Translations;
			}
		}
		public string Name() {
			if (Type == 2) {
				return Utils.AnaliticalName(Column.Name);
			} else {
				return RelTable.RelTable.Name;
			}
		}
		public string StageName() {
			if (Type == 2) {
				return Column.MergedColumn.ColumnNameStage;
			} else {
				return RelTable.RelTable.MergedTable.TableNameStage;
			}
		}
		public TableRelation Clone() {
			var clone = new TableRelation(this.Type);
			clone.Column = this.Column;
			clone.ConditionColumn = this.ConditionColumn;
			// Only the part the type uses is copied. Other types copy RelTable's table and column
			// but not its Value, while type 2 copies each entry of RelatedTables with its Value.
			if (Type != 2) {
				var relTable = new RelatedTable();
				relTable.RelTable = this.RelTable.RelTable;
				relTable.RelColumn = this.RelTable.RelColumn;
				clone.RelTable = relTable;
			} else {
				foreach (var t in this.RelatedTables) {
					var relTable = new RelatedTable();
					relTable.RelTable = t.RelTable;
					relTable.RelColumn = t.RelColumn;
					relTable.Value = t.Value;
					clone.RelatedTables.Add(relTable);
				}
			}
			// Filters are copied one by one into new objects, so editing the clone's list or
			// filter values leaves the original untouched.
			foreach (var fi in this.Filters) {
				var filt = new RelationFilter();
				filt.Column = fi.Column;
				filt.Value = fi.Value;
				filt.isValue = fi.isValue;
				filt.RelColumn = fi.RelColumn;
				clone.Filters.Add(filt);
			}
			return clone;
		}
	}
}
