/*
 * Models a staging table built from a source object, and derives its schema, stage name, bracketed
 * full name and alias from that source's SourceType. Columns come from source columns, with SQL
 * types adjusted to a decimal precision string; every column is added through AddColumn, which
 * sets its Parent. Constructors set SourceTable and Name before GenerateTableAlias, because the
 * alias is computed from both. The first entry of TableRelations acts as the table's relation and
 * drives RebuildWizardIndex. AddRelatedTableWithConditions copies join conditions from the source
 * tables' relations onto stage columns matched by ID, in either direction.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Model.JSON;
using RenveRex.Utility;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
	public class StageTableObject : CustomizationObjectBase, ISqlTable
	{
	   

        #region Properties

        /// <summary>
        /// Most derived members below read this and return an empty string, 0 or null when it is
        /// null.
        /// </summary>
        public SourceObjectBase SourceTable { get; set; }

        /// <summary>
        /// Forwards the source object's ID, or 0 without a source.
        /// </summary>
        [JsonIgnore]
        public Int32 ID => SourceTable?.ID ?? 0;

        [JsonIgnore]
        public String StagingSchema
        {
            // Any SourceType other than Framework_Other yields its enum description.
            // Framework_Other yields SourceSchema only when the source's runtime type is exactly
            // SourceFrameworkTable, not a subclass; anything else gives an empty string.
            get
            {
                if (this.SourceTable == null) return String.Empty;
                if (this.SourceTable.SourceType != SourceType.Framework_Other) return this.SourceTable.SourceType.GetEnumDescription();
                if (this.SourceTable.GetType() == typeof(SourceFrameworkTable)) return (this.SourceTable as SourceFrameworkTable).SourceSchema;
                return String.Empty;
            }
        }

        [JsonIgnore]
        public String StagingExtTableName
        {
            // Non-empty only for a source with a parent (ParentID > 0). For example, Name "Lines"
            // and ParentTableNameExt "Header" give "Lines (Header)".
            get
            {
                if (this.SourceTable != null && this.SourceTable.ParentID > 0) return String.Format("{0} ({1})", this.SourceTable.Name, this.SourceTable.ParentTableNameExt);
                return String.Empty;
            }
        }

        public String Name { get; set; }
        /// <summary>
        /// Defaults to true; because the property is JsonIgnore, a deserialized instance always
        /// starts with true.
        /// </summary>
        private Boolean _isEnabledInFilterView = true;
        private String _tableAlias = String.Empty;
        public String TableAlias {
            get { return  _tableAlias; }
            // Whenever the source has a ParentID above 0, the assigned value is discarded and
            // replaced with StagingExtTableName. This includes any numeric suffix added by
            // GenerateTableAlias. SourceTable must therefore be set before the alias for this
            // override to take effect.
            set {
                _tableAlias = value;
                if (this.SourceTable != null && this.SourceTable.ParentID > 0)

                {
                    _tableAlias = StagingExtTableName;
                }
            }
        }

        public Boolean IsMainTable { get; set;  }

        public Boolean IsLocked { get; set; }

		public List<StageColumnObject> Columns { get; set; }

		public List<Index<StageColumnObject>> Indexes { get; set; }

		/// <summary>
		/// First index that is a Key flagged IsPrimary; null when Indexes is null or has no such
		/// key.
		/// </summary>
		[JsonIgnore]
		public Key<StageColumnObject> PrimaryKey => Indexes?.FirstOrDefault(x => x is Key<StageColumnObject> && ((Key<StageColumnObject>)x).IsPrimary) as Key<StageColumnObject>;
    
		/// <summary>
		/// Only the first relation is exposed; RebuildWizardIndex and RemoveRelatedTable act on
		/// this entry alone.
		/// </summary>
		[JsonIgnore]
		public StageTableRelation<ISqlTable, StageColumnObject> TableRelation => TableRelations?.FirstOrDefault();

		[JsonIgnore]
		public Boolean HasRelatedTable => TableRelation != null;

        /// <summary>
        /// Starts as an empty list, so the Add methods work on newly constructed instances.
        /// </summary>
        [JsonConverter(typeof(StageTableRelationsArrayTypeConverter))]
		public List<StageTableRelation<ISqlTable, StageColumnObject>> TableRelations { get; set; } = new List<StageTableRelation<ISqlTable, StageColumnObject>>();
       
        [JsonIgnore]
        public Boolean IsEnabledInFilterView
        {
            get => _isEnabledInFilterView;
            set
            {
                _isEnabledInFilterView = value;
            }
        }

        [JsonIgnore]
		public String StageTableName
        {
            // Nav returns the merged table's TableNameStage only for an exact SourceTable that has
            // a MergedTable. The five framework types return the framework table's FullTableName.
            // Every other case, including Framework_Other or a Nav table without a merge, returns
            // an empty string.
            get
            {
                if (this.SourceTable != null)
                {
                    switch (this.SourceTable.SourceType)
                    {
                        case SourceType.Nav:
                            if (this.SourceTable.GetType() == typeof(SourceTable) && (this.SourceTable as SourceTable).MergedTable != null) return (this.SourceTable as SourceTable).MergedTable.TableNameStage;
                            break;
                        case SourceType.Framework_Help:
                        case SourceType.Framework_Setup:
                        case SourceType.Framework_Dim:
                        case SourceType.Framework_Fact:
                        case SourceType.Framework_Metadata:
                            return (this.SourceTable as SourceFrameworkTable).FullTableName;
                    }
                }
                return String.Empty;
            }
        }
        #endregion Properties

        #region Constructors


        /// <summary>
        /// Used for JSON; Columns and Indexes stay null until the serializer or a caller sets them.
        /// </summary>
        [JsonConstructor]
		public StageTableObject()
		{
		}

        /// <summary>
        /// Columns is created first because AddStageColumns skips IDs already in it. SourceTable
        /// and Name precede GenerateTableAlias. System columns are added last, so they follow the
        /// ID-sorted source columns. Indexes stays null here until RebuildWizardIndex creates it.
        /// </summary>
        public StageTableObject(SourceTable sourceTable, DwhObjectType objectType, String decimalPrecision, bool useColumns = false)
        {
            this.Columns = new List<StageColumnObject>();
            this.SourceTable = sourceTable;
            this.Name = sourceTable.Name;
            GenerateTableAlias();
            this.AddStageColumns(sourceTable, objectType, decimalPrecision, useColumns);
            this.AddSystemColumns();
        }

		/// <summary>
		/// Builds a one-column stage table for a single source column. Dim and Fact choose the SQL
		/// type through different helpers; any other object type keeps the type the column
		/// constructor gave. DataSourceID and CompanyID are requested here in the opposite order to
		/// AddSystemColumns, and both are created only for an exact SourceTable parent.
		/// </summary>
		public StageTableObject(SourceColumn sourceColumn, DwhObjectType objectType, Boolean addDataSourceId, Boolean addCompanyId, String decimalPrecision)
		{
			this.SourceTable = sourceColumn.Parent;
			this.Name = sourceColumn.Parent.Name;
			GenerateTableAlias();
			this.Columns = new List<StageColumnObject>();
			var newColumn = new StageColumnObject(sourceColumn);

			if (objectType == DwhObjectType.Dim) newColumn.DataType = Utils.GetSqlDataTypeForDimAttribute(sourceColumn, decimalPrecision);
			else if (objectType == DwhObjectType.Fact) newColumn.DataType = Utils.GetSqlDataType(sourceColumn, decimalPrecision);
            this.AddColumn(newColumn);
			// Setting Use after AddColumn still applies, since the list holds the same object.
			newColumn.Use = true;
			if (addDataSourceId) this.AddDataSourceIdColumn(true);
			if (addCompanyId) this.AddCompanyIdColumn(true);	
		}

		/// <summary>
		/// Name uses a null-conditional, so a column without a parent gives a null Name.
		/// </summary>
		public StageTableObject(SourceFrameworkColumn sourceColumn, DwhObjectType parentObjectType, String decimalPrecision)
		{
			SourceTable = sourceColumn.Parent;
			Name = sourceColumn.Parent?.Name;
			GenerateTableAlias();
			this.Columns = new List<StageColumnObject>();
			var newColumn = new StageColumnObject(sourceColumn, null) { Use = true };
			// The whole type is replaced, not only its arguments. For example, "decimal(18,2)"
			// with precision "38,6" becomes "decimal(38,6)"; types that start with neither word
			// are copied as they are.
			if (sourceColumn.DataType != null && sourceColumn.DataType.StartsWith("numeric")) newColumn.DataType = $"numeric({decimalPrecision})";
			else if (sourceColumn.DataType != null && sourceColumn.DataType.StartsWith("decimal")) newColumn.DataType = $"decimal({decimalPrecision})";
			else newColumn.DataType = sourceColumn.DataType;
            this.AddColumn(newColumn);			
			// CompanyID, DataSourceID and StageTimestamp are copied from the framework table when
			// present, each keeping its source type and marked as used. They are matched by exact,
			// case-sensitive name.
			var sourceCompanyIdColumn = (SourceTable as SourceFrameworkTable)?.Columns.FirstOrDefault(x => x.Name == "CompanyID");
			if (sourceCompanyIdColumn != null)
			{
				var companyIdColumn = new StageColumnObject(sourceCompanyIdColumn, null) { DataType = sourceCompanyIdColumn.DataType, Use = true };
                this.AddColumn(companyIdColumn);
			}

			var dataSourceIdColumn = (SourceTable as SourceFrameworkTable)?.Columns.FirstOrDefault(x => x.Name == "DataSourceID");
			if (dataSourceIdColumn != null)
			{
				var dataSourceIdStageColumn = new StageColumnObject(dataSourceIdColumn, null) { DataType = dataSourceIdColumn.DataType, Use = true };
				this.AddColumn(dataSourceIdStageColumn);
			}

			var stageTimeStampColumn = (SourceTable as SourceFrameworkTable)?.Columns.FirstOrDefault(x => x.Name == "StageTimestamp");
			if (stageTimeStampColumn != null)
			{
				var stageTimestampStageColumn = new StageColumnObject(stageTimeStampColumn, null) { DataType = stageTimeStampColumn.DataType, Use = true };
				this.AddColumn(stageTimestampStageColumn);
			}
		}

		/// <summary>
		/// Fills the table from all framework columns, sorted by name. Unlike the SourceTable
		/// constructor, it adds no system columns and creates an empty Indexes list.
		/// </summary>
		public StageTableObject(SourceFrameworkTable sourceTable, DwhObjectType parentObjectType, String decimalPrecision)
		{
			this.Columns = new List<StageColumnObject>();
			this.Indexes = new List<Index<StageColumnObject>>();
			SourceTable = sourceTable;
			Name = sourceTable.Name;
			GenerateTableAlias();
            this.AddStageColumns(sourceTable, parentObjectType, decimalPrecision);
        }

		/// <summary>
		/// Datamart columns in name order, with the instance precision for numeric and decimal
		/// types as for framework tables.
		/// </summary>
		public StageTableObject(SourcePbiDatamartTable sourceTable, DwhObjectType parentObjectType, String decimalPrecision)
		{
			// Columns are added in name order. A "numeric" or "decimal" type keeps its
			// seven-letter prefix and gets the instance precision: "numeric(10,0)" with "38,6"
			// becomes "numeric(38,6)". Each column keeps a reference to its source column.
			this.Columns = new List<StageColumnObject>();
			this.Indexes = new List<Index<StageColumnObject>>();
			SourceTable = sourceTable;
			Name = sourceTable.Name;
			GenerateTableAlias();
			foreach (var sourceColumn in sourceTable.Columns.OrderBy(x => x.Name))
			{
				string dataType = sourceColumn.DataType;
				if (dataType.StartsWith("numeric") || dataType.StartsWith("decimal")) dataType = dataType.Substring(0, 7) + $"({decimalPrecision})";
				this.AddColumn(new StageColumnObject(sourceColumn.Name, dataType, false, false) { SourceColumn = sourceColumn });
			}
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Nav returns the merged stage name when one exists; otherwise the break falls through to
		/// an empty string, not Name. Other source types return Name, and a missing source returns
		/// an empty string. FullTableName differs by falling back to Name for Nav.
		/// </summary>
		public String TableName()
		{
			if (this.SourceTable != null) {
				switch (this.SourceTable.SourceType) {
					case SourceType.Nav:
						if ((this.SourceTable as SourceTable).MergedTable != null && (this.SourceTable as SourceTable).MergedTable.TableNameStage != null)
						{
							return (this.SourceTable as SourceTable).MergedTable.TableNameStage;
						}
						break;
					default:
						return this.Name;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// The prefix follows the same rule as StagingSchema, with "." appended when it is not
		/// blank. For example, a description "X" and Name "Item" give "X.[Item]", while an empty
		/// prefix gives "[Item]". Nav uses the merged stage name when it is present.
		/// </summary>
		public String FullTableName()
		{
			if (this.SourceTable != null) {
				String prefix = String.Empty;
				if (this.SourceTable.SourceType != SourceType.Framework_Other) prefix = this.SourceTable.SourceType.GetEnumDescription();
				else if (this.SourceTable.SourceType == SourceType.Framework_Other && this.SourceTable.GetType() == typeof(SourceFrameworkTable)) prefix = (this.SourceTable as SourceFrameworkTable).SourceSchema;
				if (!string.IsNullOrWhiteSpace(prefix)) prefix += ".";
				switch (this.SourceTable.SourceType) {
					case SourceType.Nav:
						if ((this.SourceTable as SourceTable).MergedTable != null && (this.SourceTable as SourceTable).MergedTable.TableNameStage != null) return prefix + @"[" + (this.SourceTable as SourceTable).MergedTable.TableNameStage + "]";
						return prefix + "[" + this.Name + "]";
					default:
						return prefix + "[" + this.Name + "]";
				}
			} return String.Empty;
		}

		/// <summary>
		/// Sets the back-reference to this table, then appends. It makes no duplicate check, and
		/// Columns must already exist.
		/// </summary>
		public void AddColumn(StageColumnObject stageColumn)
		{
			stageColumn.Parent = this;
			this.Columns.Add(stageColumn);
		}

		/// <summary>
		/// Source columns whose ID already exists are skipped. For Dim, the dimension-attribute
		/// helper sets the SQL type. For Fact, a FieldType of "decimal" in any case marks the
		/// column as a Measure, and any other value marks it as a Dimension. If an exception is
		/// raised, the columns added so far remain, but the ID sort is not applied.
		/// </summary>
		private void AddStageColumns(SourceTable sourceTable, DwhObjectType objectType, String decimalPrecision, Boolean use = false)
		{
            try
            {
                foreach (var sourceColumn in sourceTable.Columns)
                {
                    var newColumn = this.Columns.FirstOrDefault(x => x.ID == sourceColumn.ID);
                    if (newColumn == null)
					{
						newColumn = new StageColumnObject(sourceColumn);
						newColumn.Use = use;

						if (objectType == DwhObjectType.Dim)
						{
							newColumn.DataType = Utils.GetSqlDataTypeForDimAttribute(sourceColumn, decimalPrecision);
						}
						else if (objectType == DwhObjectType.Fact)
						{
							newColumn.ObjectType = sourceColumn.FieldType.ToLowerInvariant() == "decimal" ? StageColumnObjectType.Measure : StageColumnObjectType.Dimension;
							newColumn.DataType = Utils.GetSqlDataType(sourceColumn, decimalPrecision);
						}
					this.AddColumn(newColumn);
                    }
                }
                // The result is a new list sorted by ID, so earlier references to the old list no
                // longer see later changes.
                this.Columns = this.Columns.OrderBy(x => x.ID).ToList();
            }
            catch (Exception ex)
            {

            }
		}

		/// <summary>
		/// Deduplicates by exact Name rather than ID and applies the instance precision to numeric
		/// and decimal types. The final list is sorted by Name.
		/// </summary>
		private void AddStageColumns(SourceFrameworkTable sourceTable, DwhObjectType objectType, String decimalPrecision)
		{
            try

            {
                foreach (var sourceColumn in sourceTable.Columns)
                {
                    if (!Columns.Any(x => x.Name == sourceColumn.Name))
                    {
						var newColumn = new StageColumnObject(sourceColumn, objectType);

						if (sourceColumn.DataType != null && sourceColumn.DataType.StartsWith("numeric")) newColumn.DataType = $"numeric({decimalPrecision})";
						else if (sourceColumn.DataType != null && sourceColumn.DataType.StartsWith("decimal")) newColumn.DataType = $"decimal({decimalPrecision})";                        
                        this.AddColumn(newColumn);
                    }
                }
                Columns = Columns.OrderBy(x => x.Name).ToList();
            }
            catch
            {
            }
		}

		/// <summary>
		/// CompanyID and DataSourceID appear only when the source is exactly SourceTable.
		/// StageTimestamp, typed binary(8), is added for any source unless a column with that exact
		/// name already exists.
		/// </summary>
		public void AddSystemColumns(Boolean use = true)
		{
			AddCompanyIdColumn(use);
			AddDataSourceIdColumn(use);
			if (!this.Columns.Select(x => x.Name).Contains("StageTimestamp"))
			{
				var newColumn = new StageColumnObject("StageTimestamp", "binary(8)", use, true);
                this.AddColumn(newColumn);
			}
		}

		/// <summary>
		/// Returns the existing column, a newly created int column, or null when it is absent and
		/// the source is not exactly SourceTable. CompanyID follows the same rule.
		/// </summary>
		public StageColumnObject AddDataSourceIdColumn(Boolean use = true)
		{
            StageColumnObject dataSourceIdColumn = this.Columns.FirstOrDefault(x => x.Name == "DataSourceID");
            if (dataSourceIdColumn == null && this.SourceTable != null && this.SourceTable.GetType() == typeof(SourceTable))
			{
    
				dataSourceIdColumn = new StageColumnObject("DataSourceID", "int", use, true);
                this.AddColumn(dataSourceIdColumn);
			}
            return dataSourceIdColumn;
		}

		public StageColumnObject AddCompanyIdColumn(Boolean use = true)
		{
            StageColumnObject companyIdColumn = this.Columns.FirstOrDefault(x => x.Name == "CompanyID");
			if (companyIdColumn == null && this.SourceTable!=null && this.SourceTable.GetType() == typeof(SourceTable))
			{
				companyIdColumn = new StageColumnObject("CompanyID", "int", use, true);
                this.AddColumn(companyIdColumn);
			}
            return companyIdColumn;
		}
        
		/// <summary>
		/// The old wizard index is removed first, so repeated calls replace it rather than add
		/// another. If there is no relation or no key column, the method returns without adding an
		/// index. For example, a relation on "No." with a CompanyID column yields keys [No.,
		/// CompanyID], and the other used non-system columns become included columns.
		/// </summary>
		public void RebuildWizardIndex(String mainIndexPrefix)
		{
		    RemoveWizardIndex(mainIndexPrefix);
		    var cname = Utils.GenerateWizardStageIndexNameQ(mainIndexPrefix, this.TableAlias);

            var index = new Index<StageColumnObject>(cname, false);
            if (TableRelations == null) return;
            // Only the first relation in TableRelations supplies the key columns.
            if (TableRelation == null) return;

            var KeyColumns = new List<StageColumnObject>();
            // Key columns are collected in this order: related-field, fixed-field, then
            // fixed-string-field conditions. Each column is taken once, compared by reference.
            if (TableRelation.RelatedFieldRelationships != null)
					foreach (var relation in TableRelation.RelatedFieldRelationships)
					{
						if (!KeyColumns.Contains(relation.Column)) KeyColumns.Add(relation.Column);
				}

            if (TableRelation.FixedFieldRelationships != null)
                foreach (var fieldRelationship in TableRelation.FixedFieldRelationships)
                {
					if (!KeyColumns.Contains(fieldRelationship.Column)) KeyColumns.Add(fieldRelationship.Column);
                }
            if (TableRelation.FixedStringFieldRelationships != null)
                foreach (var fieldRelationship in TableRelation.FixedStringFieldRelationships)
                {
					if (!KeyColumns.Contains(fieldRelationship.Column)) KeyColumns.Add(fieldRelationship.Column);
                }
            // With no relation columns no index is added, even though the old one was already
            // removed.
            if (KeyColumns.Count == 0) return;
            var companyIdColumn = Columns.FirstOrDefault(x => x.Name == "CompanyID");
            if (companyIdColumn != null) KeyColumns.Add(companyIdColumn);
            var dataSourceIdColumn = Columns.FirstOrDefault(x => x.Name == "DataSourceID");
            if (dataSourceIdColumn != null) KeyColumns.Add(dataSourceIdColumn);
            foreach (var column in KeyColumns) {
                index.AddKeyColumn(column);
            }
            // Used non-system columns that are not already keys become included columns.
            foreach (var column in Columns.Where(x => x.Use && !x.IsSystem))
            {
                if (!KeyColumns.Contains(column)) index.AddIncludedColumn(column);
            }
            // Indexes is created on demand for instances where it is still null.
            if (Indexes == null) Indexes = new List<Index<StageColumnObject>>();
            Indexes.Add(index);
        }

        /// <summary>
        /// Removes only the first index whose name contains the prefix as a case-sensitive
        /// substring.
        /// </summary>
        private void RemoveWizardIndex(string mainIndexPrefix)
        {
            if (Indexes != null)
            {
                var idx = Indexes.FirstOrDefault(x => x.IndexName != null && x.IndexName.Contains(mainIndexPrefix));
                if (idx != null)
                {
                    Indexes.Remove(idx);
                }
            }
        }
                          

		#region Methods
		/// <summary>
		/// Wraps the table in a relation with no conditions. The change notifications are needed
		/// because TableRelation and HasRelatedTable are computed from this list. The new relation
		/// becomes TableRelation only if the list was empty.
		/// </summary>
		public void AddTableRelation(ISqlTable stageTable)
		{
			this.TableRelations.Add(new StageTableRelation<ISqlTable, StageColumnObject>(stageTable));
			OnPropertyChanged("HasRelatedTable");
			OnPropertyChanged("TableRelation");
        }

		public void AddTableRelation(StageTableRelation<ISqlTable, StageColumnObject> relation)
		{
			this.TableRelations.Add(relation);
			OnPropertyChanged("HasRelatedTable");
			OnPropertyChanged("TableRelation");
        }

		/// <summary>
		/// Notifications are raised even when the relation was not in the list.
		/// </summary>
		public void RemoveTableRelation(StageTableRelation<ISqlTable,StageColumnObject> relationToRemove)
		{
			this.TableRelations.Remove(relationToRemove);
			OnPropertyChanged("HasRelatedTable");
			OnPropertyChanged("TableRelation");
		}

		/// <summary>
		/// Method used to remove related table
		/// </summary>
		public void RemoveRelatedTable()
		{
			// Removes only the first relation; the notifications are raised whether or not one
			// existed.
			if (TableRelation!=null)
			this.TableRelations.Remove(TableRelation);
			OnPropertyChanged("HasRelatedTable");
			OnPropertyChanged("TableRelation");
        }

		#endregion Methods

		/// <summary>
		/// Both this table and the related table must have a source whose type is exactly
		/// SourceTable, and the related source needs primary-key columns. Relations from this
		/// source that point at the related ID are scored first; only if none exist are the related
		/// source's relations that point back here scored. The chosen relation is appended
		/// directly, without the notifications that AddTableRelation raises.
		/// </summary>
		protected internal void AddRelatedTableWithConditions(StageTableObject relatedTable)
		{
            if (SourceTable.GetType() == typeof(SourceTable) && relatedTable.SourceTable != null && relatedTable.SourceTable.GetType() == typeof(SourceTable))
            {
                var KeyColumns = (relatedTable.SourceTable as SourceTable).PrimaryKey != null && (relatedTable.SourceTable as SourceTable).PrimaryKey.KeyColumns != null ? (relatedTable.SourceTable as SourceTable).PrimaryKey.KeyColumns : null;

                if (KeyColumns == null || KeyColumns.Count == 0) return;
                // Stays true when the relation comes from this table's own source; the reverse
                // search sets it to false so its sides are swapped when copied.
                var Direct = true;
                // A relation must beat this score strictly, so on equal scores the earlier
                // relation is kept.
                var bestScore = 0;
                TableRelation<SourceTable, SourceColumn> bestRealtion = null;
                List<SourceTableRelation> Relations = null;

                if ((SourceTable as SourceTable).IsTableRelatedTo(relatedTable.ID))
                {
                    Relations = (SourceTable as SourceTable).TableRelations != null ? (SourceTable as SourceTable).TableRelations.Where(x => x.RelatedTableID == relatedTable.ID).ToList() : null;
                    if (Relations != null)
                    {

                        foreach (var localRelation in Relations)
                        {

                            if (localRelation.TableRelation.RelatedFieldRelationships != null)
                            {
                                var matches = 0;
                                foreach (var relation in localRelation.TableRelation.RelatedFieldRelationships)
                                {
                                    // Counts how many of this relation's target-side columns are
                                    // primary-key columns of the related table.
                                    if (KeyColumns.Contains(relation.RelationColumn)) matches++;
                                }
                                // A relation that matches every key column wins at once. For
                                // example, with a key of 2 columns, relation A matching 1 is held
                                // until relation B matching 2 ends the loop.
                                if (matches == KeyColumns.Count)
                                {
                                    bestRealtion = localRelation.TableRelation;
                                    break;
                                }
                                if (matches > 0 && matches > bestScore)
                                {
                                    bestRealtion = localRelation.TableRelation;
                                    bestScore = matches;
                                }
                            }
                        }
                    }
                }

                else if ((relatedTable.SourceTable as SourceTable).IsTableInTableRelations(SourceTable as SourceTable))
                {
                    // The reverse search looks at relations stored on the related source that
                    // point to this table's ID, matching on their Column side instead.
                    Relations = (relatedTable.SourceTable as SourceTable).TableRelations != null ? (relatedTable.SourceTable as SourceTable).TableRelations.Where(x => x.RelatedTableID == ID).ToList() : null;
                    if (Relations != null)
                    {
                        foreach (var related in Relations)
                        {
                            if (related.TableRelation.RelatedFieldRelationships != null)
                            {
                                var matches = 0;

                                foreach (var relation in related.TableRelation.RelatedFieldRelationships)
                                {
                                    if (KeyColumns.Contains(relation.Column)) matches++;
                                }
                                if (matches == KeyColumns.Count)
                                {
                                    bestRealtion = related.TableRelation;
                                    Direct = false;
                                    break;

                                }
                                if (matches > 0 && matches > bestScore)
                                {
                                    bestRealtion = related.TableRelation;
                                    Direct = false;
                                    bestScore = matches;

                                }
                            }
                        }
                    }


                }
                // If no relation matched at least one key column, no stage relation is added.
                if (bestRealtion != null)
                {
                    var newRelation = new StageTableRelation<ISqlTable, StageColumnObject>(relatedTable);
                    if (Direct) AddConditionsToTableFromSourceTableRelation(newRelation, bestRealtion);
                    else AddConditionsFromTableFromSourceTableRelation(newRelation, bestRealtion);
                    this.TableRelations.Add(newRelation);
                }
            }
        }

		/// <summary>
		/// Copies conditions from this source's relation. Column maps to this table and
		/// RelationColumn maps to the related table, both matched by source column ID. A condition
		/// is skipped when either stage column is missing. Constant-to-related-column conditions
		/// and this-column-to-constant conditions are copied as the matching fixed kinds. Nothing
		/// happens unless the related table is exactly a StageTableObject.
		/// </summary>
		private void AddConditionsToTableFromSourceTableRelation(StageTableRelation<ISqlTable, StageColumnObject> stageTableRelation, TableRelation<SourceTable,SourceColumn> sourceTableRelation)
		{
			var TableType = stageTableRelation.RelatedTable.GetType();
			if (TableType == typeof(StageTableObject))
			{
				StageTableObject relatedTable = stageTableRelation.RelatedTable as StageTableObject;
				StageColumnObject mainTableColumn = null;
				StageColumnObject relatedTableColumn = null;
				if (sourceTableRelation.RelatedFieldRelationships != null)
				{
					foreach (RelationCondition<SourceColumn,SourceColumn> sourceCondition in sourceTableRelation.RelatedFieldRelationships)
					{
						mainTableColumn = Columns.FirstOrDefault(col => col.ID == sourceCondition.Column.ID);
						relatedTableColumn = relatedTable.Columns.FirstOrDefault(col => col.ID == sourceCondition.RelationColumn.ID);
						if (mainTableColumn != null && relatedTableColumn != null) stageTableRelation.AddRelatedFieldCondition(mainTableColumn, relatedTableColumn, false);
					}
                    
				}
				if (sourceTableRelation.RelatedFixedFieldRelationships != null)
				{
					foreach (RelationCondition<double, SourceColumn> sourceCondition in sourceTableRelation.RelatedFixedFieldRelationships)
					{
						mainTableColumn = null;
						relatedTableColumn = relatedTable.Columns.FirstOrDefault(col => col.ID == sourceCondition.RelationColumn.ID);
						if (relatedTableColumn != null) stageTableRelation.AddRelatedFixedFieldCondition(sourceCondition.Column, relatedTableColumn, false);
					}
				}
				if (sourceTableRelation.FixedFieldRelationships != null)
				{
					foreach (RelationCondition<SourceColumn, double> sourceCondition in sourceTableRelation.FixedFieldRelationships)
					{
						mainTableColumn = Columns.FirstOrDefault(col => col.ID == sourceCondition.Column.ID);
						relatedTableColumn = null;
						if (mainTableColumn!=null) stageTableRelation.AddFixedFieldCondition(mainTableColumn, sourceCondition.RelationColumn, false);
					}
				}
			}
		}

		/// <summary>
		/// Mirror of the direct copy for a relation stored on the related source. Here
		/// RelationColumn maps to this table and Column maps to the related table. A constant
		/// tested against this table's column becomes a fixed-field condition. A related column
		/// tested against a constant becomes a related-fixed condition.
		/// </summary>
		private void AddConditionsFromTableFromSourceTableRelation(StageTableRelation<ISqlTable, StageColumnObject> stageTableRelation, TableRelation<SourceTable, SourceColumn> sourceTableRelation)
		{
			var TableType = stageTableRelation.RelatedTable.GetType();
			if (TableType == typeof(StageTableObject))
			{
                StageTableObject relatedTable = stageTableRelation.RelatedTable as StageTableObject;
                StageColumnObject mainTableColumn = null;
                StageColumnObject relatedTableColumn = null;
                if (sourceTableRelation.RelatedFieldRelationships != null)
                {
                    foreach (RelationCondition<SourceColumn, SourceColumn> sourceCondition in sourceTableRelation.RelatedFieldRelationships)
                    {
                        mainTableColumn = Columns.FirstOrDefault(col => col.ID == sourceCondition.RelationColumn.ID);
                        relatedTableColumn = relatedTable.Columns.FirstOrDefault(col => col.ID == sourceCondition.Column.ID);
                        if (mainTableColumn != null && relatedTableColumn != null) stageTableRelation.AddRelatedFieldCondition(mainTableColumn, relatedTableColumn, false);
                    }

                }
                if (sourceTableRelation.RelatedFixedFieldRelationships != null)
                {
                    foreach (RelationCondition<double, SourceColumn> sourceCondition in sourceTableRelation.RelatedFixedFieldRelationships)
                    {
                        relatedTableColumn = null;
                        mainTableColumn = Columns.FirstOrDefault(col => col.ID == sourceCondition.RelationColumn.ID);
                        if (mainTableColumn != null) stageTableRelation.AddFixedFieldCondition(mainTableColumn, sourceCondition.Column, false);
                    }
                }
                if (sourceTableRelation.FixedFieldRelationships != null)
                {
                    foreach (RelationCondition<SourceColumn, double> sourceCondition in sourceTableRelation.FixedFieldRelationships)
                    {
						relatedTableColumn = relatedTable.Columns.FirstOrDefault(col => col.ID == sourceCondition.Column.ID);
						mainTableColumn = null;
                        if (relatedTableColumn != null) stageTableRelation.AddRelatedFixedFieldCondition(sourceCondition.RelationColumn, relatedTableColumn, false);
                    }
                }
            }
		}
		
		#region Helpers
		/// <summary>
		/// Nav with a merged table uses the LettersOnly form of the merged stage name; otherwise
		/// the LettersOnly form of Name is used. A positive i is appended, so i = 2 turns "Item"
		/// into "Item2". A null source leaves the alias unchanged, and the setter still overrides
		/// the result for tables with a parent.
		/// </summary>
		public void GenerateTableAlias(Int32 i = 0)
		{
			if (this.SourceTable != null) { 
				switch (this.SourceTable.SourceType) {
					case SourceType.Nav:
						if ((this.SourceTable as SourceTable).MergedTable!=null) TableAlias = ((this.SourceTable as SourceTable).MergedTable.TableNameStage).LettersOnly();
						else TableAlias = Name.LettersOnly();
						if (i>0) TableAlias += i.ToString();
						break;
					default:
						TableAlias = Name.LettersOnly();
						if (i > 0) TableAlias += i.ToString();
						break;
				}
			   
			}
        }
        
		public String TableAliasQ()
		{
			// For example, alias "Item" gives "[Item]".
			return $"[{TableAlias}]";
		}

		public String TableNameOriginal()
		{
			// Always Name itself, whereas TableName may return a merged stage name or an empty
			// string.
			return Name;
		}

		/// <summary>
		/// With lettersOnly, each column name is reduced with LettersOnly but columnName is
		/// compared as given. The caller must therefore pass an already reduced name. The first
		/// match wins, and a miss returns null.
		/// </summary>
		public StageColumnObject GetColumnByName(String columnName, Boolean lettersOnly = false)
		{
			return lettersOnly? Columns.FirstOrDefault(x => x.Name.LettersOnly() == columnName): Columns.FirstOrDefault(x => x.Name == columnName);
		}

		#endregion Helpers

		#region Overrides

		public override string ToString()
		{
			// Returns Name, which may be null for instances built without a named source.
			return Name;
		}
		#endregion Overrides
		#endregion Methods
	}
}
