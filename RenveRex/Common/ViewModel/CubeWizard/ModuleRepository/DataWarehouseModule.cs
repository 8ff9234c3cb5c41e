/*
 * Turns a set of source tables into a warehouse object made of four sub-modules: a staging layer,
 * a view over the staged tables, a target table and a load step. CreateStage must run before
 * AddStageTable, and CreateDWH must run before the view, table and load builders, because those
 * read the fields these two methods set. BuildView fills the view's main table, BuildTable derives
 * the target table from that view, and BuildLoad then relies on the business key that BuildTable
 * defines. Save asks each dependency module to write its script and collects the results.
 */
namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;

    public class DataWarehouseModule : Module
    {
        /// <summary>
        /// Of the four sub-module fields only Stage is written by Json.NET; View, TableModule and
        /// LoadModule are excluded from serialization.
        /// </summary>
        [JsonProperty(Order = 2)]
        public Stage Stage;
        [JsonIgnore]
        public View View;
        [JsonIgnore]
        public TableModule TableModule;
        [JsonIgnore]
        public Load LoadModule;

        public DataWarehouseModule(string name, DataSource dataSource) : base(name, dataSource)
        {
        }

        /// <summary>
        /// Registers the sub-modules in the order stage, table, view, load; call it after
        /// CreateStage and CreateDWH so none of the fields is still null.
        /// </summary>
        public void AddDependancy()
        {
            Dependancy.Add(this.Stage);
            Dependancy.Add(this.TableModule);
            Dependancy.Add(this.View);
            Dependancy.Add(LoadModule);
        }

        public void CreateStage()
        {
            this.Stage = new Stage(this.Name, this.DataSource);
            // The stage shares the module's own name and type.
            this.Stage.Type = this.Type;
        }

        public void CreateDWH()
        {
            // For Name "Customer" and Type "dim" this creates view CustomerView with main table
            // dim.CustomerView, table module CreateTableCustomer with main table dim.Customer, and
            // load module LoadCustomer.
            this.View = new View(this.Name + "View", this.DataSource);
            this.View.MainTable = new StageTable(null) {
                Name = this.Name + "View",
                Schema = this.Type
            };
            this.View.Type = this.Type;

            this.TableModule = new TableModule("CreateTable" + this.Name, this.DataSource);
            this.TableModule.MainTable = new StageTable(null) {
                Name = this.Name,
                Schema = this.Type
            };
            this.TableModule.Type = this.Type;

            this.LoadModule = new Load("Load" + this.Name, this.DataSource);
            // The load shares the same table object, so the columns and keys set later by
            // BuildTable are exactly what BuildLoad reads.
            this.LoadModule.MainTable = this.TableModule.MainTable;
            this.LoadModule.Type = this.Type;
        }

        /// <summary>
        /// Finds or creates the stage table by source table ID and merges in only what is missing,
        /// so calling it again for the same source table adds new columns and indexes without
        /// duplicating existing ones.
        /// </summary>
        public StageTable AddStageTable(SourceTable table, bool use = true)
        {
            //grab the stagetable that relates to the source table
            StageTable stageTable = this.Stage.Tables.Where(x => x.ID == table.ID).FirstOrDefault();
            //if there isn't create it
            if (stageTable == null)
            {
                stageTable = new StageTable(table) {
                    Schema = "stage"
                };//set the schema to stage
                this.Stage.Tables.Add(stageTable);//add the table to the stage
            }

            foreach (var col in table.Columns)
            {
                var stageColumn = stageTable.Columns.Where(x => x.ID == col.ID).FirstOrDefault();
                if (stageColumn == null)
                {
                    // Source columns with no merged column or an incompatible merged type are
                    // never staged, and they are later dropped from indexes as well.
                    if (col.MergedColumn == null) continue;
                    if (!Utils.CompatibleStageColumns(col.MergedColumn.Type)) continue;
                    stageColumn = new StageColumn(col);
                    stageColumn.Use = use;
                    stageColumn.ObjectType = col.Type == "Decimal" ? "Measure" : "Dimension";

                    // A primary column is always used and classed as a key, overriding both the
                    // use argument and the Decimal-based measure/dimension choice.
                    if (stageColumn.IsPrimary)
                    {
                        stageColumn.ObjectType = "Primary key";
                        stageColumn.Use = true;
                    }
                    stageTable.Add(stageColumn);
                }
            }

            foreach (var index in table.Indexes)
            {
                // Indexes are matched by name, whereas columns are matched by ID.
                var indexS = stageTable.Indexes.Where(x => x.Name == index.Name).FirstOrDefault();
                if (indexS == null)
                {
                    indexS = new Index<StageColumn>(index.Name);
                    stageTable.Indexes.Add(indexS);

                    if (index.isPrimary)
                    {
                        stageTable.PrimaryKey = indexS;
                        indexS.isPrimary = true;
                    }
                }
                // This also runs for an existing index, appending columns the source index has
                // gained; a column that was never staged is left out without notice.
                foreach (var col in index.Columns)
                {
                    var indexCol = indexS.Columns.Where(x => x.ID == col.ID).FirstOrDefault();
                    if (indexCol == null)
                    {
                        var scol = stageTable.Columns.Where(x => x.ID == col.ID).FirstOrDefault();
                        if (scol != null)
                            indexS.Columns.Add(scol);
                    }
                }
            }

            Utils.AddDummyColumns(stageTable, true, true);
            return stageTable;
        }

        public Block AddViewTable(StageTable table)
        {
            ViewTable viewTable = new ViewTable(table, true);
            Block block = this.View.AddTable(viewTable);
            return block;
        }

        public ViewTable AddConnectedViewTable(TableRelation tabRelation, ViewTable vTable)
        {
            // Stages the related table, creating or merging it, and joins its view table to vTable
            // through a new relation.
            StageTable stageTable = this.AddStageTable(tabRelation.RelTable.RelTable, true);
            ViewTable viewTable = new ViewTable(stageTable, true);
            Relation rel = new Relation();
            rel.Table = viewTable;
            vTable.Relations.Add(rel);

            string refCol = "";
            // When the relation has no related column or merged column, refCol stays empty and the
            // column lookup below only matches a column with an empty name.
            if (tabRelation.RelTable.RelColumn != null && tabRelation.RelTable.RelColumn.MergedColumn != null) refCol = tabRelation.RelTable.RelColumn.MergedColumn.ColumnNameStage;
            // The from side is matched by column ID, but the to side is matched by stage column
            // name.
            var fromCol = vTable.Columns.FirstOrDefault(x => x.ID == tabRelation.Column.ID);//find the column that is related in the from table
            var toCol = viewTable.Columns.FirstOrDefault(x => x.Name == refCol);//find the column that is related in the to table

            Condition cond = new Condition(fromCol, toCol, " = ");//join the columns
            rel.Conditions.Add(cond);

            foreach (var filt in tabRelation.Filters)
            {
                // A value filter compares a custom expression column holding the literal with the
                // related column, instead of comparing two table columns.
                if (filt.isValue)
                {
                    fromCol = new ViewColumn(null);
                    fromCol.isCustom = true;
                    fromCol.Expresion = filt.Value;
                }
                else
                    fromCol = vTable.Columns.FirstOrDefault(x => x.Name == filt.Column.MergedColumn.ColumnNameStage);
                toCol = viewTable.Columns.FirstOrDefault(x => x.Name == filt.RelColumn.MergedColumn.ColumnNameStage);//find the column in the table

                cond = new Condition(fromCol, toCol, " = ");//join the columns
                rel.Conditions.Add(cond);
            }

            // Tables that both carry DataSourceID or CompanyID are also joined on those columns.
            // For example, one key plus one filter with both shared columns yields four equality
            // conditions.
            var fromColDS = vTable.Columns.Where(x => "DataSourceID" == x.Name).FirstOrDefault();
            var toColDS = viewTable.Columns.Where(x => "DataSourceID" == x.Name).FirstOrDefault();
            if( fromColDS != null && toColDS != null)
            { 
                Condition condDS = new Condition(fromColDS, toColDS, " = ");//join the columns
                rel.Conditions.Add(condDS); 
            }

            var fromColComp = vTable.Columns.Where(x => "CompanyID" == x.Name).FirstOrDefault();
            var toColComp = viewTable.Columns.Where(x => "CompanyID" == x.Name).FirstOrDefault();
            if (fromColComp != null && toColComp != null)
            { 
                Condition condComp = new Condition(fromColComp, toColComp, " = ");//join the columns
                rel.Conditions.Add(condComp); 
            }
            return viewTable;
        }

        public void BuildView()
        {
            // Only the first block is processed because of the break at the end of the loop; the
            // other blocks are consulted only to widen columns.
            foreach (Block block in this.View.Views)   //because the views can have the same columns
            {
                foreach (Atribute atribute in block.Atributes) //loop throught the atribues
                {
                    StageColumn vcol = new StageColumn(null) {
                        Name = atribute.Name,
                        Type = atribute.Column.Type,
                        Length = atribute.Column.Length,
                        Use = true,
                        IsPrimary = atribute.Column.IsPrimary
                    }; //create an atribute in the main table

                    if (atribute.Column.StageColumn != null && atribute.Column.StageColumn.SourceColumn != null)
                        vcol.SourceColumn = atribute.Column.StageColumn.SourceColumn;

                    this.View.MainTable.Add(vcol); //add the atribute to the table
                    // Every block, including the current one, is searched for an attribute with
                    // the same name, so the column ends up with the largest length found. For
                    // example, if Name is "50" in the first block and "100" in another, the column
                    // gets length 100 and the other block's type.
                    foreach (Block otherBlock in this.View.Views)
                    {
                        var same = otherBlock.Atributes.FirstOrDefault(x => x.Name == vcol.Name);

                        if (same != null && same.Column != null)
                        {
                            int l1 = 0, l2 = 0;
                            // A length that does not parse, such as "max", counts as 0 and can
                            // therefore never win the comparison.
                            int.TryParse(same.Column.Length, out l1);
                            int.TryParse(vcol.Length, out l2);
                            if (l1 > l2)
                            {
                                vcol.Length = same.Column.Length;
                                vcol.Type = same.Column.Type;
                            }

                        }
                    }
                }
                break;
            }
        }

        public void BuildLoad(View source)
        {
            //if dimension we need to update the looked up dimension records
            if (this.Type == "dim")
            {
                ViewTable block = new ViewTable(source.MainTable, true);
                this.LoadModule.Update = new Block(block);  //create the update block, because we have the source table

                //create the filters
                ViewTable dimtabU = new ViewTable(this.LoadModule.MainTable, true);
                // The target gets the next alias from the block so that it can be told apart from
                // the source table in the generated conditions.
                dimtabU.Alias = this.LoadModule.Update.GetNextAlias();

                Relation rel = new Relation();
                rel.Table = dimtabU;
                block.Relations.Add(rel);

                // Business key columns are identified by membership of their stage column in the
                // BusinessKey index, which BuildTable sets up, so BuildTable must run first.
                var bdims = dimtabU.Columns.Where(x => dimtabU.StageTable.BusinessKey.Columns.Contains(x.StageColumn)).ToList();

                foreach (var col in bdims.ToList())
                {
                    var toCol = block.Columns.Where(x => x.Name == col.Name).FirstOrDefault();
                    Condition cond = new Condition(col, toCol, " = ");
                    rel.Conditions.Add(cond);
                }
            }

            // The insert block is built for every type and is filtered so that it inserts only
            // rows whose business key is not already in the target.
            ViewTable block2 = new ViewTable(source.MainTable, true);
            this.LoadModule.Insert = new Block(block2);
            ViewTable dimtab = new ViewTable(this.LoadModule.MainTable, true);
            dimtab.Alias = this.LoadModule.Insert.GetNextAlias();

            string sql = "";

            var bdimsI = dimtab.Columns.Where(x => dimtab.StageTable.BusinessKey.Columns.Contains(x.StageColumn)).ToList();

            foreach (var col in bdimsI.ToList())
            {
                var toCol = block2.Columns.Where(x => x.Name == col.Name).FirstOrDefault();
                Condition cond = new Condition(col, toCol, " = ");
                sql += cond.FullNameQ;
                // " AND " is placed between conditions but not after the last one.
                if (bdimsI.IndexOf(col) < bdimsI.Count() - 1)
                    sql += " AND ";
            }

            // Example with business key columns A and B: NOT EXISTS (SELECT * FROM <table> WHERE
            // <A cond> AND <B cond>). With an empty business key no filter is added.
            var exists = "NOT EXISTS (SELECT * FROM " + dimtab.FullNameQ + " WHERE " + sql + ")\n";

            if (sql != "")
                this.LoadModule.Insert.Filters.Add( new Condition(exists));
        }

        public void BuildTable(View source, bool addKey = true)
        {
            StageColumn sc = null;
            // Every primary column of the view becomes part of the business key, whatever the
            // value of addKey.
            this.TableModule.MainTable.BusinessKey = new Index<StageColumn>("BusinessKey");
            foreach (StageColumn column in source.MainTable.Columns)
            {
                StageColumn col = new StageColumn(null) {
                    Name = column.Name,
                    Type = column.Type,
                    Length = column.Length,
                    Use = true
                };

                if (column.SourceColumn != null)
                    col.SourceColumn = column.SourceColumn;

                if (column.IsPrimary)
                {
                    this.TableModule.MainTable.BusinessKey.Columns.Add(col);
                    // Without a surrogate key, the first primary column becomes the table's
                    // primary key and is made non-nullable.
                    if ( !addKey && sc == null)
                    {
                       col.IsPrimary = true;
                        col.isNull = false;
                        sc = col;
                    }
                }

                this.TableModule.MainTable.Add(col);
            }

            if (addKey)
            {
                // With addKey, an int identity column named after the module is added and used as
                // the primary key instead.
                sc = new StageColumn(null) {
                    Name = GetIdentityName(this.Name + "ID"),
                    Type = "int",
                    IsPrimary = true,
                    isNull = false,
                    Use = true,
                    IsIdentity = true
                };
                this.TableModule.MainTable.Add(sc);
            }

            // The index name combines the schema and the module name, for example PK_dim_Customer.
            Index<StageColumn> ind = new Index<StageColumn>("PK_" + this.TableModule.MainTable.Schema + "_" + this.Name) {
                isPrimary = true,
                isClustered = true
            };
            ind.Columns.Add(sc);
            this.TableModule.MainTable.PrimaryKey = ind;
        }

        /// <summary>
        /// Appends "ID" until the name matches no existing column. For example, for Customer it
        /// returns "CustomerID", or "CustomerIDID" if that name is taken; recursion ends because
        /// the column list is finite.
        /// </summary>
        public string GetIdentityName(string name)
        {
            StageColumn column = this.TableModule.MainTable.Columns.Where(x => x.Name == name).FirstOrDefault();
            if (column == null)
                return name;
            else
                return GetIdentityName(name + "ID");
        }
        
        public Dictionary<string, string> Save(string path)
        {
            Dictionary<string, string> scripts = new Dictionary<string, string>();
            var dp = this.GetDependancy();
            // Starting at -1 with a pre-increment gives the first module index 0; a module that
            // returns null still uses up its number.
            int i = -1;
            foreach (var m in dp)
            {
                // Each module writes under a subfolder of path named after this module.
                var script = m.GenerateScript(System.IO.Path.Combine(path, this.Name), ++i);
                if (script != null)
                    scripts.Add(script[0], script[1]);
            }

            return scripts;
        }
    }
}
