/*
 * Loads warehouse and cube metadata into in-memory lists that the cube wizard uses to find tables,
 * columns, relations, dimensions and cubes. Load first copies the instance's merged tables, then
 * opens one warehouse connection and reads metadata rows from a staging table in a fixed order.
 * Each read picks one kind of row by its Profile number and hangs the results on the SourceTable
 * objects created by the first read. Existing dimensions come from the warehouse 'dim' schema and
 * are matched to Analysis Services dimensions. LoadExistingCubes is separate and keeps each
 * deployed cube as serialized XML, which GetExistingCube turns back into a Cube object on request.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.AnalysisServices;
using System.Windows;
using RenveRex.Model;
using RenveRex.Model.Nav;
using RenveRex.Model.Interface;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using RenveRex.Data;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    /// <summary>
    /// Keeps its lists public and mutable so the wizard's object types, which are all constructed
    /// with this instance, can query them; each loader reports failure with a message box instead
    /// of throwing, so callers get whatever was read before the error.
    /// </summary>
    public class DataSource
    {
        private RalreTo Instance;
        private IConnector Connector;

        /// <summary>
        /// Every metadata query reads from this staging table; the Profile column in it selects the
        /// kind of row: 1 tables and columns, 2 translations, 3 option values, 5 indexes, 6
        /// dimensions, 7 relations.
        /// </summary>
        private string TableName = "stage.[NAVmetadataBI4]";
        /// <summary>
        /// Column list placed between SELECT and FROM in each Profile query, so every reader can
        /// look up any of these names no matter which kind of row it handles.
        /// </summary>
        private string query = " [ConditionText], [ConditionType],[ConditionValue],[Dimension],[Field],[FieldClass],[FieldisDescription],[FieldLen],[FieldName],[FieldType],[FieldTypeName],[KeyFieldSequenceNo],[KeyNo],[Language],[OptionInteger],[OptionText],[Profile],[RecID],[RelationField],[RelationTable],[Table],[TableName],[Translation],[HasValue]";
        /// <summary>
        /// Characters handed to ReplaceCharacters in GetMergedColumn, where each one becomes "_"
        /// before the name is compared with ColumnNameSQL.
        /// </summary>
        private string InvalidIdentifikators = "";
        /// <summary>
        /// Maps the Dimension value of a Profile 6 row to the ID of its source table;
        /// UpdateExistingDimensions looks it up by warehouse table name to link each dimension to a
        /// SourceTable.
        /// </summary>
        private Dictionary<string, int> StandardDimensions = new Dictionary<string, int>();

        /// <summary>
        /// Holds Clone results taken from Instance.MergedTableCollection;
        /// CreateMergedTablesCollection replaces the whole list, so references to an older list
        /// stay on the old copies.
        /// </summary>
        public List<MergedTable> MergedTables = new List<MergedTable>();
        /// <summary>
        /// Filled by GetTablesAndColumns; every later metadata reader only attaches data to tables
        /// already in this list and skips rows for unknown table IDs.
        /// </summary>
        public List<SourceTable> Tables = new List<SourceTable>();
        public List<DimensionObject> ExistingDimensions = new List<DimensionObject>();
        public List<CubeObject> ExistingCubes = new List<CubeObject>();
        /// <summary>
        /// Filled by GetAvailableLanguages, which appends without clearing, so calling it twice
        /// repeats entries.
        /// </summary>
        public List<int> AvailableLanguages = new List<int>();
        
        /// <summary>
        /// Both arguments may be null; the identifier characters are then left empty and every
        /// method that uses Instance or Connector will fail when called.
        /// </summary>
        public DataSource(RalreTo instance, IConnector connector)
        {
            Instance = instance;
            Connector = connector;
            
            if (!(Instance == null) && !(Connector == null))
            {                
                // Each data source is cast to NavDatabaseDataSource and overwrites the value, so
                // the last data source in the list decides which characters are replaced.
                foreach (DatabaseDataSource ds in Instance.DataSources)
                    InvalidIdentifikators = (ds as NavDatabaseDataSource).InvalidIdentificators;
            }
        }

        /// <summary>
        /// Returns null when no cube has this Name or when deserialization throws; Name is the cube
        /// ID, because LoadExistingCubes stores cube.ID in Name.
        /// </summary>
        public Cube GetExistingCube(string Name)
        {            
            string xaml = ExistingCubes.FirstOrDefault(x => x.Name == Name)?.AnalyticalCubeXAML;
            if (xaml == null) return null;

            // A fresh Cube is passed into Utils.Deserialize and the result is cast back with as,
            // so a result of another type also yields null.
            Cube cube = new Cube();            
            try
            {                
                using (StringReader sr = new StringReader(xaml))
                {
                    using (XmlReader reader = XmlReader.Create(sr))
                        cube = Utils.Deserialize(reader, cube) as Cube;                    
                }
            }
            catch (Exception) { return null; }
            return cube;
        }

        /// <summary>
        /// The list is cleared first, so a failed connection leaves it empty and an exception part
        /// way through leaves only the cubes read before it.
        /// </summary>
        public void LoadExistingCubes()
        {
            ExistingCubes.Clear();

            try
            {
                using (IAnalysisDatabaseConnector ac = Connector.GetAnalysisDatabaseConnector(Instance.AnalysisDataSource))
                {
                    // When Connect or GetDatabase fails, the method returns quietly with an empty
                    // list and shows no message.
                    if (ac.Connect(true))
                    {
                        Database AnalyticalDB = ac.GetDatabase();
                        if (AnalyticalDB != null)
                        {
                            //Get Cubes
                            foreach (Cube cube in AnalyticalDB.Cubes)
                            {
                                StringWriter sw = new StringWriter();
                                XmlWriterSettings settings = new XmlWriterSettings();
                                settings.Encoding = System.Text.Encoding.UTF8;
                                settings.Indent = true;
                                // Only sw1 receives the XML; the writer must be closed before
                                // ToString so the buffered output is flushed into it.
                                StringWriter sw1 = new StringWriter();
                                XmlWriter writer = XmlWriter.Create(sw1, settings);
                                Utils.Serialize(writer, cube, false);
                                writer.Close();
                                string xaml = sw1.ToString();
                                CubeObject newCube = new CubeObject(this);
                                // Name keeps the server ID, which GetExistingCube searches on, and
                                // BI4Name keeps the display name.
                                newCube.Name = cube.ID;
                                newCube.BI4Name = cube.Name;
                                newCube.IsCustom = false;
                                newCube.IsNew = false;
                                newCube.AnalyticalCubeXAML = xaml;
                                // Each measure group becomes a FactObject keyed by its ID; all of
                                // them are marked as not custom and not new because they already
                                // exist on the server.
                                foreach (MeasureGroup measureGroup in cube.MeasureGroups)
                                {
                                    FactObject newFact = new FactObject(measureGroup.ID, this);
                                    newFact.BI4Name = measureGroup.Name;
                                    newFact.IsCustom = false;
                                    newFact.IsNew = false;
                                    newCube.Facts.Add(newFact);
                                }
                                ExistingCubes.Add(newCube);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowMessage.ShowError("Nav Meta Data: Error loading Exsiting Cubes!", false, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Merged tables must be copied before LoadRelations, because GetTablesAndColumns links
        /// each new table and column to them; one exception aborts both steps and shows a single
        /// message.
        /// </summary>
        public void Load()
        {
            try
            {
                CreateMergedTablesCollection();
                LoadRelations();
            }
            catch (Exception e) { WindowMessage.ShowError("Error creating Merged Table Collection!", false, MessageBoxButton.OK); }
        }

        /// <summary>
        /// "cube" and "solution" map to fixed subfolders of InstancePath; every other type is
        /// upper-cased and resolved by FileHelper, so "dimension" is handed over as "DIMENSION".
        /// </summary>
        public string CustomFolder(string Type)
        {
            switch (Type)
            {
                case "cube":
                    return Path.Combine(Instance.InstancePath, "5 Development");
                case "solution":
                    return Path.Combine(Instance.InstancePath, "6 Wizard"); 
                default:
                    return FileHelper.GetFolderByModuleType(Type.ToUpper(), Instance.InstancePath);
            }
        }

        #region tables
        /// <summary>
        /// Copies only the ID, the stage name and a selected flag; CreateMergedTablesCollection
        /// fills the collections itself and then clears IsSelected again.
        /// </summary>
        public MergedTable SetMergedTableValues(MergedTable table2)
        {
            MergedTable table = new MergedTable() { TableID = table2.TableID, TableNameStage = table2.TableNameStage, IsSelected = true };
            return table;
        }

        /// <summary>
        /// Builds a working copy of each merged table so that selections made in the wizard don't
        /// change the instance's own objects.
        /// </summary>
        private void CreateMergedTablesCollection()
        {
            MergedTables = new List<MergedTable>();
            MergedTable mt;
            foreach (MergedTable table in Instance.MergedTableCollection)
            {
                mt = SetMergedTableValues(table);
                mt.DataSourceReferences = new List<DataSourceReference>();
                foreach (var reference in table.DataSourceReferences)
                {
                    mt.DataSourceReferences.Add(reference.Clone());
                }
                mt.StageIndex = new List<TableIndex>();
                // Custom stage indexes are left out of the copy, so only non-custom indexes reach
                // the wizard.
                foreach (var index in table.StageIndex.Where(x=>x.IsCustom == false))
                {
                    mt.StageIndex.Add(index.Clone());
                }
                mt.MergedColumns = new List<MergedColumn>();
                foreach (MergedColumn col in table.MergedColumns)
                {
                    mt.MergedColumns.Add(col.Clone());
                }
                // Columns start unselected whatever their state in the source collection.
                foreach (MergedColumn col in mt.MergedColumns) col.IsSelected = false;
                // A new list of the keys, so adding or removing a key here does not touch the
                // instance's list.
                mt.PrimaryKeys = new List<string>(table.PrimaryKeys);
                mt.IsSelected = false;
                MergedTables.Add(mt);
            }
        }

        /// <summary>
        /// Turns a source field name into its SQL column name and returns the first merged column
        /// whose ColumnNameSQL equals it exactly, or null when nothing matches or the table is
        /// null.
        /// </summary>
        public MergedColumn GetMergedColumn(MergedTable mt, string originalName)
        {
            if (mt == null) { return null; }

            string sqlName = originalName.ReplaceCharacters(InvalidIdentifikators, "_");
            var mergedColumn = mt.MergedColumns.Where(y => sqlName == y.ColumnNameSQL).FirstOrDefault();
            if (mergedColumn != null) return mergedColumn;
            
            return null;
        }

        /// <summary>
        /// Returns the first merged table with the given ID, or null; GetTablesAndColumns calls it
        /// for every new source table, so MergedTables must be built before then.
        /// </summary>
        public MergedTable GetMergedTable(int ID)
        {
            var mergedTable = MergedTables.Where(x => ID == x.TableID).FirstOrDefault();
            if (mergedTable != null) return mergedTable;

            return null;
        }
        #endregion

        #region Cubes
        /// <summary>
        /// Primary key relations never map to a dimension; a relation without a RelTable searches
        /// with table ID 0, and only dimensions whose TableRelation is set take part in the match.
        /// </summary>
        public DimensionObject GetExistingDimensionByTableRelation(TableRelation tableRelation)
        {
            if (tableRelation.Type == RelationType.PrimaryKey) return null;
            int sourceTableID = tableRelation.RelTable != null ? tableRelation.RelTable.RelTable.ID : 0;
            // Dimensions get a TableRelation only in UpdateExistingDimensions and only when their
            // warehouse table was found through StandardDimensions, so the others can never be
            // returned here.
            return ExistingDimensions.FirstOrDefault(x => x.TableRelation != null &&
                                                          x.TableRelation.RelTable.RelTable.ID == sourceTableID);
        } 

        public DimensionObject GetExistingDimensionByName(string Name)
        {
            return ExistingDimensions.Where(x => x.Name == Name).FirstOrDefault();
        }

        public DimensionObject GetExistingDimensionByBI4Name(string BI4Name)
        {
            return ExistingDimensions.Where(x => x.BI4Name == BI4Name).FirstOrDefault();
        } 
        #endregion

        #region Navision Queries
        /// <summary>
        /// Reads Profile 7 rows for company 1 and turns them into TableRelation objects; relations
        /// are assembled across consecutive rows, so the result depends on the order in which the
        /// reader returns them.
        /// </summary>
        public void GetTableRelations(IDataWarehouseConnector dwhConnector)
        {
            // These four values carry state from one row to the next: the relation still waiting
            // for a filter, the related table being described, and the table and column of the
            // last primary key relation.
            RelatedTable currenttable = null;
            TableRelation currentrelation = null;
            TableRelation currentPrimaryKeyRelation = null;
            int pkcolumnID = 0;
            int pktableID = 0;
            try
            {
                using (SqlCommand command = dwhConnector.GetCommand("SELECT " + query + " FROM " + TableName + " WHERE [Profile] = 7 AND [CompanyID] = 1"))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int tableID = int.Parse(reader.Data("Table"));
                            int columnID = int.Parse(reader.Data("Field"));

                            string conditionType = reader.Data("ConditionType");
                            string conditionValue = reader.Data("ConditionValue");

                            SourceTable table = Tables.Where(x => x.ID == tableID).FirstOrDefault();
                            // Rows are dropped when their table or column was not loaded by
                            // GetTablesAndColumns, and also when RelationTable is 0.
                            if (table == null) continue;

                            SourceColumn column = table.Columns.Where(x => x.ID == columnID).FirstOrDefault();
                            if (column == null) continue;

                            int relTableID = int.Parse(reader.Data("RelationTable"));
                            if (relTableID == 0) continue;

                            SourceTable relatedTable = Tables.Where(x => x.ID == relTableID).FirstOrDefault();
                            // Condition type 42 with an empty value is the only case allowed to go
                            // on without a known related table; it also skips the related column
                            // lookup below.
                            if (relatedTable == null && !(conditionType == "42" && conditionValue == "")) continue;

                            int relcolumnID = int.Parse(reader.Data("RelationField"));
                            SourceColumn relatedColumn = null;
                            if (!(conditionType == "42" && conditionValue == ""))
                            {
                                relatedColumn = relatedTable.Columns.Where(x => x.ID == relcolumnID).FirstOrDefault();
                                if (relatedColumn == null) continue;
                            }
                            // Type 1 rows stand alone: they add a Dimension relation at once and
                            // clear any relation still waiting for a filter.
                            if (conditionType == "1")
                            {
                                currentrelation = new TableRelation(RelationType.Dimension);
                                currentrelation.Column = column;
                                currenttable = new RelatedTable();
                                currenttable.RelTable = relatedTable;
                                currenttable.RelColumn = relatedColumn;
                                currentrelation.RelTable = currenttable;
                                table.TableRelations.Add(currentrelation);
                                currentrelation = null;
                            }
                            else if (conditionType == "31" || conditionType == "41")
                            {
                                if (conditionValue != "") continue;
                                currentrelation = new TableRelation(conditionType == "31" ? RelationType.Many2One : RelationType.One2One);
                                currentrelation.Column = column;
                                currenttable = new RelatedTable();
                                currenttable.RelTable = relatedTable;
                                currenttable.RelColumn = relatedColumn;
                                currentrelation.RelTable = currenttable;
                            }
                            else if (conditionType == "32")
                            {
                                if (conditionValue == "") continue;
                                if (currentrelation != null)
                                {
                                    var filter = new RelationFilter();
                                    filter.RelColumn = relatedColumn;
                                    filter.Value = conditionValue;
                                    filter.isValue = true;
                                    currentrelation.Filters.Add(filter);
                                    table.TableRelations.Add(currentrelation);
                                    currentrelation = null;
                                }
                            }
                            else if (conditionType == "42")
                            {
                                if (conditionValue != "") continue;
                                if (currentrelation != null)
                                {
                                    SourceColumn column2 = table.Columns.FirstOrDefault(x => x.ID == relTableID) as SourceColumn;
                                    SourceColumn relatedColumn2 = currenttable.RelTable.Columns.FirstOrDefault(x => x.ID == relcolumnID) as SourceColumn;
                                    // When either column is missing, the relation stays open and
                                    // the next 32 or 42 row can still complete it.
                                    if (column2 != null && relatedColumn2 != null)
                                    {
                                        var filter = new RelationFilter();
                                        filter.Column = column2;
                                        filter.RelColumn = relatedColumn2;
                                        filter.isValue = false;
                                        currentrelation.Filters.Add(filter);
                                        table.TableRelations.Add(currentrelation);
                                        currentrelation = null;
                                    }
                                }
                            }
                            else if (conditionType == "21")
                            {
                                if (conditionValue != "") continue;
                                // pkcolumnID and pktableID start at 0, so the first 21 row always
                                // creates a relation.
                                if (pkcolumnID != columnID || pktableID != tableID)
                                {
                                    currentPrimaryKeyRelation = new TableRelation(RelationType.PrimaryKey);
                                    currentPrimaryKeyRelation.Column = column;
                                    table.TableRelations.Add(currentPrimaryKeyRelation);
                                    pkcolumnID = columnID;
                                    pktableID = tableID;
                                }
                                currenttable = new RelatedTable();
                                currenttable.RelTable = relatedTable;
                                currenttable.RelColumn = relatedColumn;
                            }
                            else if (conditionType == "22")
                            {
                                if (conditionValue == "") continue;
                                if (currenttable != null && currentPrimaryKeyRelation != null)
                                {
                                    currenttable.Value = conditionValue;
                                    currentPrimaryKeyRelation.RelatedTables.Add(currenttable);

                                    // The condition column is taken from this table through
                                    // RelationField, and a later 22 row overwrites it.
                                    var conditionColumn = table.Columns.Where(x => x.ID == relcolumnID).FirstOrDefault();
                                    if (conditionColumn != null)
                                        currentPrimaryKeyRelation.ConditionColumn = conditionColumn;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                WindowMessage.ShowError("Nav Meta Data: Error loading Table Relations!", false, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Builds the Tables list from Profile 1 rows; the ORDER BY keeps each table's fields
        /// together, and tables and columns already present are reused, so rows repeated for other
        /// languages or profiles add nothing.
        /// </summary>
        public void GetTablesAndColumns(IDataWarehouseConnector dwhConnector)
        {
            try
            {
                using (SqlCommand command = dwhConnector.GetCommand("SELECT " + query + " FROM " + TableName + " WHERE Profile = 1 ORDER BY [Table], [Field]"))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Only rows whose FieldClass is "Normal" become columns; rows of any
                            // other class are left out of every later reader as well.
                            if (reader.Data("FieldClass") == "Normal")
                            {
                                int tableID = int.Parse(reader.Data("Table"));
                                SourceTable table = Tables.Where(x => x.ID == tableID).FirstOrDefault();
                                if (table == null)
                                {
                                    table = new SourceTable();
                                    table.Name = reader.Data("TableName");
                                    table.ID = tableID;
                                    // Links the table to its merged copy by ID, and its columns by
                                    // name further down; both links stay null when nothing
                                    // matches.
                                    table.MergedTable = GetMergedTable(table.ID);
                                    Tables.Add(table);
                                }
                                int columnID = int.Parse(reader.Data("Field"));
                                SourceColumn column = table.Columns.Where(x => x.ID == columnID).FirstOrDefault();
                                if (column == null)
                                {
                                    column = new SourceColumn();
                                    column.Name = reader.Data("FieldName");
                                    column.ID = columnID;
                                    column.Type = reader.Data("FieldType");
                                    column.Length = reader.Data("FieldLen");
                                    column.MergedColumn = GetMergedColumn(table.MergedTable, column.Name);
                                    // Both flags are true only for the exact text "1"; any other
                                    // value, empty included, reads as false.
                                    column.IsDescription = reader.Data("FieldisDescription") == "1";
                                    column.HasValue = reader.Data("HasValue") == "1";
                                    table.Add(column);
                                    // Boolean columns get the fixed options 0 "No" and 1 "Yes"
                                    // here, because option values are otherwise read only from
                                    // Profile 3 rows.
                                    if (column.Type == "Boolean") { column.OptionValues.Add(0, "No"); column.OptionValues.Add(1, "Yes"); }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                WindowMessage.ShowError("Nav Meta Data: Error loading Tables and Columns!", false, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Fills StandardDimensions from Profile 6 rows and then builds ExistingDimensions from the
        /// warehouse; a failure in either part shows this message, although
        /// UpdateExistingDimensions also catches its own errors.
        /// </summary>
        public void GetExistingDimensions(IDataWarehouseConnector dwhConnector)
        {
            try
            {
                using (SqlCommand command = dwhConnector.GetCommand("SELECT " + query + " FROM " + TableName + " WHERE Profile = 6 ORDER BY [Table]"))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int tableID = int.Parse(reader.Data("Table"));
                            SourceTable table = Tables.Where(x => x.ID == tableID).FirstOrDefault();
                            string dim = reader.Data("Dimension").ToString();
                            if (table != null)
                                if (!StandardDimensions.ContainsKey(dim))
                                    StandardDimensions.Add(dim, table.ID);
                        }
                    }
                }
                UpdateExistingDimensions();
            }
            catch (Exception)
            {
                WindowMessage.ShowError("Nav Meta Data: Error loading Existing Dimensions!", false, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Lists every column of every table in the 'dim' schema, with a primary key flag from a
        /// left join to primary key index columns, which is 0 for any other column, and turns each
        /// table into a DimensionObject.
        /// </summary>
        private void UpdateExistingDimensions()
        {

            try
            {
                //Get Tables
                string dimQuery = "SELECT SchemaName = s.name, TableName = t.name, ColumnName = c.name, ColumnType = ty.name, IsPrimaryKey = ISNULL(pks.is_primary_key, 0) " +
                                  "FROM  sys.tables t " +
                                  "INNER JOIN sys.schemas s ON t.schema_id = s.schema_id " +
                                  "INNER JOIN sys.columns c ON c.object_id = t.object_id " +
                                  "INNER JOIN sys.types ty ON c.user_type_id=ty.user_type_id " +
                                  "LEFT OUTER JOIN ( SELECT ii.is_primary_key, it.object_id, iic.column_id " +
                                                   "FROM sys.tables it " +
                                                   "INNER JOIN sys.indexes ii ON it.object_id = ii.object_id " +
                                                   "INNER JOIN sys.index_columns iic ON ii.object_id=iic.object_id AND ii.index_id=iic.index_id " +
                                                   "WHERE ii.is_primary_key=1 " +
                                  ") pks ON pks.object_id = t.object_id " +
                                  "AND pks.column_id = c.column_id " +
                                  "WHERE s.name = 'dim'";

                // Opens its own warehouse connection from the instance's data source instead of
                // using the one the caller holds.
                using (IDataWarehouseConnector dwhConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource))
                {
                    if (dwhConnector.OpenConnection(true) && dwhConnector.Connect(true))
                    {
                        using (SqlCommand command = dwhConnector.GetCommand(dimQuery))
                        {
                            using (SqlDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string tableName = reader.Data("TableName");
                                    string colName = reader.Data("ColumnName");
                                    string colType = reader.Data("ColumnType");
                                    bool isPrimary = bool.Parse(reader.Data("IsPrimaryKey"));
                                    var id = 0;
                                    // TryGetValue leaves id at 0 when the table name is not a
                                    // known dimension, and then no source table is found, so the
                                    // dimension gets no TableRelation.
                                    StandardDimensions.TryGetValue(tableName, out id);
                                    SourceTable table = Tables.Where(x => x.ID == id).FirstOrDefault();
                                    DimensionObject dim = GetExistingDimensionByName(tableName);
                                    // One dimension per warehouse table: the first row for a table
                                    // name creates it, and every row adds at most one column to
                                    // it.
                                    if (dim == null)
                                    {
                                        dim = new DimensionObject(tableName, this);
                                        dim.BI4Name = tableName;
                                        dim.Create();
                                        dim.IsNew = false;
                                        ExistingDimensions.Add(dim);
                                        if (table != null)
                                        {
                                            var tr = new TableRelation(RelationType.Dimension);
                                            tr.RelTable = new RelatedTable();
                                            tr.RelTable.RelTable = table;
                                            dim.TableRelation = tr;
                                        }
                                    }
                                    if (dim.TableModule.MainTable.Columns.FirstOrDefault(x => x.Name == colName) == null)
                                    {
                                        SourceColumn stageColumn = null;
                                        // Links the new stage column to the source column whose
                                        // merged stage name equals the warehouse column name; it
                                        // stays null without a matching source table or column.
                                        if (table != null) stageColumn = table.Columns.Where(x => x.MergedColumn != null && x.MergedColumn.ColumnNameStage == colName).FirstOrDefault() as SourceColumn;
                                        StageColumn cCol = new StageColumn(stageColumn) { Name = colName, Type = colType, IsPrimary = isPrimary, Use = true };
                                        dim.TableModule.MainTable.Add(cCol);
                                    }

                                }
                            }
                        }
                    }
                }
                //Update Objects
                using (IAnalysisDatabaseConnector ac = Connector.GetAnalysisDatabaseConnector(Instance.AnalysisDataSource))
                {
                    if (ac.Connect(true))
                    {
                        Database AnalyticalDB = ac.GetDatabase();
                        if (AnalyticalDB != null)
                        {
                            // Each dimension is compared with every Analysis Services dimension: a
                            // key column whose source text before the first '.' equals "dim_" plus
                            // the dimension name gives it that BI4Name and object.
                            foreach (DimensionObject dim in ExistingDimensions)
                            {
                                foreach (Dimension analyticalDim in AnalyticalDB.Dimensions)
                                {
                                    string sc = "dim_" + dim.Name;
                                    foreach (DimensionAttribute att in analyticalDim.Attributes)
                                    {
                                        foreach (DataItem itm in att.KeyColumns)
                                        {
                                            if (itm.Source.ToString().Split('.')[0] == sc)
                                            {
                                                dim.BI4Name = analyticalDim.Name;
                                                dim.AnalyticalDimension = analyticalDim;
                                                // The break leaves only the key column loop, so
                                                // later attributes and later analytical dimensions
                                                // are still checked, and the last match overwrites
                                                // earlier ones.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                WindowMessage.ShowError("Nav Meta Data: Error updating Exsiting Dimension!", false, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Reads Profile 5 rows, ordered by table, key number and field sequence, into the table's
        /// indexes; key number "1" becomes the index "PrimaryKey", which is also stored as
        /// table.PrimaryKey.
        /// </summary>
        public void GetIndexes(IDataWarehouseConnector dwhConnector)
        {
            try
            {
                using (SqlCommand command = dwhConnector.GetCommand("SELECT " + query + " FROM " + TableName + " WHERE Profile = 5 ORDER BY [Table], [KeyNo], [KeyFieldSequenceNo]"))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int tableID = int.Parse(reader.Data("Table"));
                            SourceTable table = Tables.Where(x => x.ID == tableID).FirstOrDefault();
                            if (table != null)
                            {
                                string keyNo = reader.Data("KeyNo");
                                int columnID = int.Parse(reader.Data("Field"));
                                int keySequenceNo = int.Parse(reader.Data("KeyFieldSequenceNo"));
                                if (keyNo == "1") keyNo = "PrimaryKey";
                                Index<SourceColumn> index = table.Indexes.Where(x => x.Name == keyNo).FirstOrDefault();
                                if (index == null)
                                {
                                    index = new Index<SourceColumn>(keyNo); table.Indexes.Add(index);
                                    if (keyNo == "PrimaryKey") { table.PrimaryKey = index; index.isPrimary = true; }
                                }
                                SourceColumn column = table.Columns.Where(x => x.ID == columnID).FirstOrDefault();
                                if (column != null)
                                {
                                    // A column is added only when its sequence number is above the
                                    // current column count, so with rows 1, 2, 2, 3 the repeated 2
                                    // is skipped; missing columns don't take up a place.
                                    if (keySequenceNo > index.Columns.Count)
                                    {
                                        // Only columns of the primary key index are flagged
                                        // IsPrimary.
                                        if (index.isPrimary) column.IsPrimary = true;
                                        index.Columns.Add(column);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                WindowMessage.ShowError("Nav Meta Data: Error loading Indexes!", false, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Attaches Profile 3 option texts to loaded columns, keyed by OptionInteger.
        /// </summary>
        public void GetOptionValues(IDataWarehouseConnector dwhConnector)
        {
            try
            {
                using (SqlCommand command = dwhConnector.GetCommand("SELECT " + query + " FROM " + TableName + " WHERE Profile = 3 ORDER BY [Table], [OptionInteger]"))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int columnID = int.Parse(reader.Data("Field"));
                            int tableID = int.Parse(reader.Data("Table"));
                            SourceTable table = Tables.Where(x => x.ID == tableID).FirstOrDefault();
                            if (table != null)
                            {
                                SourceColumn column = table.Columns.Where(x => x.ID == columnID).FirstOrDefault() as SourceColumn;
                                if (column != null)
                                {
                                    String optionText = reader.Data("OptionText");
                                    int optionInteger = int.Parse(reader.Data("OptionInteger"));
                                    // Only the text is checked before adding, so a second row with
                                    // the same text but another integer is skipped.
                                    if (!column.OptionValues.ContainsValue(optionText))
                                    {
                                        column.OptionValues.Add(optionInteger, optionText);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                WindowMessage.ShowError("Nav Meta Data: Error loading Option Values!", false, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Attaches Profile 2 translations, keyed by language number, to loaded columns and, for
        /// rows with field 0, to the table itself.
        /// </summary>
        public void GetTranslations(IDataWarehouseConnector dwhConnector)
        {
            try
            {
                using (SqlCommand command = dwhConnector.GetCommand("SELECT " + query + " FROM " + TableName + " WHERE Profile = 2 ORDER BY [Table], [Field]"))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int columnID = int.Parse(reader.Data("Field"));
                            int tableID = int.Parse(reader.Data("Table"));
                            SourceTable table = Tables.Where(x => x.ID == tableID).FirstOrDefault();
                            if (table != null)
                            {
                                SourceColumn column = table.Columns.Where(x => x.ID == columnID).FirstOrDefault() as SourceColumn;
                                if (column != null)
                                {
                                    String translation = reader.Data("Translation");
                                    int language = int.Parse(reader.Data("Language"));
                                    // Only the text is checked before adding, so two languages
                                    // with identical text keep just the first language.
                                    if (!column.Translations.ContainsValue(translation))
                                    {
                                        column.Translations.Add(language, translation);
                                    }
                                }
                                // Runs even when no column was found, because table-level rows
                                // carry field 0.
                                if (columnID == 0)
                                {
                                    String translation = reader.Data("Translation");
                                    int language = int.Parse(reader.Data("Language"));
                                    if (!table.Translations.ContainsValue(translation))
                                    {
                                        table.Translations.Add(language, translation);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                WindowMessage.ShowError("Nav Meta Data: Error loading Languages!", false, MessageBoxButton.OK);
            }
        }

        public void GetAvailableLanguages(IDataWarehouseConnector dwhConnector)
        {
            try
            {
                // Rows with an empty Language are excluded here; any remaining value that is not a
                // whole number makes int.Parse throw and ends the read.
                using (SqlCommand command = dwhConnector.GetCommand("SELECT DISTINCT [Language] FROM " + TableName + " WHERE [Language] <> ''"))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int language = int.Parse(reader.Data("Language"));
                            AvailableLanguages.Add(language);                            
                        }
                    }
                }
            }
            catch (Exception)
            {
                WindowMessage.ShowError("Nav Meta Data: Error loading Available Languages!", false, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// GetTablesAndColumns must run first because every later step only fills tables it
        /// created; each step catches its own errors, so later steps still run on partial data.
        /// </summary>
        private void LoadRelations()
        {
            using (IDataWarehouseConnector dwhConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource))
            {
                // When the connection cannot be opened, no step runs and no message is shown.
                if (dwhConnector.OpenConnection(true) && dwhConnector.Connect(true))
                {
                    GetTablesAndColumns(dwhConnector);
                    GetTableRelations(dwhConnector);
                    GetExistingDimensions(dwhConnector);
                    GetIndexes(dwhConnector);
                    GetOptionValues(dwhConnector);
                    GetTranslations(dwhConnector);
                    GetAvailableLanguages(dwhConnector);
                }
            }
        }
        #endregion   
    }
}
