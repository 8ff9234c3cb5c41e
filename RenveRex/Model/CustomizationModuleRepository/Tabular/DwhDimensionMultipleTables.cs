/*
 * Builds a dimension whose rows are a union of several related source tables, with one view block
 * per table, and after deserialization re-links the stored stage tables to the current source
 * metadata. InitializeDimFromTablesUnion gives each related table a block with a main stage table.
 * It maps the block's relation and fixed-field columns onto DWH columns that all blocks share by
 * name, and gathers every block's CompanyID and DataSourceID stage columns into two shared
 * columns. SetStageTableObjectsAfterDeserialization walks blocks and tables backwards, swaps Nav
 * source tables for same-named ones from the data source, prunes stage columns and DWH columns
 * whose source column is gone, and adds stage columns for new source columns. Both paths finish by
 * calling RefreshVarcharColumnDataTypes on the full column set.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class DwhDimensionMultipleTables : Core.DwhDimensionMultipleTablesCore
    {
        /// <summary>
        /// Null when Parent is not a TabularDimensionObject; JsonIgnore keeps this derived link out
        /// of the serialized JSON.
        /// </summary>
        [JsonIgnore]
        TabularDimensionObject ParentDim { get { return Parent as TabularDimensionObject; } }
        /// <summary>
        /// Yields null if any link in the parent chain is missing; its SourceTables list is what
        /// stage tables are matched against by name after deserialization.
        /// </summary>
        [JsonIgnore]
        DataSource4Customization DataSource { get { return ParentDim?.Parent?.CustomizationDataSource; } }

        /// <summary>
        /// Parameterless constructor used by Json.NET when reading a stored dimension.
        /// </summary>
        [JsonConstructor]
        public DwhDimensionMultipleTables() : base() { }

        public DwhDimensionMultipleTables(TabularDimensionObject parentDimensionObject) : base(parentDimensionObject)
        {
        }

        /// <summary>
        /// Acts only when the column has a OneToMany source relation and does nothing otherwise;
        /// ParentDim is used without a null check, so Parent must be a TabularDimensionObject.
        /// </summary>
        internal void InitializeDimFromTablesUnion(SourceColumn sourceColumn)
        {
            if (sourceColumn.SourceRelation != null && sourceColumn.SourceRelation.RelationType == EnumSourceRelationType.OneToMany) // imamo više vezanih tabela, pa dimenziju punimo po blokovima. 
            {
                // Both columns are created before the loop so that every block can attach its
                // stage column to the same object; they join DwhColumns only after the loop, and
                // only if some block supplied a stage column.
                DwhColumnObject dataSourceColumn = AddDataSourceToDwhColumns();
                DwhColumnObject companyDataSourceColumn = AddCompanyToDwhColumns();

                // True if any related table lacks a description column, which switches off
                // description handling for all tables: with table A having a description and B
                // having none, A gets no Desc column either.
                var hasMoreTables = sourceColumn.SourceRelation.RelationTables.Any(t => t.RelatedTable != null && !t.RelatedTable.Columns.Any(x => x.IsDescription));

                foreach (TableRelation<SourceTable, SourceColumn> relationSet in sourceColumn.SourceRelation.RelationTables)
                {
                    // A related table with a null relationship list gets no block at all.
                    if (relationSet.RelatedTable != null && relationSet.RelatedFieldRelationships != null && relationSet.FixedFieldRelationships != null)
                    {
                        DwhViewBlockObject viewBlock = AddNewBlock();
                        StageTableObject mainStageTable = viewBlock.AddMainStageTableToBlockForDimensionFromTablesUnion(relationSet.RelatedTable, DwhObjectType, Parent.GetDecimalPrecisionFromInstance());

                        foreach (var relatedFieldCondition in relationSet.RelatedFieldRelationships)
                        {
                            // The stage column is matched by reference to the relation's source
                            // column; when none matches, its flags are left unset.
                            StageColumnObject stageColumn = mainStageTable.Columns.FirstOrDefault(x => x.SourceColumn == relatedFieldCondition.RelationColumn);
                            if (stageColumn != null)
                            {
                                stageColumn.Use = true;
                                stageColumn.UseOnAnalysis = true;
                                stageColumn.IsLocked = true;
                            }

                            // DWH columns are shared by generated name, so a relation column with
                            // the same name in three tables feeds one DWH column with three stage
                            // columns, and its base attribute is created only once.
                            string dimColumnName = Utils.GenerateDwhColumnNameTablesUnion(relatedFieldCondition.Column);

                            DwhColumnObject dwhColumn = DwhColumns.FirstOrDefault(x => x.ColumnName == dimColumnName);
                            if (dwhColumn == null)
                            {
                                dwhColumn = new DwhColumnObject(dimColumnName);
                                // The SQL type comes from the first table that introduces this
                                // column name; later tables with the same name reuse the existing
                                // column unchanged.
                                dwhColumn.ColumnDataType = Utils.GetSqlDataType(relatedFieldCondition.Column, Parent.GetDecimalPrecisionFromInstance());
                                DwhColumns.Add(dwhColumn);

                                BaseAttributeObject baseAttribute = new BaseAttributeObject(ParentDim, dwhColumn, true);
                                baseAttribute.BI4Name = Utils.ClearInvalidSSASCharacters(relatedFieldCondition.ColumnName);

                                ParentDim.AddBaseAttributeOnDwhAndTabular(baseAttribute);
                            }
                            dwhColumn.AddStageColumn(stageColumn);
                            // Every relation column becomes part of the dimension's index key.
                            AddColumnToDimIndexKeyColumns(dwhColumn);

                            // Description see into table For MN
                            if (!hasMoreTables)
                            {
                                // The exact type comparison leaves out subclasses of SourceColumn.
                                var alldescs = mainStageTable.Columns.Where(x => x.SourceColumn != null && x.SourceColumn.GetType() == typeof(SourceColumn) && (x.SourceColumn as SourceColumn).IsDescription);
                                if (alldescs != null && alldescs.Count() > 0)
                                {
                                    // With several description columns, the one whose source ID is
                                    // lowest wins; for IDs 5 and 3, the column with ID 3 is used.
                                    var descColumn = alldescs.OrderBy(x => x.SourceColumn.ID).First();

                                    // Built from the relation column's name with spaces removed:
                                    // "Item No" becomes "ItemNoDesc".
                                    string colDescName = sourceColumn.Name.Replace(" ", "") + "Desc";
                                    descColumn.Use = true;
                                    descColumn.UseOnAnalysis = true;
                                    descColumn.IsLocked = true;
                                    string colName = (stageColumn != null && stageColumn.SourceColumn != null && (stageColumn.SourceColumn as SourceColumn).MergedColumn != null) ? (stageColumn.SourceColumn as SourceColumn).MergedColumn.ColumnNameStage : dimColumnName;
                                    string descColName = (descColumn.SourceColumn != null && (descColumn.SourceColumn as SourceColumn).MergedColumn != null) ? (descColumn.SourceColumn as SourceColumn).MergedColumn.ColumnNameStage : colDescName;
                                    // Code "A1" with description "Blue" gives "A1 - Blue"; an
                                    // empty or NULL code gives "N/A"; an empty or NULL description
                                    // adds nothing, because ' - ' + NULL is NULL and ISNULL turns
                                    // it into ''.
                                    descColumn.CustomSqlViewExpression = $"ISNULL(NULLIF({mainStageTable.TableAliasQ()}.[{colName}], ''), 'N/A') + ISNULL(' - ' + NULLIF({mainStageTable.TableAliasQ()}.[{descColName}], ''), '')";
                                    DwhColumnObject descDwhColumn = DwhColumns.FirstOrDefault(x => x.ColumnName == colDescName);
                                    if (descDwhColumn == null)
                                    {
                                        descDwhColumn = new DwhColumnObject(colDescName);
                                        descDwhColumn.ColumnDataType = "nvarchar(255)";
                                        DwhColumns.Add(descDwhColumn);

                                        BaseAttributeObject baseAttribute = new BaseAttributeObject(ParentDim, descDwhColumn, true);
                                        // Unlike the other attributes here, this one is added
                                        // through AddBaseAttribute, and its BI4Name is set after
                                        // it has been added.
                                        ParentDim.AddBaseAttribute(baseAttribute);
                                        baseAttribute.BI4Name = Utils.ClearInvalidSSASCharacters(sourceColumn.Name + " Desc");
                                    }
                                    descDwhColumn.AddStageColumn(descColumn);
                                }
                            }
                        }

                        // Additional fixed field from table
                        RelationCondition<SourceColumn, double> additionalField = relationSet.FixedFieldRelationships.FirstOrDefault();
                        // Only the first fixed field relationship is used; any others are ignored.
                        if (additionalField != null)
                        {
                            // The column's SQL expression is the relation column name itself,
                            // emitted as raw SQL text in the view.
                            StageColumnObject stageNameColumn = new StageColumnObject(additionalField.RelationColumnName);
                            stageNameColumn.CustomSqlViewExpression = additionalField.RelationColumnName;
                            stageNameColumn.Use = true;
                            stageNameColumn.UseOnAnalysis = true;
                            stageNameColumn.IsLocked = true;
                            mainStageTable.AddColumn(stageNameColumn);

                            // The key column is typed int whatever the type of the fixed field's
                            // source column, and its attribute is hidden.
                            string additionalDimColumnName = Utils.GenerateDwhAditionalColumnNameTablesUnion(additionalField.Column); // ovo npr treba da ostane KEY bez obzira na to da li je name ili No polje 
                            DwhColumnObject additionalDwhColumn = DwhColumns.FirstOrDefault(x => x.ColumnName == additionalDimColumnName);
                            if (additionalDwhColumn == null)
                            {
                                additionalDwhColumn = new DwhColumnObject(additionalDimColumnName);
                                additionalDwhColumn.ColumnDataType = "int";
                                DwhColumns.Add(additionalDwhColumn);

                                BaseAttributeObject baseAttribute = new BaseAttributeObject(ParentDim, additionalDwhColumn, true);
                                baseAttribute.BI4Name = Utils.ClearInvalidSSASCharacters(additionalField.ColumnName + " No");
                                baseAttribute.IsVisible = false;
                                ParentDim.AddBaseAttributeOnDwhAndTabular(baseAttribute);
                            }
                            additionalDwhColumn.AddStageColumn(stageNameColumn);
                            AddColumnToDimIndexKeyColumns(additionalDwhColumn);

                            // Adds a string-literal column holding the related table's name, so
                            // each row of the union records its origin: a table named Customer
                            // yields 'Customer'.
                            StageColumnObject stageNameRelatedTableColumn = new StageColumnObject(relationSet.RelatedTableName);
                            stageNameRelatedTableColumn.CustomSqlViewExpression = $"'{relationSet.RelatedTableName}'";
                            stageNameRelatedTableColumn.Use = true;
                            stageNameRelatedTableColumn.UseOnAnalysis = true;
                            stageNameRelatedTableColumn.IsLocked = true;
                            mainStageTable.AddColumn(stageNameRelatedTableColumn);

                            // The description column is named after the fixed field's column name,
                            // trimmed and with spaces removed: " Source Type " becomes
                            // "SourceType".
                            string additionalDimColumnDescriptionName = additionalField.ColumnName.Trim().Replace(" ", ""); // ovo npr treba da ostane name za description bez obzira na to da li je name ili No polje
                            DwhColumnObject additionalDwhColumnDescription = DwhColumns.FirstOrDefault(x => x.ColumnName == additionalDimColumnDescriptionName);
                            if (additionalDwhColumnDescription == null)
                            {
                                additionalDwhColumnDescription = new DwhColumnObject(additionalDimColumnDescriptionName);
                                additionalDwhColumnDescription.ColumnDataType = "nvarchar(255)";
                                DwhColumns.Add(additionalDwhColumnDescription);

                                BaseAttributeObject baseAttribute = new BaseAttributeObject(ParentDim, additionalDwhColumnDescription, true);
                                baseAttribute.BI4Name = Utils.ClearInvalidSSASCharacters(additionalField.ColumnName);
                                ParentDim.AddBaseAttributeOnDwhAndTabular(baseAttribute);
                            }
                            additionalDwhColumnDescription.AddStageColumn(stageNameRelatedTableColumn);
                        }

                        // Matched by exact stage column name; a block without a CompanyID column
                        // adds nothing to the shared company column.
                        StageColumnObject stageColumnCompany = mainStageTable.Columns.FirstOrDefault(x => x.Name == "CompanyID");
                        if (stageColumnCompany != null)
                        {
                            stageColumnCompany.Use = true;
                            stageColumnCompany.UseOnAnalysis = true;
                            companyDataSourceColumn.AddStageColumn(stageColumnCompany);
                        }

                        StageColumnObject StageColumnDataSource = mainStageTable.Columns.FirstOrDefault(x => x.Name == "DataSourceID");
                        if (StageColumnDataSource != null)
                        {
                            StageColumnDataSource.Use = true;
                            StageColumnDataSource.UseOnAnalysis = true;
                            dataSourceColumn.AddStageColumn(StageColumnDataSource);
                        }
                    }
                }

                // Company & DataSource
                if (companyDataSourceColumn.StageColumns.Any())
                    DwhColumns.Add(companyDataSourceColumn);
                // Company & DataSource
                if (dataSourceColumn.StageColumns.Any())
                    DwhColumns.Add(dataSourceColumn);

                // Runs once, after every block has fed the shared columns.
                RefreshVarcharColumnDataTypes();

                AddCompanyIdDataSourceIdToDimensionIndexKeyColumns();
            }
        }

        /// <summary>
        /// Returns false only when dropping a block whose main table is missing leaves no blocks,
        /// in which case the final varchar refresh is skipped; otherwise returns true. Blocks,
        /// tables and columns are walked from the end so that RemoveAt does not shift indices that
        /// have not been visited yet.
        /// </summary>
        public override bool SetStageTableObjectsAfterDeserialization()
        {
            for (int j = ViewBlocks.Count - 1; j >= 0; j--)
            {
                DwhViewBlockObject viewBlock = ViewBlocks[j];

                for (int k = viewBlock.Stage.Tables.Count - 1; k >= 0; k--)
                {
                    // The exact type check passes over subclasses of StageTableObject.
                    var stageTableType = viewBlock.Stage.Tables[k].GetType();

                    if (stageTableType == typeof(StageTableObject))
                    {
                        StageTableObject stageTable = viewBlock.Stage.Tables[k] as StageTableObject;

                        // Only tables sourced from Nav are re-linked; stage tables of any other
                        // source type are left as stored.
                        if (stageTable.SourceTable.SourceType == SourceType.Nav)
                        {
                            // The stored table is matched to the current one by name alone.
                            SourceTable sourceTableObject = DataSource.SourceTables.FirstOrDefault(s => s.Name == stageTable.SourceTable.Name);

                            if (sourceTableObject != null)
                            {
                                stageTable.SourceTable = sourceTableObject;
                                
                                for (int l = stageTable.Columns.Count - 1; l >= 0; l--)
                                {
                                    StageColumnObject stageColumn = stageTable.Columns[l];
                                    // System columns and columns without a source column are kept
                                    // unchanged.
                                    if (stageColumn.IsSystem || stageColumn.SourceColumn == null)
                                        continue;

                                    // A stage column is matched to a current source column by ID,
                                    // and its data type is recomputed from that column.
                                    SourceColumn sourceColumnObject = sourceTableObject.Columns.FirstOrDefault(col => col.ID == stageColumn.ID);
                                    if (sourceColumnObject != null)
                                    {
                                        stageColumn.SourceColumn = sourceColumnObject;
                                        stageColumn.DataType = Utils.GetSqlDataTypeForDimAttribute(sourceColumnObject, Parent.GetDecimalPrecisionFromInstance());
                                    }
                                    else // obrisati i izbaciti
                                    {
                                        // The stage column is removed only when some DWH column
                                        // references it; an unreferenced stage column stays in the
                                        // table.
                                        DwhColumnObject dwhCol = DwhColumns.Find(x => x.StageColumns != null && x.StageColumns.Contains(stageColumn));
                                        if (dwhCol != null)
                                        {
                                            dwhCol.StageColumns.Remove(stageColumn);
                                            stageTable.Columns.RemoveAt(l);

                                            // Once a DWH column loses its last stage column, the
                                            // column and its base attribute are deleted as well.
                                            if (dwhCol.StageColumns.Count == 0)
                                            {
                                                var baseAttribute = ParentDim.BaseAttributes.FirstOrDefault(x => x.DwhColumn == dwhCol);
                                                if (baseAttribute != null)
                                                    ParentDim.DeleteBaseAttribute(baseAttribute);
                                                DwhColumns.Remove(dwhCol);
                                            }
                                        }
                                    }
                                }

                                // Current source columns not referenced by any remaining stage
                                // column are found by SourceColumn equality and get new stage
                                // columns, which are not marked for use.
                                var leftStageCols = sourceTableObject.Columns.Except(stageTable.Columns.Select(x => x.SourceColumn as SourceColumn));
                                if (leftStageCols != null)
                                {
                                    foreach (SourceColumn leftColumn in leftStageCols)
                                    {
                                        StageColumnObject stageColumn = new StageColumnObject(leftColumn);
                                        stageColumn.DataType = Utils.GetSqlDataTypeForDimAttribute(leftColumn, Parent.GetDecimalPrecisionFromInstance());
                                        stageTable.AddColumn(stageColumn);
                                    }
                                }
                            }
                            else
                            {
                                // A missing main table makes the whole block unusable, so the
                                // block is dropped.
                                if (stageTable.IsMainTable)
                                {
                                    ViewBlocks.RemoveAt(j);
                                    if (ViewBlocks.Count == 0)
                                        return false;
                                }
                                else
                                {
                                    // A missing joined table is removed from the stage and its
                                    // relations, and each non-identity DWH column drops the stage
                                    // column that belonged to it.
                                    viewBlock.Stage.RemoveTable(stageTable);
                                    viewBlock.Stage.RemoveTableFromRelations(stageTable);

                                    var sysDwhColumn = DwhColumns.Where(c => c.IsIdentity == false && c.StageColumns != null);
                                    foreach (DwhColumnObject dwhColumn in sysDwhColumn)
                                    {
                                        StageColumnObject stageColumn = dwhColumn.StageColumns.Find(x => x.Parent == stageTable);
                                        if (stageColumn != null)
                                            dwhColumn.StageColumns.Remove(stageColumn);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs after all blocks are reconciled, so the varchar types reflect the surviving
            // stage columns.
            RefreshVarcharColumnDataTypes();

            return true;
        }
    }
}
