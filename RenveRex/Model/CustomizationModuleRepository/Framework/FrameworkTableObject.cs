/*
 * Models a framework table in the warehouse customization model, built from the stage tables and
 * extra "other" columns of its base object. InitSourceFwTable or SetDeployedSourceTable fills
 * SourceFrameworkTable with one source column per used stage column and per other column, and
 * AddOtherDwhColumn and RemoveOtherDwhColumn keep that table in step afterwards. Rebuild turns the
 * stage into three column lists (table, insert-select and view columns) and then rebuilds the
 * stage from the view list. After a JSON load, SetObjectAfterDeserialization rebinds stage tables
 * and columns to the live data source. SaveTableScripts writes a TAC file and table scripts from
 * the built lists.
 */
using System.Linq;
using System.Xml.Serialization;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Framework
{
    public class FrameworkTableObject : DatawarehouseObjectBase
    {
        /// <summary>
        /// Excluded from JSON, so after deserialization it stays null until InitSourceFwTable or
        /// SetDeployedSourceTable sets it. Until then the null-conditional calls on it add or
        /// remove nothing.
        /// </summary>
        [JsonIgnore]
        public SourceFrameworkTable SourceFrameworkTable { get; set; }

        public FrameworkTableObject(Enums.DwhObjectType dwhObjectType) : base(dwhObjectType)
        {
        }

        /// <summary>
        /// Reuses an already deployed source table, dropping its columns and indexes and rebuilding
        /// them from the current stage, so anything added to it elsewhere is lost. Only stage
        /// columns with Use set contribute, each named by GenerateFactColumnName. Other columns go
        /// through AddOtherDwhColumn so their SourceColumn links to the new table.
        /// </summary>
        public void SetDeployedSourceTable(SourceFrameworkTable fwTable)
        {
            fwTable.Columns.Clear();
            fwTable.Indexes.Clear();
            SourceFrameworkTable = fwTable;
            foreach (var stageTableObject in Stage.Tables)
            {
                foreach (var stageColumn in stageTableObject.Columns.Where(x => x.Use))
                {
                    string sColumnName = Utils.GenerateFactColumnName(stageColumn);
                    SourceFrameworkTable?.AddFrameworkSourceColumn(sColumnName, stageColumn.DataType, true);
                }
            }

            foreach (var otherColumn in OtherColumnObjects)
            {
                AddOtherDwhColumn(otherColumn);
            }
        }

        /// <summary>
        /// Fills columns the same way as SetDeployedSourceTable, but on a fresh table named
        /// DWHTableName with source type Framework_Help. That table is returned and also kept in
        /// SourceFrameworkTable.
        /// </summary>
        public SourceFrameworkTable InitSourceFwTable()
        {
            var sType = Enums.SourceType.Framework_Help;
            SourceFrameworkTable = new SourceFrameworkTable(DWHTableName, sType);
            foreach (var stageTableObject in Stage.Tables)
            {
                foreach (var stageColumn in stageTableObject.Columns.Where(x => x.Use))
                {
                    string sColumnName = Utils.GenerateFactColumnName(stageColumn);
                    SourceFrameworkTable?.AddFrameworkSourceColumn(sColumnName, stageColumn.DataType, true);
                }
            }

            foreach (var otherColumn in OtherColumnObjects)
            {
                AddOtherDwhColumn(otherColumn);
            }

            return SourceFrameworkTable;
        }

        /// <summary>
        /// Order matters here: the lists are cleared first so BuildColumns starts empty, and the
        /// stage rebuild reads the DwhViewColumns just built.
        /// </summary>
        public void Rebuild(string decimalPrecisionFact)
        {
            ClearAllDwhColumns();
            BuildColumns(decimalPrecisionFact);
            Stage.Rebuild(DwhViewColumns, Utils.GenerateWizardStageIndexMainPrefix(this));
        }

        /// <summary>
        /// Reattaches stage tables deserialized from JSON to the matching tables in dataSource,
        /// refreshing column types with the instance's DecimalPrecisionFact. Returns false as soon
        /// as the main table has no match, and tables and columns handled before that point stay
        /// changed. Returns true otherwise, including when Stage or its table list is null.
        /// </summary>
        public virtual bool SetObjectAfterDeserialization(DataSource4Customization dataSource)
        {
            if (Stage != null && Stage.Tables != null)
            {
                // Walks backwards so that, when a call below removes the current table or column,
                // the entries still to be visited keep their indexes.
                for (int i = Stage.Tables.Count - 1; i >= 0; --i)
                {
                    var stageTableObject = Stage.Tables[i];
                    if (stageTableObject.SourceTable.SourceType == Enums.SourceType.Ax) // Source Table Ax
                    {
                        // Ax tables match by name with spaces removed and case ignored, so "Sales
                        // Line" matches "salesline", and the first match wins.
                        var sourceTable = dataSource.SourceTables.FirstOrDefault(s =>
                            s.Name.Replace(" ", "").ToLowerInvariant() ==
                            stageTableObject.SourceTable.Name.Replace(" ", "").ToLowerInvariant());

                        if (sourceTable != null)
                        {
                            stageTableObject.SourceTable = sourceTable;
                            for (int j = stageTableObject.Columns.Count - 1; j >= 0; --j)
                            {
                                var stageColumnObject = stageTableObject.Columns[j];
                                // These three columns are left exactly as deserialized. Every
                                // other column must find its source column or it is removed.
                                if (stageColumnObject.Name == "StageTimestamp" || stageColumnObject.Name == "DataSourceID" || stageColumnObject.Name == "CompanyID")
                                {
                                }
                                else
                                {
                                    //only source columns
                                    var sourceColumn = stageColumnObject.SourceColumn != null ? sourceTable.Columns.FirstOrDefault(c => c.Name.Replace(" ", "").ToLowerInvariant() == stageColumnObject.SourceColumn.Name.Replace(" ", "").ToLowerInvariant()) : null;

                                    // The lookup uses the same space- and case-insensitive match.
                                    // A stage column without a SourceColumn gets null here and is
                                    // removed like an unmatched one.
                                    if (sourceColumn != null)
                                    {
                                        // Before the swap, an Ax source column gets the matched
                                        // table's ID as ParentTableId. The stage column then takes
                                        // the live column, its SQL type at the instance precision,
                                        // and the live column's exact spelling of the name.
                                        if (stageColumnObject.SourceColumn.SourceType == Enums.SourceType.Ax)
                                            (stageColumnObject.SourceColumn as SourceColumn).ParentTableId =
                                                sourceTable.ID;
                                        stageColumnObject.SourceColumn = sourceColumn;
                                        stageColumnObject.DataType = Utils.GetSqlDataType(sourceColumn,
                                            dataSource.Instance.DecimalPrecisionFact);
                                        stageColumnObject.Name = sourceColumn.Name;
                                    }
                                    else
                                    {
                                        Stage.RemoveStageColumn(stageColumnObject);
                                    }
                                }

                            }

                            //source columns what we dont have in stage
                            var columnsNotInStage = sourceTable.Columns.Except(stageTableObject.Columns.Select(x => x.SourceColumn as SourceColumn));
                            // Source columns that no remaining stage column refers to, compared
                            // with the default equality of the column objects, each get a new
                            // stage column.
                            if (columnsNotInStage != null)
                            {
                                foreach (var scol in columnsNotInStage)
                                {
                                    //add Stage column for every missing Source Column
                                    var newCol = new StageColumnObject(scol);
                                    // Double and real source types become measures, and every
                                    // other type, including decimal, becomes a dimension.
                                    newCol.ObjectType = (scol.DataTypeName.ToLowerInvariant() == "double" || scol.DataTypeName.ToLowerInvariant() == "real") ? Enums.StageColumnObjectType.Measure : Enums.StageColumnObjectType.Dimension;
                                    newCol.DataType = Utils.GetSqlDataType(scol, dataSource.Instance.DecimalPrecisionFact);
                                    stageTableObject.AddColumn(newCol);
                                }
                            }
                        }
                        else
                        {
                            //missing sourceTable in deploy script -  cant be set
                            if (stageTableObject.IsMainTable)
                            {
                                // A missing main table makes the whole restore fail, while a
                                // missing related table is dropped together with its relations.
                                return false;
                            }
                            else
                            {
                                RemoveTable((StageTableObject)stageTableObject);
                            }
                        }
                    }
                    else if (stageTableObject.SourceTable.SourceType == Enums.SourceType.Framework_Help ||
                             stageTableObject.SourceTable.SourceType == Enums.SourceType.Framework_Setup ||
                             stageTableObject.SourceTable.SourceType == Enums.SourceType.Framework_Dim ||
                             stageTableObject.SourceTable.SourceType == Enums.SourceType.Framework_Fact ||
                             stageTableObject.SourceTable.SourceType == Enums.SourceType.Framework_Metadata ||
                             stageTableObject.SourceTable.SourceType == Enums.SourceType.Framework_Other) // Source Table Framework
                    {
                        // Framework tables match on FullTableName exactly, with no space removal
                        // or case folding, unlike the Ax branch.
                        var fwsourceTable = dataSource.FrameworkTables.FirstOrDefault(s => s.FullTableName == (stageTableObject.SourceTable as SourceFrameworkTable).FullTableName);
                        if (fwsourceTable != null)
                        {
                            stageTableObject.SourceTable = fwsourceTable;
                            for (int j = stageTableObject.Columns.Count - 1; j >= 0; --j)
                            {
                                var stageColumnObject = stageTableObject.Columns[j];
                                // Columns match by exact name and, unlike the Ax branch, no column
                                // is exempt from removal.
                                var sourceColumn =
                                    fwsourceTable.Columns.FirstOrDefault(c => c.Name == stageColumnObject.SourceColumn.Name);
                                if (sourceColumn != null)
                                {
                                    stageColumnObject.SourceColumn = sourceColumn;
                                    // Numeric and decimal types keep their kind but take the
                                    // instance's DecimalPrecisionFact text as their precision. So
                                    // "numeric(18,2)" becomes "numeric(" followed by that text and
                                    // ")", and other type names are copied unchanged.
                                    if (sourceColumn.DataTypeName.StartsWith("numeric"))
                                        stageColumnObject.DataType =
                                            $"numeric({dataSource.Instance.DecimalPrecisionFact})";
                                    else if (sourceColumn.DataTypeName.StartsWith("decimal"))
                                        stageColumnObject.DataType =
                                            $"decimal({dataSource.Instance.DecimalPrecisionFact})";
                                    else
                                        stageColumnObject.DataType = sourceColumn.DataTypeName;
                                }
                                else
                                {
                                    Stage.RemoveStageColumn(stageColumnObject);
                                }
                            }

                            //source columns what we dont have in stage
                            var columnsNotInStage = fwsourceTable.Columns.Where(c => stageTableObject.Columns.Select(x => x.SourceColumn).All(col => col.Name != c.Name));
                            if (columnsNotInStage != null)
                            {
                                foreach (var scol in columnsNotInStage)
                                {
                                    //add Stage column for every missing Source Column

                                    var newCol = new StageColumnObject(scol, Enums.DwhObjectType.Fact);
                                    // New columns are created for the Fact object type and follow
                                    // the same precision rule as above.
                                    if (scol.DataTypeName.StartsWith("numeric")) newCol.DataType = $"numeric({dataSource.Instance.DecimalPrecisionFact})";
                                    else if (scol.DataTypeName.StartsWith("decimal")) newCol.DataType = $"decimal({dataSource.Instance.DecimalPrecisionFact})";
                                    else newCol.DataType = scol.DataTypeName;
                                    stageTableObject.AddColumn(newCol);
                                }
                            }
                        }
                        else
                        {
                            //missing sourceTable in deploy script -  cant be set
                            if (stageTableObject.IsMainTable)
                            {
                                return false;
                            }
                            else
                            {
                                RemoveTable((StageTableObject)stageTableObject);
                            }
                        }
                    }
                    else // Other Source Type
                    {

                    }
                }
            }

            // Tables of any other source type are left untouched.
            return true;
        }

        public void RemoveTable(StageTableObject stageTableObject)
        {
            Stage?.RemoveTable(stageTableObject);
            Stage.RemoveTableFromRelations(stageTableObject);
        }

        /// <summary>
        /// Adds a source table to the stage as a Help table and returns the new stage table.
        /// Returns null when the source is none of the three handled types; types are compared
        /// exactly, so subclasses also give null. For a plain SourceTable with a selected stage
        /// table also backed by a SourceTable, a related link is added when either table's
        /// relations name the other.
        /// </summary>
        public StageTableObject AddTable(SourceObjectBase sourceTable, string decimalPrecision, StageTableObject selectedStageTable = null)
        {
            StageTableObject newStageTable = null;
            if (sourceTable.GetType() == typeof(SourceTable))
            {
                
                SourceTable sTotalParent = sourceTable as SourceTable;
                newStageTable = Stage.AddTableToStage(sTotalParent, Enums.DwhObjectType.Help, decimalPrecision);
                if (Stage.Tables.Count > 0 && sTotalParent != null &&  selectedStageTable != null && selectedStageTable.SourceTable != null && selectedStageTable.SourceTable.GetType() == typeof(SourceTable))
                {
                    if ((selectedStageTable.SourceTable as SourceTable).IsTableInTableRelations(sTotalParent))
                    {
                        newStageTable.AddRelatedTableWithConditions(selectedStageTable);
                    }
                    else if (sTotalParent.IsTableRelatedTo(selectedStageTable.ID))
                    {
                        newStageTable.AddRelatedTableWithConditions(selectedStageTable);
                    }
                }
            }
            else if (sourceTable.GetType() == typeof(SourceFrameworkTable))
            {
                SourceFrameworkTable sTotalParent = sourceTable as SourceFrameworkTable;
                newStageTable = Stage.AddTableToStage(sTotalParent, Enums.DwhObjectType.Help, decimalPrecision);
            }
            else if (sourceTable.GetType() == typeof(SourcePbiDatamartTable))
            {
                SourcePbiDatamartTable sTotalParent = sourceTable as SourcePbiDatamartTable;
                newStageTable = Stage.AddTableToStage(sTotalParent, Enums.DwhObjectType.Help, decimalPrecision);
            }

            return newStageTable;
        }

        /// <summary>
        /// After the base handling, the column is registered on SourceFrameworkTable under its fact
        /// column name, and the returned source column is stored on the other column. With no
        /// SourceFrameworkTable, that source column becomes null.
        /// </summary>
        public override void AddOtherDwhColumn(StageColumnObject otherDwhColumnObject)
        {
            base.AddOtherDwhColumn(otherDwhColumnObject);
            string columnName = Utils.GenerateFactColumnName(otherDwhColumnObject);
            otherDwhColumnObject.SourceColumn = SourceFrameworkTable?.AddFrameworkSourceColumn(columnName, otherDwhColumnObject.DataType, true);
        }

        /// <summary>
        /// Clearing CustomSqlViewExpression also keeps the column out of BuildColumns, which only
        /// takes other columns that have one.
        /// </summary>
        public override void RemoveOtherDwhColumn(StageColumnObject otherDwhColumnObject)
        {
            base.RemoveOtherDwhColumn(otherDwhColumnObject);
            string columnName = Utils.GenerateFactColumnName(otherDwhColumnObject);
            otherDwhColumnObject.CustomSqlViewExpression = null;
            SourceFrameworkTable?.RemoveFrameworkSourceColumn(columnName);
        }

        /// <summary>
        /// Appends to DwhColumns, DwhInsertSelectColumns and DwhViewColumns without clearing them,
        /// so Rebuild clears them first.
        /// </summary>
        protected void BuildColumns(string decimalPrecisionFact)
        {
            var mainTable = Stage.MainTable;
            if (mainTable != null)
            {
                // System columns of the main table that have no source column come first, copied
                // into all three lists under their name with spaces removed.
                foreach (StageColumnObject skCol in mainTable.Columns.Where(col => col.SourceColumn == null && col.IsSystem))
                {
                    var colName = skCol.Name.Replace(" ", "").Trim();
                    DwhColumns.Add(new DwhColumnObject(skCol, false));
                    DwhViewColumns.Add(new ViewColumn(skCol, Enums.DwhObjectType.Fact, false));
                    DwhInsertSelectColumns.Add(new ViewColumn(Enums.DwhObjectType.Fact, colName, colName, skCol.Parent.TableAliasQ() ?? "", false));
                }
            }
            foreach (StageTableObject table in Stage.Tables) // all main and relation table columns
            {
                // Only used columns backed by a source are taken. Table and insert-select entries
                // are skipped when an entry with the generated fact column name already exists, so
                // the earlier table wins a name clash. View entries are deduplicated by stage
                // column instead.
                foreach (StageColumnObject stgCol in table.Columns.Where(x => x.SourceColumn != null && x.Use))
                {
                    var colName = Utils.GenerateFactColumnName(stgCol);
                    if (!DwhColumns.Any(x => x.ColumnName == colName))
                        DwhColumns.Add(new DwhColumnObject(stgCol, colName, stgCol.DataType, false));
                    if (!DwhInsertSelectColumns.Any(x => x.ColumnName == colName))
                        DwhInsertSelectColumns.Add(new ViewColumn(Enums.DwhObjectType.Fact, Utils.GenerateFactViewColumnName(stgCol), stgCol.Name, stgCol.Parent.TableAliasQ() ?? "",false));
                    if (!DwhViewColumns.Any(x => x.StageColumn == stgCol))
                    {
                        // A custom SQL expression takes priority, and datetime columns without one
                        // get the default datetime expression.
                        var newVcolumn = new ViewColumn(stgCol, Enums.DwhObjectType.Fact,
                            Utils.GenerateFactViewColumnName(stgCol), false);
                        //add custom column expression in sql
                        if (!string.IsNullOrWhiteSpace(stgCol.CustomSqlViewExpression))
                            newVcolumn.CreateCustomExpression(stgCol.CustomSqlViewExpression);
                        else if (stgCol.DataType.ToLowerInvariant() == "datetime")
                            newVcolumn.CreateDefaultDateTimeExpression();
                        DwhViewColumns.Add(newVcolumn);
                    }
                }

            }

            if (OtherColumnObjects != null)
            {
                // Only other columns with a custom SQL expression reach the warehouse, named by
                // their fact view column name. Their insert-select entry uses the column name with
                // spaces removed and carries the same expression.
                foreach (StageColumnObject otherColumn in OtherColumnObjects.Where(x => x.CustomSqlViewExpression != null))
                {
                    var colName = Utils.GenerateFactViewColumnName(otherColumn);
                    if (!DwhColumns.Any(x => x.ColumnName == colName))
                        DwhColumns.Add(new DwhColumnObject(otherColumn, colName, otherColumn.DataType, false));
                    if (!DwhInsertSelectColumns.Any(x => x.ColumnName == colName))
                    {
                        var colInsertSel = new ViewColumn(Enums.DwhObjectType.Fact, otherColumn.Name.Replace(" ", ""),
                            Utils.GenerateFactViewColumnName(otherColumn),"", false);
                        DwhInsertSelectColumns.Add(colInsertSel);
                        if (otherColumn.CustomSqlViewExpression != null)
                            colInsertSel.CreateCustomExpression(otherColumn.CustomSqlViewExpression);
                    }

                    var dwhv = new ViewColumn(otherColumn, Enums.DwhObjectType.Fact, colName, false);
                    if (otherColumn.CustomSqlViewExpression != null)
                        dwhv.CreateCustomExpression(otherColumn.CustomSqlViewExpression);
                    DwhViewColumns.Add(dwhv);
                }
            }
        }

        public void SaveTableScripts(string tableScriptsFolder, string factTacFolder)
        {
            // The TAC name is the folder, a backslash, the description of DwhObjectType, an
            // underscore and DWHTableName. For example, folder "tac" and table "Orders" give
            // "tac\<description>_Orders.tac".
            var tacFileName = factTacFolder + "\\" + Model.Enums.Enums.EnumDesc(DwhObjectType) + "_" + DWHTableName +
                           ".tac";
            // Exports the current DwhViewColumns, so the file reflects the columns built by the
            // last Rebuild.
            Stage.ExportTAC(DwhViewColumns, tacFileName);

            // The help table script set is used for every framework table, whatever its
            // DwhObjectType.
            var scripts = new Scripts.HelpTableScripts(this);

            //Save Scripts
            scripts.GenerateAndSaveScripts(tableScriptsFolder);
        }
    }
}
