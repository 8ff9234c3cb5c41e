/*
 * Models a data-warehouse fact: it turns a staged source table into measures, dimension links, a
 * second view, a fact table and the SQL modules that load it. Create (or Clear) must run first,
 * because CreateDWH builds the View2 view, the truncate and constraint procedure modules, and the
 * FactLoad module that later steps use. GenerateMesaures and GenerateActionItems then sync the
 * serialized Mesaures and ActionItems lists with the stage columns flagged Use. Build joins the
 * stage tables into View, calls BuildView2 to add dimension joins, keys and measures to View2, and
 * builds the table and load from View2. FactDimensions and the private modules are rebuilt each
 * time and excluded from JSON.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Common.ViewModel.CubeWizard.ModuleRepository;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class FactObject : DataWarehouseModule
    {
        /// <summary>
        /// Filled only by BuildView2 and emptied only by Clear, so a second Build without Clear
        /// adds each dimension again.
        /// </summary>
        [JsonIgnore]
        public List<FactDimension> FactDimensions = new List<FactDimension>();

        public bool IsNew { get; set; }
        public bool IsCustom { get; set; }
        /// <summary>
        /// These modules are rebuilt by CreateDWH from Name and Type, which is why they are
        /// excluded from JSON.
        /// </summary>
        [JsonIgnore]
        private View View2;
        [JsonIgnore]
        private FactLoad FactLoad;
        [JsonIgnore]
        private Module CreateConstraint;
        [JsonIgnore]
        private Module DropConstraint;
        [JsonIgnore]
        private Module Truncate;

        /// <summary>
        /// The Order values place these three collections after the base module's serialized
        /// members in the JSON output.
        /// </summary>
        [JsonProperty(Order = 8)]
        public ObservableCollection<ActionItem> ActionItems = new ObservableCollection<ActionItem>();
        [JsonProperty(Order = 9)]
        public ObservableCollection<BaseMeasure> Mesaures = new ObservableCollection<BaseMeasure>();
        [JsonProperty(Order = 10)]
        public ObservableCollection<ExtendedMeasure> ExtendedMeasures = new ObservableCollection<ExtendedMeasure>();

        public Dictionary<int, string> Translations = new Dictionary<int, string>();

        /// <summary>
        /// Type "fact" doubles as the SQL schema of View2's table and of the generated procedures.
        /// </summary>
        public FactObject(string name, DataSource dataSource) : base(name, dataSource)
        {
            Type = "fact";
        }

        /// <summary>
        /// The call order matters: AddDependancy and CreateMap use the Stage, TableModule and
        /// modules that the two Create calls make.
        /// </summary>
        public void Create()
        {
            CreateStage();
            CreateDWH();

            AddDependancy();
            CreateMap();

            TableModule.Init = false;
        }

        /// <summary>
        /// Worked example: with Name "Sales" this yields view table fact.SalesView2, procedures
        /// fact.TruncateSales, fact.DropConstraintSales and fact.CreateConstraintSales, and load
        /// module LoadSales.
        /// </summary>
        public void CreateDWH()
        {
            base.CreateDWH();
            View.MainTable.Schema = null;

            View2 = new View(Name + "View2", DataSource);
            View2.MainTable = new StageTable(null) { Name = Name + "View2", Schema = Type };
            View2.Type = Type;

            Truncate = new Module("Truncate" + Name, DataSource);
            Truncate.Type = Type;
            // Each template first drops any existing procedure of the same name, then recreates it
            // after GO, so the script can be rerun. This one truncates the fact table and reports
            // the deleted row count through @Output.
            Truncate.Template = "EXEC dbo.DropObject '" + Type + "." + Truncate.Name + "', 'P' \nGO \n" +
                "CREATE PROCEDURE " + Type + "." + Truncate.Name + " \n" +
                "   @DeletedRowCount int = 0 OUTPUT, \n" +
                "   @Output nvarchar(max) = NULL OUTPUT \n" +
                "AS \n" +
                "    EXEC setup.TruncateDWTable '" + Type + "', '" + Name + "', 0, @DeletedRowCount OUTPUT \n" +
                "    SET @Output = N'Deleted ' + CAST(@DeletedRowCount AS nvarchar(255)) + ' rows' \n" +
                "GO \n";

            DropConstraint = new Module("DropConstraint" + Name, DataSource);
            DropConstraint.Type = Type;
            // Drops the fact table's constraints and indexes only when setup.IsFullLoad returns 1
            // for this fact. In other cases the procedure does nothing.
            DropConstraint.Template = "EXEC dbo.DropObject '" + Type + "." + DropConstraint.Name + "', 'P' \nGO \n" +
                "CREATE PROCEDURE " + Type + "." + DropConstraint.Name + " \n" +
                "   @Output nvarchar(max) = NULL OUTPUT \n" +
                "AS \n" +
                "   IF setup.IsFullLoad('" + Type + "', '" + Name + "') = 1 \n" +
                "   BEGIN \n" +
                "       EXEC setup.DropFactTableConstraints @TableList='" + Name + "', @Output=@Output OUTPUT \n" +
                "       EXEC setup.DropFactTableIndex @TableList='" + Name + "', @Output=@Output OUTPUT \n" +
                "   END \n" +
                "GO \n";

            CreateConstraint = new Module("CreateConstraint" + Name, DataSource);
            CreateConstraint.Type = Type;
            // Unlike DropConstraint, this recreates constraints and indexes with no full-load
            // check.
            CreateConstraint.Template = "EXEC dbo.DropObject '" + Type + "." + CreateConstraint.Name + "', 'P' \nGO \n" +
                "CREATE PROCEDURE " + Type + "." + CreateConstraint.Name + " \n" +
                "   @Output nvarchar(max) = NULL OUTPUT \n" +
                "AS \n" +
                "   EXEC setup.CreateFactTableConstraints @TableList='" + Name + "', @Output=@Output OUTPUT \n" +
                "   EXEC setup.CreateFactTableIndex @TableList='" + Name + "', @Output=@Output OUTPUT \n" +
                "GO \n";

            // The load writes into the TableModule's main table and gets both views, so CreateDWH
            // must run before anything reads FactLoad.
            FactLoad = new FactLoad("Load" + Name, DataSource);
            FactLoad.MainTable = TableModule.MainTable;
            FactLoad.Type = Type;
            FactLoad.View = View;
            FactLoad.View2 = View2;
        }

        public void CreateMap()
        {
            // The map is emptied first, so Clear can rebuild it without keeping entries from an
            // earlier call. Each escaped angle-bracket pattern is paired with the TableModule
            // method that produces its text.
            this.Map.Clear();
            Map.Add("\\<BI4NAME\\>", TableModule.GetName);
            this.Map.Add("\\<BI4TABLEFULLNAME\\>", this.TableModule.GetTableFullName);
            this.Map.Add("\\<BI4CONSTRAINTS\\>", this.TableModule.GenerateConstraints);
            this.Map.Add("\\<BI4INDEXES\\>", this.TableModule.GenerateIndexes);
            this.Map.Add("\\<BI4COLUMNS\\>", this.TableModule.GenerateColumns);
        }

        /// <summary>
        /// Adds in a fixed sequence: stage, table, drop-constraint procedure, truncate procedure,
        /// load, then create-constraint procedure. Clear empties the list before calling this, so
        /// nothing is added twice.
        /// </summary>
        public void AddDependancy()
        {
            this.Dependancy.Add(this.Stage);
            this.Dependancy.Add(TableModule);
            this.Dependancy.Add(this.DropConstraint);
            this.Dependancy.Add(this.Truncate);
            this.Dependancy.Add(this.FactLoad);
            this.Dependancy.Add(this.CreateConstraint);
        }

        /// <summary>
        /// Adds a BaseMeasure for each used stage column typed "Measure" that has none yet. It
        /// removes measures whose source column is no longer used or no longer a measure. Existing
        /// measures keep their user edits.
        /// </summary>
        public void GenerateMesaures(StageTable sTable)
        {
            BaseMeasure item;
            // Add
            foreach (var fitem in sTable.Columns.Where(x => x.Use && x.ObjectType == "Measure"))
            {
                // A match is by SourceField equality, so a column that already has a measure is
                // left untouched.
                item = Mesaures.Where(x => x.SourceField.Equals(fitem)).FirstOrDefault();
                if (item == null)
                {
                    item = new BaseMeasure();
                    item.SourceField = fitem;
                    item.FactColumn = null;
                    item.Name = Utils.AnaliticalName(fitem.SourceColumn.Name);
                    item.Operation = "SUM";
                    // Every new measure is grouped under this fact's analytical name, with SUM and
                    // format "#,#0.00" as defaults.
                    item.Group = Utils.AnaliticalName(BI4Name);
                    item.Visible = true;
                    item.Format = "#,#0.00";
                    item.OppositeSign = false;

                    Utils.AddTranslations(fitem.SourceColumn.Translations, item, false);

                    Mesaures.Add(item);
                }
            }

            // Remove
            for (int i = Mesaures.Count - 1; i >= 0; i--)
            {
                // The loop runs from the end, so RemoveAt does not shift the items still to be
                // checked.
                if (!Mesaures[i].SourceField.Use || Mesaures[i].SourceField.ObjectType != "Measure")
                {
                    // Extended measures built on a removed base measure are removed with it, so
                    // none are left pointing at a deleted measure.
                    for (int j = ExtendedMeasures.Count - 1; j >= 0; j--) if (ExtendedMeasures[j].BaseMeasure == Mesaures[i]) ExtendedMeasures.RemoveAt(j);
                    Mesaures.RemoveAt(i);
                }
            }

            // The field is replaced by a new collection sorted by source column ID. For example,
            // measures on columns with IDs 3 then 1 end up ordered 1, 3.
            Mesaures = new ObservableCollection<BaseMeasure>(Mesaures.OrderBy(x => x.SourceField.ID));
        }

        /// <summary>
        /// Syncs ActionItems with the used stage columns typed "Dimension". Columns that appear in
        /// the source table's relations are handled first, then plain columns, and existing items
        /// are kept as they are.
        /// </summary>
        public void GenerateActionItems(StageTable sTable)
        {
            ActionItem item;

            // First drops items whose column is no longer used or no longer a dimension.
            for (int i = ActionItems.Count - 1; i >= 0; i--)
            {
                if (!ActionItems[i].Column.Use || ActionItems[i].Column.ObjectType != "Dimension") ActionItems.RemoveAt(i);
            }

            var scolList = sTable.Columns.Where(x => x.Use && x.ObjectType == "Dimension").ToList();
            // Only dimension columns that are the Column of some relation on the source table are
            // handled here.
            foreach (var scol in scolList.Where(x => sTable.SourceTable.TableRelations.Select(y => y.Column).Contains(x.SourceColumn)))
            {
                // A column that is the ConditionColumn of an item's Type 2 relation, or a
                // non-value filter column of an item's Type 4 relation, is skipped. Such a column
                // gets no action item of its own.
                if (ActionItems.Where(x => x.TableRelation != null && x.TableRelation.Type == 2).Select(y => y.TableRelation.ConditionColumn).Contains(scol.SourceColumn)) continue;

                bool check = false;
                foreach (var g in ActionItems.Where(x => x.TableRelation != null && x.TableRelation.Type == 4).Select(y => y.TableRelation.Filters.Where(w => !w.isValue)))
                {
                    if (g.Select(z => z.Column).Contains(scol.SourceColumn)) check = true;
                }
                if (check) continue;

                foreach (var a in sTable.SourceTable.TableRelations.Where(x => x.Column == scol.SourceColumn))
                {
                    // Items are matched by column ID. When a column has several relations, the
                    // item is created on the first one, and later relations reuse it instead of
                    // adding another.
                    ActionItem ai = ActionItems.Where(y => y.Column.ID == scol.ID).FirstOrDefault();
                    if (ai == null)
                    {
                        ai = new ActionItem(scol, DataSource);
                        ai.Deploy = true;
                        ai.Modified = false;
                        ai.Overwrite = true;
                        ActionItems.Add(ai);

                        ai.SourceList.Add("Referenced Table");
                        ai.SourceList.Add("Current Field");

                        // The relation is cloned, so edits to the item do not change the source
                        // table's relation.
                        ai.TableRelation = a.Clone();

                        // "Existing" is offered and preselected only when the data source already
                        // has a dimension for this relation. Otherwise "New" is the only choice.
                        var x = this.DataSource.GetExistingDimensionByTableRelation(ai.TableRelation);
                        if (x != null)
                        {
                            ai.ActionList.Add("New");
                            ai.ActionList.Add("Existing");
                            ai.Action = "Existing";
                        }
                        else
                        {
                            ai.ActionList.Add("New");
                            ai.Action = "New";
                        }
                    }

                    // The columns a Type 2 or Type 4 relation depends on are switched to Use, so
                    // they stay in the stage table. This runs for new and existing items alike.
                    if (ai.TableRelation != null && ai.TableRelation.Type == 2)
                    {
                        var scol2 = sTable.Columns.Where(x => x.SourceColumn == ai.TableRelation.ConditionColumn).FirstOrDefault();
                        if (!scol2.Use) scol2.Use = true;
                    }
                    if (ai.TableRelation != null && ai.TableRelation.Type == 4)
                    {
                        foreach (var col in ai.TableRelation.Filters.Where(x => !x.isValue).Select(y => y.Column))
                        {
                            var scol2 = sTable.Columns.Where(x => x.SourceColumn == col).FirstOrDefault();
                            if (!scol2.Use) scol2.Use = true;
                        }
                    }
                }
            }

            // Dimension columns with no relation become simple items whose dimension is built from
            // the field itself.
            foreach (var scol in scolList.Where(x => !sTable.SourceTable.TableRelations.Select(y => y.Column).Contains(x.SourceColumn)))
            {
                if (ActionItems.Where(x => x.TableRelation != null && x.TableRelation.Type == 2).Select(y => y.TableRelation.ConditionColumn).Contains(scol.SourceColumn)) continue;

                bool check = false;
                foreach (var g in ActionItems.Where(x => x.TableRelation != null && x.TableRelation.Type == 4).Select(y => y.TableRelation.Filters.Where(w => !w.isValue)))
                {
                    if (g.Select(z => z.Column).Contains(scol.SourceColumn)) check = true;
                }
                if (check) continue;

                ActionItem ai = ActionItems.Where(x => x.Column.ID == scol.ID).FirstOrDefault();
                if (ai == null)
                {
                    ai = new ActionItem(scol, DataSource);
                    ai.Deploy = true;
                    ai.Modified = false;
                    ai.Overwrite = true;
                    ActionItems.Add(ai);

                    // A datetime column can only map to an existing dimension. The continue skips
                    // the source list and the Simple flag.
                    if (ai.Column.Type == "datetime")
                    {
                        ai.ActionList.Add("Existing");
                        ai.Action = "Existing";
                        continue;
                    }

                    ai.ActionList.Add("New");
                    ai.ActionList.Add("Existing");

                    ai.SourceList.Add("Current Field");

                    ai.Simple = true;
                    ai.Action = "New";
                }
            }

            // Action is sorted descending, so "New" items come before "Existing" ones, and ties
            // are then sorted by Source.
            ActionItems = new ObservableCollection<ActionItem>(ActionItems.OrderByDescending(x => x.Action).ThenBy(y => y.Source));
        }

        /// <summary>
        /// Reads the View built by BuildView and the current ActionItems and Mesaures, so those
        /// must be set first. Puts a table over View's main table into View2 and adds joins, key
        /// columns and measure columns to View2's table.
        /// </summary>
        public void BuildView2(StageTable sTable)
        {
            // Each source block with a StageTimestamp column gets a filter, so View only returns
            // rows newer than @MaxTimestamp.
            foreach (Block b in this.View.Views)
            {
                var v = b.Table.Columns.FirstOrDefault(x => x.Name == "StageTimestamp");
                if (v != null) b.Filters.Add(new Condition(v.FullNameQ + " > @MaxTimestamp"));
            }

            ViewTable vt = new ViewTable(this.View.MainTable, true);
            var block = View2.AddTable(vt);
            // Default attributes are cleared, so View2 exposes only the columns added below.
            block.Atributes.Clear();

            ViewColumn vc;
            Atribute at;
            StageColumn sc;

            ViewTable vt2;
            Relation r;
            ViewColumn vc1, vc2;
            Condition c;
            FactDimension fd;

            // DataSourceId and CompanyID
            foreach (var stagecol in sTable.Columns.Where(y => y.Use && y.ObjectType == "Primary key"))
            {
                // Primary-key stage columns are copied into View2's table with their type, length
                // and primary flag.
                vc = vt.Columns.FirstOrDefault(x => x.StageColumn.Name == stagecol.Name);
                if (vc != null)
                {
                    // Create Atributs
                    at = new Atribute(vc);
                    block.Atributes.Add(at);

                    // Create StageColumn
                    sc = new StageColumn(vc.StageColumn.SourceColumn);
                    sc.Name = vc.Name;
                    sc.Type = vc.Type;
                    sc.Length = vc.Length;
                    sc.Use = true;
                    sc.IsPrimary = vc.IsPrimary;
                    View2.MainTable.Add(sc);

                    if (vc.Name == "CompanyID")
                    {
                        fd = new FactDimension();
                        fd.Dimension = this.DataSource.GetExistingDimensionByName("Company");
                        // If there is no Company dimension, the CompanyID column is still copied
                        // but no join is added.
                        if (fd.Dimension == null) continue;
                        fd.KeyColumn = sc;
                        fd.Name = fd.Dimension.Name;
                        fd.BI4Name = fd.Dimension.BI4Name;
                        FactDimensions.Add(fd);

                        vt2 = new ViewTable(fd.Dimension.TableModule.MainTable, true);
                        vt2.Alias = block.GetNextAlias();
                        r = new Relation();
                        r.Name = "Company";
                        r.Table = vt2;
                        vt.Relations.Add(r);

                        vc1 = vt.Columns.Where(x => "CompanyID" == x.Name).FirstOrDefault();
                        vc2 = vt2.Columns.Where(x => "CompanyID" == x.Name).FirstOrDefault();
                        if (vc1 != null && vc2 != null)
                        {
                            c = new Condition(vc1, vc2, " = ");
                            r.Conditions.Add(c);
                        }
                    }
                }
            }

            // Dims
            foreach (var ai in ActionItems.Where(x => x.Deploy))
            {
                // Each deployed action item becomes a FactDimension and a join from the fact view
                // to its dimension table.
                fd = new FactDimension();
                vt2 = new ViewTable();
                r = new Relation();

                fd.BI4Name = Utils.AnaliticalName(ai.BI4Name);
                fd.Name = Utils.SqlName(ai.BI4Name);

                // A new item creates and fully initialises a DimensionObject. An existing one is
                // found by ai.Value, and a missing one stops the whole build with an exception.
                if (ai.New)
                {
                    fd.Dimension = new DimensionObject(fd.Name, DataSource);
                    fd.Dimension.BI4Name = ai.BI4Name;
                    fd.Dimension.IsNew = true;
                    fd.Dimension.Create();

                    Utils.AddTranslations(ai.Translations, fd.Dimension, false);
                }
                else
                {
                    fd.Dimension = this.DataSource.GetExistingDimensionByBI4Name(ai.Value);
                    if (fd.Dimension == null)
                        throw new Exception("Existing dimension does not exist on the Data Source!");
                }

                ai.DimConnections.Clear();
                // DimConnections is cleared first, because the check below reads what the Build
                // call puts into it. Table-based and existing items build from the relation, plain
                // new fields from the field.
                if (ai.IsTable || !ai.New)
                    vt2 = fd.Dimension.BuildFromRelation(ai, vt);
                else
                    vt2 = fd.Dimension.BuildFromField(ai, vt);

                // Remove non connected
                if (ai.DimConnections.Count == 0)
                {
                    // A dimension with no connections is left out: it gets no join, no key column
                    // and no FactDimensions entry.
                    continue;
                }

                FactDimensions.Add(fd);

                vt2.Alias = block.GetNextAlias();
                r = new Relation();
                r.Name = fd.Name;
                r.Table = vt2;
                vt.Relations.Add(r);

                // Each primary column of the dimension adds a key column named after the dimension
                // plus "ID". If there are several, KeyColumn ends on the last one.
                foreach (var sv in vt2.Columns.Where(x => x.StageColumn.IsPrimary))
                {
                    sc = new StageColumn(sv.StageColumn.SourceColumn);
                    sc.Name = fd.Name + "ID";
                    sc.Type = sv.Type;
                    sc.Length = sv.Length;
                    sc.Use = true;
                    View2.MainTable.Add(sc);
                    fd.KeyColumn = sc;

                    at = new Atribute(sv);
                    // ISNULL maps fact rows with no matching dimension row to key 0.
                    sv.Expresion = "ISNULL(" + sv.FullNameQ + ", 0)";
                    sv.isCustom = true;
                    at.Name = fd.Name + "ID";
                    block.Atributes.Add(at);
                }

                // DataSourceID and CompanyID equality is added only when both sides have the
                // column. The connections gathered by the dimension build are added after them.
                vc1 = vt.Columns.Where(x => "DataSourceID" == x.Name).FirstOrDefault();
                vc2 = vt2.Columns.Where(x => "DataSourceID" == x.Name).FirstOrDefault();
                if (vc1 != null && vc2 != null)
                {
                    c = new Condition(vc1, vc2, " = ");
                    r.Conditions.Add(c);
                }

                vc1 = vt.Columns.Where(x => "CompanyID" == x.Name).FirstOrDefault();
                vc2 = vt2.Columns.Where(x => "CompanyID" == x.Name).FirstOrDefault();
                if (vc1 != null && vc2 != null)
                {
                    c = new Condition(vc1, vc2, " = ");
                    r.Conditions.Add(c);
                }

                foreach (var pair in ai.DimConnections)
                {
                    Condition c2 = new Condition(pair.Key, pair.Value, " = ");
                    r.Conditions.Add(c2);
                }

            }

            // Mesaures
            foreach (var mes in Mesaures)
            {
                // A measure whose source column is not in the view is skipped, and its FactColumn
                // stays as it was.
                vc = vt.Columns.FirstOrDefault(x => x.StageColumn.Name == mes.SourceField.Name);
                if (vc != null)
                {
                    // Create StageColumn
                    sc = new StageColumn(vc.StageColumn.SourceColumn);
                    sc.Name = vc.Name;
                    sc.Type = vc.Type;
                    sc.Length = vc.Length;
                    sc.Use = true;
                    sc.IsPrimary = vc.IsPrimary;
                    View2.MainTable.Add(sc);

                    // Create Atributs
                    at = new Atribute(vc);
                    block.Atributes.Add(at);

                    mes.FactColumn = sc;

                    // Measures marked OppositeSign are negated in the view expression, unless
                    // flagged Duplicate.
                    if (mes.OppositeSign && !mes.Duplicate)
                    {
                        vc.Expresion = "-" + vc.FullName;
                        vc.isCustom = true;
                    }

                }
            }

        }

        /// <summary>
        /// Order matters: BuildView must fill View before BuildView2 reads it, and View2 must be
        /// complete before the table and load are built from it. Only the first stage table is
        /// passed to BuildView2.
        /// </summary>
        public void Build()
        {
            foreach (var item in this.Stage.Tables)
            {
                this.TableModule.SourceTables.Add(item.SourceTable);
                this.View.AddTable(new ViewTable(item, true));
            }
            this.BuildView();

            this.BuildView2(this.Stage.Tables.FirstOrDefault());
            this.BuildTable(View2, true);

            this.BuildLoad(View2);
        }

        /// <summary>
        /// Rebuilds the generated modules, dependencies and map from scratch and empties
        /// FactDimensions, so a later Build starts clean. ActionItems and Mesaures are kept.
        /// </summary>
        public void Clear()
        {
            this.Dependancy.Clear();
            this.FactDimensions.Clear();
            this.CreateDWH();
            this.AddDependancy();
            this.CreateMap();
            TableModule.Init = false;
        }

        /// <summary>
        /// Produces no script: both arguments are ignored and null is returned.
        /// </summary>
        public override string[] GenerateScript(string path, int priority)
        {
            return null;
        }
    }
}
