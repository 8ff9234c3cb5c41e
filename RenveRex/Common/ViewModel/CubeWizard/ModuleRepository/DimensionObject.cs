/*
 * Builds one warehouse dimension module: it assembles a SQL view out of blocks over stage tables,
 * then turns the view into a stored table, a load step and attribute descriptors, and finally into
 * an Analysis Services Dimension. BuildFromRelation and BuildFromField add the view blocks for an
 * ActionItem, call Build, and return a ViewTable over TableModule.MainTable; they also record
 * fact-to-dimension column pairs in ai.DimConnections so the caller can join the fact side.
 * BuildHiarchies reshapes existing blocks and must run before Build, because Build reads View.
 * BuildAnalyticalDimension reads the Atributes list that Build filled, plus the Hierarchies and
 * Translations that the build methods gathered, so it must run after Build.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using Dimension = Microsoft.AnalysisServices.Dimension;
using DimensionAttribute = Microsoft.AnalysisServices.DimensionAttribute;
using Hierarchy = Microsoft.AnalysisServices.Hierarchy;
using Level = Microsoft.AnalysisServices.Level;
using Translation = Microsoft.AnalysisServices.Translation;

#endregion

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    /// <summary>
    /// Type is set to "dim", and BuildAnalyticalDimension uses it as a prefix: the key and name
    /// columns point at a table named "dim_" plus the main table name.
    /// </summary>
    public class DimensionObject : DataWarehouseModule
    {

        public bool IsNew { get; set; }
        
        /// <summary>
        /// Set only by BuildAnalyticalDimension; being JsonIgnore, it comes back null after Json
        /// deserialization until that method runs again.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dimension AnalyticalDimension;

        public TableRelation TableRelation { get; set; }
        /// <summary>
        /// Each Build call appends one entry per main-table column through BuildAtributes, so
        /// repeated builds can leave entries with the same name; BuildAnalyticalDimension keeps
        /// only the first per name.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public List<DimensionObjectAtribute> Atributes = new List<DimensionObjectAtribute>();
        
        /// <summary>
        /// Filled by BuildFromRelation and BuildHiarchies; BuildAnalyticalDimension gives each
        /// hierarchy the ID "Hierarchy " plus its index in this list.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public List<DimensionObjectHierarchy> Hierarchies = new List<DimensionObjectHierarchy>();
        /// <summary>
        /// Keyed by the integer language used for Analysis Services translations; it is passed to
        /// Utils.AddTranslations to caption the dimension, its combined code-description column and
        /// its top hierarchy level.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<int, string> Translations = new Dictionary<int, string>();

        public DimensionObject(string name, DataSource dataSource) : base(name, dataSource)
        {
            Type = "dim";

        }

        /// <summary>
        /// Runs the three base steps in a fixed order: stage creation, then warehouse creation,
        /// then dependency registration.
        /// </summary>
        public void Create()
        {

            CreateStage();

            CreateDWH();

            AddDependancy();
        }

        /// <summary>
        /// Fills View from a table relation and returns a ViewTable over the built main table.
        /// Relation type 2 merges several related tables into one view, with one block per table
        /// and a Type column that tells the rows apart. Any other relation builds from a single
        /// related table. If ai.New is false, nothing is built and only the join pairs are added.
        /// </summary>
        public ViewTable BuildFromRelation(ActionItem ai, ViewTable vTable)
        {

            ViewTable vTableDim = null;
            // Name of the dimension column the fact column joins to; while it stays empty, the
            // later lookup matches only a column with an empty name.
            string _refCol = "";
            //Second Dimension Build
            //Build type 2Dim
            if (ai.TableRelation!=null && ai.TableRelation.Type == 2)
            {
                string condCol = "";
                // Both levels are overwritten on each pass of the loop, so the hierarchy built
                // afterwards holds only the levels of the last related table.
                DimensionObjectHierarchyLevel hierarchyLevel = null;
                DimensionObjectHierarchyLevel hierarchyLevel1 = null;
                
                //new dim build
                if (ai.New)
                {
                    //Add destinations
                    foreach (var tab in ai.TableRelation.RelatedTables)
                    {
                        // Each related table is added as a stage table and wrapped in its own
                        // block with a fresh alias; the blocks are later combined in View.
                        var sTable = DataSource.Tables.Where(x => x.ID == tab.RelTable.ID).FirstOrDefault();
                        var sTableAdded = AddStageTable(sTable, true);
                        var view = new ViewTable(sTableAdded, true);

                        var blockTable = new Block(null);
                        view.Alias = blockTable.GetNextAlias();
                        blockTable.Table = view;

                        View.Views.Add(blockTable);


                        // Finds the view column that carries the relation's column. If none is
                        // found, "No" becomes the literal ' ' typed nvarchar(255).
                        var srcCol = view.Columns.Where(x => x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.ID == tab.RelColumn.ID).FirstOrDefault();

                        // NO
                        var newCol = new ViewColumn() {Expresion = srcCol != null ? srcCol.FullNameQ : "' '", Type = srcCol != null ? srcCol.Type : "nvarchar(255)", Length = srcCol != null ? srcCol.Length : "255" ,isCustom = true};
                        // Named "No" and used as the join target through _refCol below.
                        var newAtr = new Atribute(newCol) {Name = "No"};

                        // Gives the custom column empty stage and source metadata, so code that
                        // walks Column.StageColumn.SourceColumn finds objects instead of nulls.
                        newCol.StageColumn = new StageColumn();
                        newCol.StageColumn.SourceColumn = new SourceColumn();


                        blockTable.Atributes.Add(newAtr);
                        _refCol = newAtr.Name;

                        // Takes the first column whose source is flagged as a description, if any.
                        var srcDescCol = view.Columns.Where(z => z.StageColumn.SourceColumn != null && z.StageColumn.SourceColumn.IsDescription).FirstOrDefault();

                        // TABLE_DESC
                        newCol = new ViewColumn() { Expresion = (srcCol != null ? "CAST(" + srcCol.FullNameQ + " AS nvarchar)" : "' '") + (srcDescCol != null ? "+ ISNULL(' - ' + NULLIF(" + srcDescCol.FullNameQ + ", ''), '')" : "") , Type = "nvarchar(255)",isCustom=true};
                        // Combined code and description, for example code 10 with description
                        // "Cash" gives "10 - Cash". An empty or null description gives just "10",
                        // because NULLIF turns '' into NULL and ISNULL then drops the separator.
                        // Naming it after the dimension and inserting it at index 0 makes it the
                        // block's first attribute.
                        newAtr = new Atribute(newCol) { Name = Name };

                        blockTable.Atributes.Insert(0,newAtr);

                        newCol.StageColumn = new StageColumn();
                        newCol.StageColumn.SourceColumn = new SourceColumn();

                        Utils.AddTranslations(Translations, newCol.StageColumn.SourceColumn);
                        
                        hierarchyLevel = new DimensionObjectHierarchyLevel(BI4Name, newAtr.Name);
                        Utils.AddTranslations(Translations, hierarchyLevel);

                        // tab.Value is placed into SQL as the row's integer type marker. condCol
                        // keeps the name "Type" for the second join pair.
                        newCol = new ViewColumn() { isCustom = true, Expresion = tab.Value ,Type = "int" };
                        newAtr = new Atribute(newCol)
                        {
                            Name = "Type"
                        };
                        condCol = newAtr.Name;
                        blockTable.Atributes.Add(newAtr);

                        // Table name as a quoted SQL literal, with quotes doubled by SQLString;
                        // the attribute is named "TypeDesc".
                        newCol = new ViewColumn() { Expresion = "'" + SQLString(sTableAdded.Name) + "'" , Type = "nvarchar(255)", isCustom = true };
                        newAtr = new Atribute(newCol) { Name = newAtr.Name + "Desc" };
                        blockTable.Atributes.Add(newAtr);

                        newCol.StageColumn = new StageColumn();
                        newCol.StageColumn.SourceColumn = new SourceColumn();

                        // Level named after the dimension plus " TypeDesc", pointing at the
                        // TypeDesc attribute.
                        hierarchyLevel1 = new DimensionObjectHierarchyLevel(BI4Name + " " + newAtr.Name, newAtr.Name);
                    
                        // DataSourceID and CompanyID are carried into the block when the view has
                        // them. BuildAtributes skips these names, so they reach the table but not
                        // the analytical attributes.
                        var colDataSourceID = view.Columns.Where(x => x.Name == "DataSourceID").FirstOrDefault();
                        if (colDataSourceID != null)
                        {
                            newAtr = new Atribute(colDataSourceID);
                            blockTable.Atributes.Add(newAtr);
                        }

                        var colCompanyID = view.Columns.Where(x => x.Name == "CompanyID").FirstOrDefault();
                        if (colCompanyID != null)
                        {
                            newAtr = new Atribute(colCompanyID);
                            blockTable.Atributes.Add(newAtr);
                        }
                    }

                    // TypeDesc goes in as the first level and the code-description level second,
                    // so rows are grouped by source table first.
                    var hierarchy = new DimensionObjectHierarchy(BI4Name);
                    Utils.AddTranslations(Translations, hierarchy);
                    if (hierarchyLevel1 != null)
                        hierarchy.Levels.Add(hierarchyLevel1);
                    if (hierarchyLevel != null)
                        hierarchy.Levels.Add(hierarchyLevel);
                    Hierarchies.Add(hierarchy);

                    // Build runs once, after every related-table block is in View.
                    Build();
                }

                // Wraps the main table produced by Build (or by an earlier build when ai.New is
                // false) so join columns can be looked up by name.
                vTableDim = new ViewTable(TableModule.MainTable, true);

                //Add table connections
                var destField1 = vTable.Columns.Where(x => x.ID == ai.Column.ID).FirstOrDefault();
                // The fact column is paired with the "No" column. A pair is added only when both
                // columns are found.
                var srcField1 = vTableDim.Columns.Where(x => x.Name == _refCol).FirstOrDefault();
                
                if (destField1 != null && srcField1 != null)
                    ai.DimConnections.Add(destField1, srcField1);

                // The second pair ties the fact's condition column to the Type column, so a fact
                // row must match both code and table type.
                var destField2 = vTable.Columns.Where(x => x.Name == ai.TableRelation.ConditionColumn.MergedColumn.ColumnNameStage).FirstOrDefault();
                var srcField2 = vTableDim.Columns.Where(x => x.Name == condCol).FirstOrDefault();
                if (destField2 != null && srcField2 != null)
                    ai.DimConnections.Add(destField2, srcField2);
            }
            else
            {
                //new dim build
                if (ai.New)
                {
                    // Single related table: every view column goes into one block except those
                    // whose source column reports HasValue false.
                    SourceTable sTable = DataSource.Tables.Where(x => x.ID == ai.TableRelation.RelTable.RelTable.ID).FirstOrDefault();
                    var sTableAdded = AddStageTable(sTable, true);
                    ViewTable view = new ViewTable(sTableAdded, true);

                    Block block = new Block();
                    view.Alias =  block.GetNextAlias();
                    // to transfer columns to new block
                    foreach (var item in view.Columns)
                    {
                        var viewCol = item;

                        // Columns without stage or source metadata are kept; only those explicitly
                        // marked HasValue false are dropped.
                        if (viewCol.StageColumn != null && viewCol.StageColumn.SourceColumn != null &&
                            !viewCol.StageColumn.SourceColumn.HasValue) continue;

                        Atribute atribute = new Atribute(viewCol);
                        block.Atributes.Add(atribute);

                    }
                    
                    block.Table = view;
                    View.Views.Add(block);
                    
                    // Must come before Build: it inserts description attributes and rewrites
                    // option and date expressions in the block that Build turns into the table.
                    BuildHiarchies();

                    Build();
                }
                else
                {
                    //original dim gen ref column name
                    if (ai.TableRelation == null)
                        _refCol = ai.DestField;
                }

                
                vTableDim = new ViewTable(TableModule.MainTable, true);

                //original dim gen ref column
                if (ai.Value == "Date")
                    _refCol = "Date";
                else
                    if(ai.TableRelation!=null && ai.TableRelation.RelTable !=null)
                    {
                       if(ai.TableRelation.RelTable.RelColumn.MergedColumn  != null)
                        _refCol = ai.TableRelation.RelTable.RelColumn.MergedColumn.ColumnNameStage;
                    }

                //Add table connections
                var destColumn1 = vTable.Columns.Where(x => x.ID == ai.Column.ID).FirstOrDefault();
                var srcColumn1 = vTableDim.Columns.Where(x => x.Name == _refCol).FirstOrDefault();
                if (destColumn1 != null && srcColumn1 != null)
                    ai.DimConnections.Add(destColumn1, srcColumn1);

               // Each filter adds one more join pair. A value filter uses a constant expression on
               // the fact side, so a filter value of 1 pairs the literal 1 with the named
               // dimension column.
               if(ai.TableRelation!=null)
                foreach (var filt in ai.TableRelation.Filters)
                {
                    ViewColumn destField;

                    if (filt.isValue)
                    {
                        destField = new ViewColumn();
                        destField.isCustom = true;
                        destField.Expresion = filt.Value;
                    }
                    else
                    {
                        destField = vTable.Columns.Where(x => x.Name == filt.Column.MergedColumn.ColumnNameStage).FirstOrDefault();
                    }

                    var srcField = vTableDim.Columns.Where(x => x.Name == filt.RelColumn.MergedColumn.ColumnNameStage).FirstOrDefault();

                    if (destField != null && srcField != null)
                        ai.DimConnections.Add(destField, srcField);
                }
            }
            return vTableDim;

        }
        /// <summary>
        /// Builds the dimension for a single fact field. Option and Boolean fields get a table made
        /// of constants with one row per option value. Other types take the distinct rows of the
        /// field's source table. Either way Build runs, and the field is joined to the dimension's
        /// reference column.
        /// </summary>
        public ViewTable BuildFromField(ActionItem ai, ViewTable vTable)
        {
            ViewTable vTableDim = null;
            string _refCol = "";
            if (ai.Column.SourceColumn.Type == "Option" || ai.Column.SourceColumn.Type == "Boolean")
            {
                // build fake table 
                this.TableModule.Init = false;
                // Each option becomes a one-row block of constants and the blocks are joined with
                // UNION ALL; options {0: "No", 1: "Yes"} give rows (0, 'No') and (1, 'Yes').
                this.View.Relation = "UNION ALL";
                foreach (var r in ai.Column.SourceColumn.OptionValues.Keys)
                {
                    var block = new Block();

                    var atribute = new Atribute(new ViewColumn() { IsPrimary = true, isCustom = true, Expresion = r.ToString(), Type = "int" });
                    block.Atributes.Add(atribute);

                    // The primary "Code" column holds the option key and is the join target.
                    atribute.Name = "Code";
                    _refCol = atribute.Name;

                    // The label attribute takes the fact column's name; the option text is quoted
                    // through SQLString, so it's becomes 'it''s'.
                    Atribute newAtr = new Atribute(new ViewColumn() { isCustom = true, Expresion = "'" + SQLString(ai.Column.SourceColumn.OptionValues[r]) + "'" ,Type = "nvarchar(255)",Length = "255" });
                    block.Atributes.Add(newAtr);
                    newAtr.Name = ai.Column.Name;

                    if (ai.Column.SourceColumn != null)
                    {
                        newAtr.Column.StageColumn = new StageColumn();
                        newAtr.Column.StageColumn.SourceColumn = new SourceColumn();

                        Utils.AddTranslations(ai.Translations, newAtr.Column.StageColumn.SourceColumn, false);
                    }

                    this.View.Views.Add(block);
                }
            }
            else
            {
                // DISTINCT leaves one row per distinct combination of the selected columns,
                // including DataSourceID and CompanyID when they are present.
                this.View.Distinct = true;
                // The stage table is the one that owns the field's source column.
                SourceTable sTable = DataSource.Tables.Where(x => x.ID == ai.Column.SourceColumn.Parent.ID).FirstOrDefault();
                var sTableAdded = AddStageTable(sTable, true);
                ViewTable view = new ViewTable(sTableAdded, true);

                Block block = new Block();
                view.Alias =block.GetNextAlias();
                block.Table = view;
                View.Views.Add(block);
                
                //Add columns
                var srcColumn = view.Columns.Where(x => x.StageColumn != null)
                    .Where(y => y.StageColumn.SourceColumn != null)
                    .Where(z => z.StageColumn.SourceColumn.ID == ai.Column.SourceColumn.ID).FirstOrDefault();

                // If no view column maps to the field's source column, _refCol stays empty and no
                // join pair is added.
                if (srcColumn != null)
                {
                    Atribute atribute = new Atribute(srcColumn);
                    block.Atributes.Add(atribute);
                    _refCol = atribute.Name;
                }

                var colDataSourceID = view.Columns.Where(x => x.Name == "DataSourceID").FirstOrDefault();
                if (colDataSourceID != null)
                {
                    var newAtr = new Atribute(colDataSourceID);
                    block.Atributes.Add(newAtr);
                }

                var colCompanyID = view.Columns.Where(x => x.Name == "CompanyID").FirstOrDefault();
                if (colCompanyID != null)
                {
                    var newAtr = new Atribute(colCompanyID);
                    block.Atributes.Add(newAtr);
                }
            }

            // Both branches share this single Build, run after View has been filled.
            Build();

            vTableDim = new ViewTable(TableModule.MainTable,true);

            //Add table connections
            var origColumn1 = vTable.Columns.Where(x => x.ID == ai.Column.ID).FirstOrDefault();
            // The fact column is matched by ID and the dimension column by the reference name.
            var destColumn1 = vTableDim.Columns.Where(x => x.Name == _refCol).FirstOrDefault();
            
            if (origColumn1 != null && destColumn1 != null)
                ai.DimConnections.Add(origColumn1, destColumn1);
            return vTableDim;
        }

        /// <summary>
        /// Enriches every block that has a table. It inserts a code-description attribute named
        /// after the dimension at index 0. It replaces Option and Boolean columns with CASE labels
        /// and keeps dates before 1900 in range. For each column used by a non-type-2 relation of
        /// the block's source table, it joins the related table and adds a code-description
        /// attribute together with a two-level hierarchy.
        /// </summary>
        public void BuildHiarchies()
        {
            foreach (var vw in View.Views)
            {
                DimensionObjectHierarchyLevel hierarchyLevel = null;

                // Blocks made only of constants, as in BuildFromField's option rows, have no table
                // and are skipped.
                if(vw.Table ==null) continue;

                var srcColumn1 = vw.Table.Columns.Where(x => x.StageColumn != null)
                    .Where(y => y.StageColumn.SourceColumn != null)
                    .Where(z => z.StageColumn.SourceColumn.IsDescription).FirstOrDefault();

                var destColumn1 = vw.Table.Columns
                    .Where(x => x.IsPrimary).FirstOrDefault();

                // Same code-description format as in BuildFromRelation, here keyed on the block's
                // primary column; with no primary column the code part is ' '.
                ViewColumn dimColumn = new ViewColumn() { Expresion = (destColumn1 != null ? "CAST(" + destColumn1.FullNameQ + " AS nvarchar)" : "' '") + (srcColumn1 != null ? "+ ISNULL(' - ' + NULLIF(" + srcColumn1.FullNameQ + ", ''), '')" : ""), Type = "nvarchar(255)", isCustom = true };
                var dimAtr = new Atribute(dimColumn);
                dimAtr.Name = Name;
                vw.Atributes.Insert(0, dimAtr);
                dimColumn.StageColumn = new StageColumn();
                dimColumn.StageColumn.SourceColumn = new SourceColumn();

                Utils.AddTranslations(Translations, dimColumn.StageColumn.SourceColumn);

                hierarchyLevel = new DimensionObjectHierarchyLevel(BI4Name, dimAtr.Name);
                Utils.AddTranslations(Translations, hierarchyLevel);

                // For options {1: "Open", 2: "Closed"} the expression is CASE col WHEN 1 THEN
                // 'Open' WHEN 2 THEN 'Closed' ELSE 'N/A' END. With no options it is the constant
                // 'N/A'. The attribute keeps the old column name, so later lookups by name still
                // match.
                foreach (var atr in vw.Atributes.Where(x =>x.Column != null).Where(y => y.Column.StageColumn != null).Where(z => z.Column.StageColumn.SourceColumn != null).Where(w => w.Column.StageColumn.SourceColumn.Type == "Boolean" || w.Column.StageColumn.SourceColumn.Type == "Option"))
                {
                    var columnAtr = atr;

                    string optVal = "";
                    foreach (var opt in columnAtr.Column.StageColumn.SourceColumn.OptionValues)
                        optVal += " WHEN " + opt.Key + " THEN '" + SQLString(opt.Value) + "'";
                    var oldName = columnAtr.Column.Name;
                    var expr = (optVal != "" ? "CASE " + columnAtr.Column.FullNameQ + optVal + " ELSE 'N/A' END" : "'N/A'");
                    var type = "nvarchar(255)";

                    var newColumn = new ViewColumn(columnAtr.Column.StageColumn) { Expresion = expr, Type = type, isCustom = true };
                    columnAtr.Column = newColumn;
                    columnAtr.Name = oldName;
                }

                foreach (var atr in vw.Atributes.Where(x =>x.Column != null).Where(y => y.Column.StageColumn != null).Where(z => z.Column.StageColumn.SourceColumn != null).Where(w => w.Column.StageColumn.SourceColumn.Type == "Date" || w.Column.StageColumn.SourceColumn.Type == "Time" || w.Column.StageColumn.SourceColumn.Type == "DateTime"))
                {
                    var columnAtr = atr;
                    var oldName = columnAtr.Column.Name;
                    // A value whose date part is before 1900-01-01 keeps only its time of day on
                    // 1900-01-01; for example 1753-01-01 14:30 becomes 1900-01-01 14:30:00.000
                    // through CONVERT style 114. Later values pass through, and the column keeps
                    // the stage column's type.
                    var expr = "CASE WHEN DATEADD(day, DATEDIFF(day, 0, " + columnAtr.Column.FullNameQ + "), 0) < '1900-01-01' THEN CAST('19000101 ' + CONVERT(varchar(12), "+columnAtr.Column.FullNameQ+", 114) AS datetime) ELSE "+ columnAtr.Column.FullNameQ+" END";
                    var type = columnAtr.Column.StageColumn.Type;

                    var newColumn = new ViewColumn(columnAtr.Column.StageColumn) { Expresion = expr, Type = type, isCustom = true};
                    columnAtr.Column = newColumn;
                    columnAtr.Name = oldName;
                }

                // Columns whose source column is the Column of some relation declared on the
                // block's source table.
                var colsUniqGrp = vw.Table.Columns.Where(x =>
                    vw.Table.StageTable.SourceTable.TableRelations.Select(y => y.Column).Contains(x.StageColumn.SourceColumn));

                foreach (var col in colsUniqGrp)
                {
                    if (col.StageColumn != null && col.StageColumn.SourceColumn != null &&
                        !col.StageColumn.SourceColumn.HasValue) continue;

                    //find if it relates to it's own table
                    var tabRelWithThis = vw.Table.StageTable.SourceTable.TableRelations.Where(y =>
                        y.Column == col.StageColumn.SourceColumn && y.Type != 2);

                    // Each non-type-2 relation of the column joins its related table into the
                    // block under the next free alias.
                    foreach (var tr in tabRelWithThis)
                    {
                        var srcTable = AddConnectedViewTable(tr, vw.Table);
                        srcTable.Alias = vw.GetNextAlias();

                        var srcDescCol = srcTable.Columns.Where(x => x.StageColumn != null)
                            .Where(y => y.StageColumn.SourceColumn != null)
                            .Where(z => z.StageColumn.SourceColumn.IsDescription).FirstOrDefault();

                        if (srcDescCol != null)
                        {
                            // An empty or null code shows as 'N/A', so code "C01" with description
                            // "Acme" gives "C01 - Acme", and an empty code gives "N/A - Acme".
                            var dimDescColumn = new ViewColumn()
                            {
                                Expresion = "ISNULL(NULLIF(CAST(" + col.FullNameQ + " AS nvarchar), ''), 'N/A') + ISNULL(' - ' + NULLIF(" + srcDescCol.FullNameQ +", ''), '')", 
                                Type="nvarchar(255)", 
                                isCustom = true
                            };
                            dimAtr = new Atribute(dimDescColumn);
                            dimAtr.Name = col.Name + srcDescCol.Name;
                            vw.Atributes.Add(dimAtr);
                            dimDescColumn.StageColumn = new StageColumn();
                            dimDescColumn.StageColumn.SourceColumn = new SourceColumn();

                            // A caption is added only for languages present on both the code and
                            // the description columns, joined with a space.
                            foreach (var trans in col.StageColumn.SourceColumn.Translations)
                            {
                                string outVal = "";
                                var hasVal = srcDescCol.StageColumn.SourceColumn.Translations.TryGetValue(trans.Key, out outVal);
                                if (hasVal) dimDescColumn.StageColumn.SourceColumn.Translations.Add(trans.Key, trans.Value + (hasVal ? " " + outVal : ""));
                            }

                            // The hierarchy caption in each language is the dimension level's
                            // caption, a dash, then the combined caption; languages missing from
                            // that level are left out.
                            var table = new DimensionObjectHierarchy(BI4Name + " - " + col.StageColumn.SourceColumn.Name + " " + srcDescCol.StageColumn.SourceColumn.Name);
                            foreach (var trans in dimDescColumn.StageColumn.SourceColumn.Translations)
                            {
                                string outVal = "";
                                var hasVal = hierarchyLevel != null && hierarchyLevel.Translations.TryGetValue(trans.Key, out outVal);
                                if (hasVal) table.Translations.Add(trans.Key, (hasVal ? outVal + " - " : "") + trans.Value);
                            }

                            var lvl = new DimensionObjectHierarchyLevel(col.StageColumn.SourceColumn.Name + " " + srcDescCol.StageColumn.SourceColumn.Name, dimAtr.Name);
                            Utils.AddTranslations(dimDescColumn.StageColumn.SourceColumn.Translations, lvl);
                            table.Levels.Add(lvl);
                            
                            // The new code-description level goes above the dimension's own level,
                            // and the hierarchy is registered only together with that level.
                            if (hierarchyLevel != null)
                            {
                                table.Levels.Add(hierarchyLevel);

                                Hierarchies.Add(table);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Appends one attribute per main-table column, skipping CompanyID, DataSourceID, timestamp
        /// and StageTimestamp. The analytical name serves as both name and ID, and a primary column
        /// becomes the Key attribute while every other column is Regular.
        /// </summary>
        public void BuildAtributes()
        {
            foreach (var column in TableModule.MainTable.Columns)
            {
                if (column.Name == "CompanyID" || column.Name == "DataSourceID" || column.Name == "timestamp" || column.Name == "StageTimestamp") continue;
                var atr = new DimensionObjectAtribute(Utils.AnaliticalName(column.Name), Utils.AnaliticalName(column.Name));

                    atr.SourceColumn = column.Name;
                    atr.Type = Utils.ConvertColumnType(column.Type);
                    if(column.IsPrimary) 
                        atr.Usage = Microsoft.AnalysisServices.AttributeUsage.Key; 
                    else
                        atr.Usage = Microsoft.AnalysisServices.AttributeUsage.Regular;
                    if (column.SourceColumn != null)
                        Utils.AddTranslations(column.SourceColumn.Translations, atr);
                Atributes.Add(atr);
            }
        }

        /// <summary>
        /// The order matters: the table is derived from View, the load from View, and the
        /// attributes from the resulting MainTable. addkey is passed through to BuildTable.
        /// </summary>
        public void Build(bool addkey=true)
        {
            //view
            BuildView();
            //table
            BuildTable(View, addkey);
            //load
            BuildLoad(View);
            //atributes
            BuildAtributes();
        }

        /// <summary>
        /// Converts Atributes and Hierarchies into an Analysis Services Dimension, with attribute
        /// relationships chained from the key.
        /// </summary>
        public void BuildAnalyticalDimension()
        {
            AnalyticalDimension = new Dimension {Name = Utils.AnaliticalName(BI4Name), ID = Utils.CheckReservedWords(Name)};

            Utils.AddTranslations(Translations, AnalyticalDimension);
            
            DimensionAttribute parentAtr = null;
            DimensionAttribute subAtr = null;
            
            // Descending usage puts Key ahead of Regular attributes, so parentAtr is set before
            // the rest are reached. The grouping keeps the first attribute of each name in that
            // order.
            foreach (var atribute in Atributes.OrderByDescending(x => x.Usage).GroupBy(z => z.Name)
                .Select(o => o.First()))
            {
                
                // Only the attribute whose ID equals the dimension ID keeps its bare name; the
                // others are prefixed, so "City" in dimension "Customer" becomes "Customer City".
                string atrName = AnalyticalDimension.ID != atribute.ID
                    ? AnalyticalDimension.Name + " " + atribute.Name
                    : atribute.Name;

                DimensionAttribute newAtr = null;

                newAtr = AnalyticalDimension.Attributes.Add(atrName, atribute.ID);

                newAtr.OrderBy = Microsoft.AnalysisServices.OrderBy.Key;
                newAtr.Usage = atribute.Usage;

                // The key attribute is hidden. The attribute sharing the dimension ID hangs off
                // the key and becomes subAtr. Later attributes hang off subAtr, and any reached
                // before subAtr is set get no relationship.
                if (atribute.Usage == Microsoft.AnalysisServices.AttributeUsage.Key)
                {
                    parentAtr = newAtr;
                    newAtr.AttributeHierarchyVisible = false;
                }

                else
                    if (AnalyticalDimension.ID == atribute.ID)
                {
                    if (parentAtr != null)
                    {
                        subAtr = newAtr;
                        parentAtr.AttributeRelationships.Add(newAtr.ID);
                    }
                }
                else
                {
                    if (subAtr != null)
                        subAtr.AttributeRelationships.Add(newAtr.ID);
                }
                
                // Key and name both read the same source column of the "dim_" table; the name is
                // typed WChar.
                newAtr.KeyColumns.Add(new Microsoft.AnalysisServices.DataItem(Type + "_" + TableModule.MainTable.Name,
                    atribute.SourceColumn, atribute.Type));

                newAtr.NameColumn = new Microsoft.AnalysisServices.DataItem(Type + "_" + TableModule.MainTable.Name,
                    atribute.SourceColumn, OleDbType.WChar);
                 
                foreach(var tran in atribute.Translations)
                {
                    // Translated captions are prefixed with the dimension's caption in the same
                    // language, except for the attribute sharing the dimension ID.
                    var prefix = AnalyticalDimension.ID != atribute.ID ? AnalyticalDimension.Translations.FindByLanguage(tran.Key) : null;
                    newAtr.Translations.Add(tran.Key, (prefix!=null?prefix.Caption + " " : "")+ tran.Value);
                }
            }

            foreach (var hierarchy in Hierarchies.Distinct())
            {
                var hierarchyName = Utils.AnaliticalName(hierarchy.Name);

                // The ID comes from the list position, so the first hierarchy is "Hierarchy 0".
                var hierarchyID = "Hierarchy " + Hierarchies.IndexOf(hierarchy);

                Hierarchy hierarchyLevel = null;

                // A hierarchy whose analytical name is already taken is skipped whole, levels
                // included.
                if (!AnalyticalDimension.Hierarchies.ContainsName(hierarchyName))
                {


                    hierarchyLevel = AnalyticalDimension.Hierarchies.Add(hierarchyName, hierarchyID);

                    Utils.AddTranslations(hierarchy.Translations, hierarchyLevel);

                    foreach (var lvl in hierarchy.Levels)
                    {
                        var lvlName = Utils.AnaliticalName(lvl.Name);
                        
                        var lvlID = Utils.AnaliticalName(lvl.Name);
                        
                        var addedLvl = hierarchyLevel.Levels.Add(lvlName, lvlID);
                        
                        Utils.AddTranslations(lvl.Translations, addedLvl);

                        // Links the level to the attribute whose ID equals the level's source
                        // name.
                        addedLvl.SourceAttributeID = lvl.SourceName;

                    }

                }

            }
        }
        
        /// <summary>
        /// Doubles single quotes for SQL literals, so O'Neil becomes O''Neil; a null value throws
        /// NullReferenceException.
        /// </summary>
        public string SQLString(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Returns null whatever path and priority are passed.
        /// </summary>
        public override string[] GenerateScript(string path, int priority)
        {
            return null;
        }
    }
}
