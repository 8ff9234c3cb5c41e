using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;


namespace RenveRex.Model.CustomizationModuleRepository
{
  public class DwhDimensionMultipleTablesObject : DwhDimensionMultipleTablesCore
  {
    #region Properties
    //Temporary for efficiancy
    [JsonIgnore]
    private DimensionObject ParentDim
    {
      get
      {
        // This is null when Parent is not a DimensionObject, including right after json
        // deserialization, before Parent is set.
        return this.Parent as DimensionObject;
      }
    }

    [JsonIgnore]
    private DataSource4Customization DataSource
    {
      get
      {
        // This is null when the object has no parent dimension, or that dimension has no parent or
        // customization data source.
        if (this.Parent != null && this.ParentDim.Parent != null && this.ParentDim.Parent.CustomizationDataSource != null)
          return this.ParentDim.Parent.CustomizationDataSource;
        else
          return null;
      }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// This constructor it used during serialization to assembly an object from json, that implementad from JsonObjectCreationHandling.Replace
    /// Parent is not initialized.
    /// </summary>
    [JsonConstructor]
    public DwhDimensionMultipleTablesObject()
    {
    }

    public DwhDimensionMultipleTablesObject(DimensionObject parentDimensionObject) : base(parentDimensionObject)
    {
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Called when multiple tables are assigned to a dimension
    /// 1. it adds a stage table for each relation on dimensionBase view block, if columns exists on each table
    /// 2. add DWH columns for each field (ID and name; compound key if necessary)
    /// 3. it adds DataSourceID and CompanyID DWH columns (and adds DataSourceID and CompanyID to DimensionIndexKeyColumns - incremental)
    /// </summary>
    /// <param name="sourceColumn">Column the has added a table relation </param>
    internal void InitializeDimFromTablesUnion(SourceColumn sourceColumn)
    {
      if (sourceColumn.SourceRelation != null && sourceColumn.SourceRelation.RelationType == EnumSourceRelationType.OneToMany)
      {
        //company | datasource
        DwhColumnObject dataSourceIdDwhColumnObject = this.AddDataSourceToDwhColumns(),
                        companyDwhColumnObject = this.AddCompanyToDwhColumns();

        // This is checked once across all related tables. If even one table has no description
        // column, no table gets description columns, so every block of the union yields the same
        // column set.
        var anyTableWithoutDescription = sourceColumn.SourceRelation.RelationTables.Any(t => t.RelatedTable != null && !t.RelatedTable.Columns.Any(x => x.IsDescription));

        foreach (var option in sourceColumn.SourceRelation.RelationTables)
        {
          // A relation table with no related table or with either relationship list null gets no
          // block and contributes nothing to the union.
          if (option.RelatedTable != null && option.RelatedFieldRelationships != null && option.FixedFieldRelationships != null)
          {
            /*---------------------- BLOCK ----------------------*/
            DwhViewBlockObject block = this.AddNewBlock();

            /*------------------ MAIN STAGE TABLE... ------------------*/
            StageTableObject stageTable = block.AddMainStageTableToBlockForDimensionFromTablesUnion(option.RelatedTable, this.DwhObjectType, this.Parent.GetDecimalPrecisionFromInstance());

            //... update subset of columns to fulfill all block's needs 
            //firstly we have columns from relation conditions

            foreach (RelationCondition<SourceColumn, SourceColumn> relatedFieldCondition in option.RelatedFieldRelationships)
            {
              //stage column must be found in table
              StageColumnObject stageColumn = stageTable.Columns.FirstOrDefault(x => x.SourceColumn == relatedFieldCondition.RelationColumn);
              if (stageColumn != null)
              {
                stageColumn.Use = true;
                stageColumn.UseOnAnalysis = true;
                stageColumn.IsLocked = true;
              }

              //table::[column]
              string dimColumnName = Utils.GenerateDwhColumnNameTablesUnion(relatedFieldCondition.Column);

              //Add new column to DWH (if not exists by name) or area
              DwhColumnObject dimensionColumn = DwhColumns.FirstOrDefault(x => x.ColumnName == dimColumnName);
              if (dimensionColumn == null)
              {
                dimensionColumn = new DwhColumnObject(dimColumnName);
                dimensionColumn.ColumnDataType = Utils.GetSqlDataType(relatedFieldCondition.Column, this.Parent.GetDecimalPrecisionFromInstance());
                this.DwhColumns.Add(dimensionColumn);
                DimensionAttributeObject dimAttribute = new DimensionAttributeObject(this.ParentDim, dimensionColumn, true);
                dimAttribute.BI4Name = Utils.ClearInvalidSSASCharacters(relatedFieldCondition.ColumnName);
                this.ParentDim.AddDimensionAttributeObject(dimAttribute, true);
              }

              // Add relation column to dwh column
              if (stageColumn != null)
                dimensionColumn.AddStageColumn(stageColumn);

              //Add new dwh key column to all union dimensions unique identification
              this.AddColumnToDimIndexKeyColumns(dimensionColumn);

              //Add fields with description
              if(!anyTableWithoutDescription)
              {
                // we have all descriptions captures by one query join. not by state of each description generated column on the table
                var descriptionStageColumns = stageTable.Columns.Where(x => x.SourceColumn != null && x.SourceColumn.GetType() == typeof(SourceColumn) && (x.SourceColumn as SourceColumn).IsDescription);
                if (descriptionStageColumns != null && descriptionStageColumns.Count() > 0)
                {
                  // When a table has several description columns, the one with the lowest source
                  // column ID is used, so the choice does not change between runs.
                  var stageDescColumn = descriptionStageColumns.OrderBy(x => x.SourceColumn.ID).First();
                  string colDescName = sourceColumn.Name.Replace(" ", "") + "Desc";
                  stageDescColumn.Use = true;
                  stageDescColumn.UseOnAnalysis = true;
                  stageDescColumn.IsLocked = true;

                  // this column will be used when we generate dwh so we should update its case sensitivity physical name also
                  string idColumn = stageColumn == null || stageColumn.SourceColumn == null || (stageColumn.SourceColumn as SourceColumn).MergedColumn == null ? dimColumnName : (stageColumn.SourceColumn as SourceColumn).MergedColumn.ColumnNameStage;
                  string descColumn = stageDescColumn.SourceColumn == null || (stageDescColumn.SourceColumn as SourceColumn).MergedColumn == null ? colDescName : (stageDescColumn.SourceColumn as SourceColumn).MergedColumn.ColumnNameStage;
                  // With id 'A1' and description 'Foo' this gives 'A1 - Foo'. An empty or null id
                  // gives 'N/A', and an empty or null description leaves just 'A1'.
                  stageDescColumn.CustomSqlViewExpression = $"ISNULL(NULLIF({stageTable.TableAliasQ()}.[{idColumn}], ''), 'N/A') + ISNULL(' - ' + NULLIF({stageTable.TableAliasQ()}.[{descColumn}], ''), '')";

                  //create
                  DwhColumnObject dimensionDescColumn = DwhColumns.FirstOrDefault(x => x.ColumnName == colDescName);
                  if (dimensionDescColumn == null)
                  {
                    dimensionDescColumn = new DwhColumnObject(colDescName);
                    dimensionDescColumn.ColumnDataType = "nvarchar(255)";
                    this.DwhColumns.Add(dimensionDescColumn);
                    DimensionAttributeObject relatedFieldDimension = new DimensionAttributeObject(this.ParentDim, dimensionDescColumn, true);
                    this.ParentDim.AddDimensionAttributeObject(relatedFieldDimension, true);
                    relatedFieldDimension.BI4Name = Utils.ClearInvalidSSASCharacters(sourceColumn.Name + " Desc");
                  }
                  dimensionDescColumn.AddStageColumn(stageDescColumn);
                }
              }
              
            }

            //secondly relation table with needed system columns
            var fixedFieldRelationship = option.FixedFieldRelationships.FirstOrDefault();
            if(fixedFieldRelationship != null)
            {
              StageColumnObject additionalColumn = new StageColumnObject(fixedFieldRelationship.RelationColumnName);
              // The relation column name is emitted as the SQL expression itself, so it must be a
              // valid column reference in the stage view.
              additionalColumn.CustomSqlViewExpression = fixedFieldRelationship.RelationColumnName;
              additionalColumn.Use = true;
              additionalColumn.UseOnAnalysis = true;
              additionalColumn.IsLocked = true;
              stageTable.AddColumn(additionalColumn);

              string additionalDimColumnName = Utils.GenerateDwhAditionalColumnNameTablesUnion(fixedFieldRelationship.Column);
              DwhColumnObject additionalDimensionColumn = DwhColumns.FirstOrDefault(x => x.ColumnName == additionalDimColumnName);
              if (additionalDimensionColumn == null)
              {
                additionalDimensionColumn = new DwhColumnObject(additionalDimColumnName);
                // This holds the fixed relation value as an int key, added to the unique key, and
                // its attribute is hidden from browsing.
                additionalDimensionColumn.ColumnDataType = "int";
                this.DwhColumns.Add(additionalDimensionColumn);
                DimensionAttributeObject relatedFieldDimension = new DimensionAttributeObject(this.ParentDim, additionalDimensionColumn, true);
                relatedFieldDimension.BI4Name = Utils.ClearInvalidSSASCharacters(fixedFieldRelationship.ColumnName + " No");
                relatedFieldDimension.AttributeHierarchyVisible = false;
                this.ParentDim.AddDimensionAttributeObject(relatedFieldDimension, true);
              }

              // bind data column value
              additionalDimensionColumn.AddStageColumn(additionalColumn);
              this.AddColumnToDimIndexKeyColumns(additionalDimensionColumn);

              // bind description
              StageColumnObject additionalDescriptionColumn = new StageColumnObject(option.RelatedTableName);
              // The table name is emitted as a quoted SQL literal, so each row carries the name of
              // the table it came from as its description.
              additionalDescriptionColumn.CustomSqlViewExpression = "'" + option.RelatedTableName + "'"; 
              additionalDescriptionColumn.Use = true;
              additionalDescriptionColumn.UseOnAnalysis = true;
              additionalDescriptionColumn.IsLocked = true;
              stageTable.AddColumn(additionalDescriptionColumn);

              // The description column name is the relationship column name with spaces removed,
              // so 'Source Type' becomes 'SourceType'.
              string additionalDimColumnDescriptionName = fixedFieldRelationship.ColumnName.Trim().Replace(" ", "");
              DwhColumnObject additionalDescriptionDimensionColumn = DwhColumns.FirstOrDefault(x => x.ColumnName == additionalDimColumnDescriptionName);
              if (additionalDescriptionDimensionColumn == null)
              {
                additionalDescriptionDimensionColumn = new DwhColumnObject(additionalDimColumnDescriptionName);
                additionalDescriptionDimensionColumn.ColumnDataType = "nvarchar(255)";
                this.DwhColumns.Add(additionalDescriptionDimensionColumn);
                DimensionAttributeObject relatedFieldDimension = new DimensionAttributeObject(this.ParentDim, additionalDescriptionDimensionColumn, true);
                relatedFieldDimension.BI4Name = Utils.ClearInvalidSSASCharacters(fixedFieldRelationship.ColumnName);
                this.ParentDim.AddDimensionAttributeObject(relatedFieldDimension, true);
              }
              additionalDescriptionDimensionColumn.AddStageColumn(additionalDescriptionColumn);
            }

            //companyid
            var sscolcompany = stageTable.Columns.FirstOrDefault(x => x.Name == "CompanyID");
            if (sscolcompany != null)
            {
              sscolcompany.Use = true;
              sscolcompany.UseOnAnalysis = true;
              companyDwhColumnObject.AddStageColumn(sscolcompany);
            }

            // datasource
            var ssoldatasource = stageTable.Columns.FirstOrDefault(x => x.Name == "DataSourceID");
            if (ssoldatasource != null)
            {
              ssoldatasource.Use = true;
              ssoldatasource.UseOnAnalysis = true;
              dataSourceIdDwhColumnObject.AddStageColumn(ssoldatasource);
            }
          }
        }

        //companyid
        if (companyDwhColumnObject.StageColumns.Any())
          DwhColumns.Add(companyDwhColumnObject);
        //datasourceid
        if (dataSourceIdDwhColumnObject.StageColumns.Any())
          DwhColumns.Add(dataSourceIdDwhColumnObject);

        // This runs after every stage column is bound, so varchar widths can be set from all the
        // tables feeding each column.
        RefreshVarcharColumnDataTypes();

        // This must follow the additions above so the key only takes the company and data source
        // columns that were actually added.
        AddCompanyIdDataSourceIdToDimensionIndexKeyColumns();
      }
    }

    /// <summary>
    /// Regenerate stage table and columns from source table and columns
    /// </summary>
    /// <returns>
    /// True if ok
    /// False if error
    /// </returns>
    /// 
    public override bool SetStageTableObjectsAfterDeserialization()
    {
      // Blocks are walked from last to first because a missing main table removes its whole block
      // by index, and this keeps the indexes of the blocks not yet visited valid.
      for (int blockIndex = this.ViewBlocks.Count - 1; blockIndex >= 0; blockIndex--)
      {

        var block = this.ViewBlocks[blockIndex];
        for (int stageTableIndex = block.Stage.Tables.Count - 1; stageTableIndex >= 0; stageTableIndex--)
        {
          var stageTypeOfTable = block.Stage.Tables[stageTableIndex].GetType();
          // tables merge not implemented
          if (stageTypeOfTable == typeof(StageTableObject))
          {
            StageTableObject stageTable = block.Stage.Tables[stageTableIndex] as StageTableObject;
            // Only Nav source tables are rebound. Stage tables of other source types are left
            // untouched.
            if(stageTable.SourceTable.SourceType == SourceType.Nav) // we do not support other types for dim from tables union
            {
              // Source tables are matched by name against the current data source, whose tables
              // must already be refreshed.
              var sourceTable = this.DataSource.SourceTables.FirstOrDefault(s => s.Name == stageTable.SourceTable.Name); // source tables are previously refreshed
              if (sourceTable != null)
              {
                stageTable.SourceTable = sourceTable;

                // Columns are walked backwards because a column missing from the source is removed
                // with RemoveAt(i) inside the loop.
                for (int i = stageTable.Columns.Count - 1; i >= 0; i--)
                {
                  StageColumnObject stageColumn = stageTable.Columns[i];
                  // System columns and columns added with only a custom SQL expression (data
                  // source, company, fixed relation value, table name) have no source column to
                  // match, so they are kept as they are.
                  if (stageColumn.IsSystem || stageColumn.SourceColumn == null)
                    continue;

                  // Matching is by ID, not by name, so a column renamed in the source stays bound
                  // to the same stage column.
                  var sourceColumn = sourceTable.Columns.FirstOrDefault(col => col.ID == stageColumn.ID);
                  if (sourceColumn != null)
                  {
                    stageColumn.SourceColumn = sourceColumn;
                    stageColumn.DataType = sourceColumn.GetSqlDataTypeForDimAttribute(this.Parent.GetDecimalPrecisionFromInstance());
                  }
                  else
                  {
                    // should not delete the used column. it could be removed from source after creating the dimension
                    // this is valid for dim from tables union
                    DwhColumnObject dwhCol = DwhColumns.Find(x => x.StageColumns != null && x.StageColumns.Contains(stageColumn));
                    if(dwhCol != null)
                    {
                      dwhCol.StageColumns.Remove(stageColumn);
                      stageTable.Columns.RemoveAt(i);

                      // Once a DWH column has lost its last stage column, nothing feeds it in any
                      // block, so its cube attribute and the column itself are dropped.
                      if(dwhCol.StageColumns.Count == 0)
                      {
                        DimensionAttributeObject dimAttribute = ParentDim.DimensionAttributes.FirstOrDefault(x => x.DwhColumn == dwhCol);
                        if (dimAttribute != null)
                          ParentDim.RemoveDimensionAttributeObject(dimAttribute, false);
                        DwhColumns.Remove(dwhCol);
                      }
                    }
                  }
                }

                // Source columns with no stage column yet are those added to the source after the
                // json was saved. This relies on the matched stage columns above already pointing
                // at these same source column instances.
                IEnumerable<SourceColumn> columnsToAdd = sourceTable.Columns.Except(stageTable.Columns.Select(x => x.SourceColumn as SourceColumn));
                if (columnsToAdd != null)
                {
                  foreach (SourceColumn columnToAdd in columnsToAdd) // added columns after json was generated
                  {
                    StageColumnObject stageColumn = new StageColumnObject(columnToAdd);
                    stageColumn.DataType = columnToAdd.GetSqlDataTypeForDimAttribute(this.Parent.GetDecimalPrecisionFromInstance());
                    stageTable.AddColumn(stageColumn);
                  }
                }
              }
              else
              {
                // if table does not exist remove table by stage
                if (stageTable.IsMainTable) // we need to remove whole block
                {
                  // Without its main table a block has no base to join to, so the whole block
                  // goes. A dimension left with no blocks cannot be built, so that case throws.
                  ViewBlocks.RemoveAt(blockIndex);
                  if (ViewBlocks.Count == 0)
                    throw new NullReferenceException("No block on dimension!");
                }
                else // remove one table from block(should be join with relation on dimensionbase view block)
                {
                  // delete stage table
                  block.Stage.RemoveTable(stageTable);
                  // delete relationship
                  block.Stage.RemoveTableFromRelations(stageTable);

                  // delete columns from relation table
                  foreach (DwhColumnObject dwhColumn in DwhColumns.Where(c => !c.IsIdentity && c.StageColumns != null)) // actual dwh ssas column will be deleted on compare
                  {
                    StageColumnObject existingStageCol = dwhColumn.StageColumns.Find(x => x.Parent == stageTable);
                    if (existingStageCol != null)
                      dwhColumn.StageColumns.Remove(existingStageCol);
                  }
                }
              }
            }
          }
        }
      }

      RefreshVarcharColumnDataTypes();

      return true;
    }
    #endregion
  }
}
