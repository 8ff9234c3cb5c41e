/*
 * Describes a stage layer and the view model built on top of it. A Stage holds StageTables, each
 * normally built from a SourceTable and its merged metadata. Export pairs each stage table with
 * its MergedTable in the data source and copies it with cloned references, non-custom indexes,
 * primary keys and the used columns. GenerateScript writes that list to an XML file. ViewTable,
 * ViewColumn, Relation, Condition and Atribute wrap stage tables and columns under aliases to
 * describe views, building plain and bracket-quoted names through FullName and FullNameQ.
 */
using RenveRex.Model;
using RenveRex.Data.Helper;
using RenveRex.Utility;
using RenveRex.Utility.Serialization;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.Wizard;
using System.ComponentModel.Composition;
using RenveRex.Helpers;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class Stage : Module
    {
        /// <summary>
        /// Filled by MEF composition; it stays null on a Stage created with new and never composed.
        /// </summary>
        [Import(typeof(ICustomizationService))]
        private ICustomizationService customizationService { get; set; }
        public List<StageTable> Tables = new List<StageTable>();
        public Stage(string name, DataSource dataSource) : base(name, dataSource)
        {
        }
        /// <summary>
        /// Builds the export list from the data source's merged tables, keeping only what this
        /// stage selects, and marks every exported table and column IsSelected.
        /// </summary>
        public List<MergedTable> Export()
        {
            List<MergedTable> meTables = new List<MergedTable>();
            foreach (var stageTable in Tables)
            {
                // Matched on the source table ID, taking the first hit; stage tables with no
                // matching merged table are left out of the result.
                MergedTable mergedTable = this.DataSource.MergedTables.Where(x => stageTable.ID == x.TableID).FirstOrDefault();
                if (mergedTable != null)
                {
                    // The copy is added to the result before its lists are filled, which is
                    // harmless because the list holds the same reference. Its references, indexes
                    // and keys are replaced with new lists so they are not the lists of
                    // mergedTable.
                    var eMergedTable = this.DataSource.SetMergedTableValues(mergedTable);
                    eMergedTable.IsSelected = true;
                    meTables.Add(eMergedTable);
                    eMergedTable.DataSourceReferences = new List<DataSourceReference>();

                    foreach (var item in mergedTable.DataSourceReferences)
                        eMergedTable.DataSourceReferences.Add(item.Clone());

                    eMergedTable.StageIndex = new List<TableIndex>();
                    // Custom indexes are dropped, so only the non-custom stage indexes travel with
                    // the export.
                    foreach (var item in mergedTable.StageIndex.Where(x => !x.IsCustom))
                        eMergedTable.StageIndex.Add(item.Clone());

                    eMergedTable.PrimaryKeys = new List<string>(mergedTable.PrimaryKeys);
                    // Columns are appended to the MergedColumns list as SetMergedTableValues
                    // returned it, since that list is not cleared here. Unused columns and columns
                    // without a source or merged column are skipped.
                    foreach (var item in stageTable.Columns.Where(x => x.Use))
                    {
                        if (item.SourceColumn == null)
                            continue;
                        if (item.SourceColumn.MergedColumn == null)
                            continue;

                        // Looked up by ColumnNameStage in the original merged table, first match
                        // wins; a name with no match adds nothing.
                        var column = mergedTable.MergedColumns.Where(y => item.SourceColumn.MergedColumn.ColumnNameStage == y.ColumnNameStage).FirstOrDefault();

                        if (column != null)
                        {
                            var clone = column.Clone();
                            clone.IsSelected = true;
                            eMergedTable.MergedColumns.Add(clone);
                        }
                    }
                }
            }
            return meTables;
        }

        /// <summary>
        /// Writes the export to CustomFolder("fw")/path/Type.Name.tac and returns null, so callers
        /// get no script lines. For example, Type "Stage" and Name "Sales" give "Stage.Sales.tac".
        /// </summary>
        public override string[] GenerateScript(string path, int priority)
        {
            var _folder = Path.Combine(DataSource.CustomFolder("fw"), path);
            var fileName = Path.Combine(_folder, this.Type + "." + this.Name + ".tac");
            var tablesColumnsFileHelper = new TablesColumnsFileHelper(null);

            // The folder is created first because serializing writes the file directly into it.
            if (!Directory.Exists(_folder))
                Directory.CreateDirectory(_folder);
            FileXmlSerializer.Serialize<List<MergedTable>>(fileName, Export(), false);
            return null;
        }
    }

    /// <summary>
    /// Named constraint; the constructor sets only Name, and Type stays null until assigned.
    /// </summary>
    public class Constraint
    {
        public string Type;
        public string Name;
        public Constraint(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// Named list of columns, generic over the column type; StageTable uses it with StageColumn for
    /// its keys and indexes.
    /// </summary>
    public class Key<T>
    {
        public string Name;
        public bool isPrimary = false;
        public List<T> Columns = new List<T>();

        public Key(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// Adds clustered and unique flags to a key; both default to false.
    /// </summary>
    public class Index<T> : Key<T>
    {
        public bool isClustered = false;
        public bool isUnique = false;

        public Index(string name) : base(name)
        {
        }
    }

    /// <summary>
    /// A join from a view table, described by a list of conditions.
    /// </summary>
    public class Relation
    {
        public ViewTable Table;
        public string Name;
        public List<Condition> Conditions = new List<Condition>();
        public Relation()
        {
        }
    }

    /// <summary>
    /// Either a structured comparison of two columns or, when isCustom, free text held in Name. For
    /// example, a structured condition with Left "o.ID", Operator " = " and Right "c.ID" gives
    /// FullName "o.ID = c.ID" and FullNameQ "o.[ID] = c.[ID]".
    /// </summary>
    public class Condition
    {
        public string Name;
        public ViewColumn Left;
        public ViewColumn Right;
        [Newtonsoft.Json.JsonIgnore]
        public string FullName { get { return isCustom ? Name : Left.FullName + Operator + Right.FullName; } }
        [Newtonsoft.Json.JsonIgnore]
        public string FullNameQ { get { return isCustom ? Name : Left.FullNameQ + Operator + Right.FullNameQ; } }
        /// <summary>
        /// The field default "=" has no spaces, so conditions made with the parameterless
        /// constructor join as "o.ID=c.ID". The two-column constructor's default " = " adds the
        /// spaces.
        /// </summary>
        public string Operator = "=";
        public bool isCustom = false;

        public Condition()
        {
        }

        public Condition(ViewColumn left, ViewColumn right, string op = " = ")
        {
            this.Left = left;
            this.Right = right;
            this.Operator = op;
        }

        /// <summary>
        /// Marks the condition custom, so FullName and FullNameQ return this text as is.
        /// </summary>
        public Condition(string name)
        {
            this.Name = name;
            isCustom = true;
        }
    }

    /// <summary>
    /// Assigns a column to an output name; for Name "Amount" on alias "s", FullNameQ is "[Amount] =
    /// s.[Amount]".
    /// </summary>
    public class Atribute
    {
        public string Name;
        public ViewColumn Column;
        [Newtonsoft.Json.JsonIgnore]
        public string FullName { get { return Name + " = " + Column.FullName; } }
        [Newtonsoft.Json.JsonIgnore]
        public string FullNameQ { get { return "[" + Name + "] = " + Column.FullNameQ; } }
        /// <summary>
        /// A null column leaves both Name and Column null, and FullName then has no column to read.
        /// </summary>
        public Atribute(ViewColumn col)
        {
            if (col != null)
            {
                Column = col;
                Name = col.Name;
            }
        }
    }

    /// <summary>
    /// Wraps a stage table under an alias, or, when isCustom, a free expression used as the name
    /// with ID 0. For example, schema "dbo", table "Orders" and alias "o" give FullName "dbo.Orders
    /// o".
    /// </summary>
    public class ViewTable
    {
        public StageTable StageTable;
        public string Alias;
        public string Expresion;
        [Newtonsoft.Json.JsonIgnore]
        public int ID { get { return isCustom ? 0 : StageTable.ID; } }
        [Newtonsoft.Json.JsonIgnore]
        public string Name { get { return isCustom ? Expresion : StageTable.Name; } }
        [Newtonsoft.Json.JsonIgnore]
        public string FullName { get { return (isCustom ? Name : StageTable.FullName) + " " + Alias; } }
        [Newtonsoft.Json.JsonIgnore]
        public string FullNameQ { get { return (isCustom ? Name : StageTable.FullNameQ) + " " + Alias; } }

        public System.Collections.ObjectModel.ObservableCollection<ViewColumn> Columns { get; set; }

        public bool isCustom = false;
        public List<Relation> Relations = new List<Relation>();

        /// <summary>
        /// With add true, stageTable must be non-null; only its columns marked Use are wrapped,
        /// each with its Parent set to this table.
        /// </summary>
        public ViewTable(StageTable stageTable, bool add = true)
        {
            this.Columns = new System.Collections.ObjectModel.ObservableCollection<ViewColumn>();
            this.StageTable = stageTable;
            if (add)
            {
                foreach (var col in stageTable.Columns.Where(x => x.Use))
                {
                    var vCol = new ViewColumn(col);
                    this.Add(vCol);
                }
            }
        }

        /// <summary>
        /// Leaves Columns null, so it must be assigned before Add is called.
        /// </summary>
        public ViewTable()
        {
        }

        /// <summary>
        /// The back-reference is needed because ViewColumn.FullName reads Parent.Alias.
        /// </summary>
        public void Add(ViewColumn column)
        {
            column.Parent = this;
            Columns.Add(column);
        }

        public bool Equals(StageTable table)
        {
            // True only when this view table wraps the given stage table object, and never for a
            // custom view table.
            return table != null && ReferenceEquals(StageTable, table) && !isCustom;
        }

        /// <summary>
        /// ViewTable does not override Equals(object), so base.Equals is reference identity, and a
        /// null argument returns false before isCustom is read.
        /// </summary>
        public bool Equals(ViewTable table)
        {
            return base.Equals(table) && !table.isCustom && !this.isCustom;
        }
    }

    /// <summary>
    /// Stage copy of a source table, carrying its columns, indexes, business key, primary key and
    /// constraints.
    /// </summary>
    public class StageTable
    {
        public string Schema;
        public SourceTable SourceTable;
        private string _Name;
        private System.Collections.ObjectModel.ObservableCollection<StageColumn> _Columns;
        private List<Index<StageColumn>> _Indexes;
        private Index<StageColumn> _BusinessKey;
        private Index<StageColumn> _PrimaryKey;
        public List<Constraint> Constraints = new List<Constraint>();
        [Newtonsoft.Json.JsonIgnore]
        public int ID
        {
            get
            {
                // Zero when the table has no source table.
                return SourceTable != null ? this.SourceTable.ID : 0;
            }
        }
        public string Name { get => _Name; set => _Name = value; }
        [Newtonsoft.Json.JsonIgnore]
        public string FullName { get { return this.Schema != null ? this.Schema + "." + this.Name : this.Name; } }
        [Newtonsoft.Json.JsonIgnore]
        public string FullNameQ { get { return this.Schema != null ? this.Schema + ".[" + this.Name + "]" : "[" + this.Name + "]"; } }
        public System.Collections.ObjectModel.ObservableCollection<StageColumn> Columns { get => _Columns; set => _Columns = value; }
        public List<Index<StageColumn>> Indexes { get => _Indexes; set => _Indexes = value; }
        public Index<StageColumn> BusinessKey { get => _BusinessKey; set => _BusinessKey = value; }
        public Index<StageColumn> PrimaryKey { get => _PrimaryKey; set => _PrimaryKey = value; }

        /// <summary>
        /// Name comes from the merged table's TableNameStage only when both a source table and its
        /// merged table exist; otherwise it stays null.
        /// </summary>
        public StageTable(SourceTable sourceTable = null)
        {
            Columns = new System.Collections.ObjectModel.ObservableCollection<StageColumn>();
            Indexes = new List<Index<StageColumn>>();
            BusinessKey = new Index<StageColumn>("BusinessKey"); ;
            PrimaryKey = new Index<StageColumn>("PrimaryKey"); ;
            this.SourceTable = sourceTable;
            if (this.SourceTable != null && SourceTable.MergedTable != null)
                Name = sourceTable.MergedTable.TableNameStage;

        }

        /// <summary>
        /// Setting Parent keeps the column linked back to its stage table.
        /// </summary>
        public void Add(StageColumn column)
        {
            column.Parent = this;
            Columns.Add(column);
        }
    }

    /// <summary>
    /// Column of a view table, either wrapping a stage column or, when isCustom, a free expression.
    /// </summary>
    public class ViewColumn
    {
        public ViewTable Parent;
        public StageColumn StageColumn;
        public string Expresion;
        private string _Type;
        private string _Length;
        private bool _IsPrimary;
        [Newtonsoft.Json.JsonIgnore]
        public int ID
        {
            get
            {
                // No custom check here: a view column without a stage column cannot give an ID.
                return StageColumn.ID;
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public string Name { get { return isCustom ? Expresion : StageColumn.Name; } }
        [Newtonsoft.Json.JsonIgnore]
        public string FullName { get { return isCustom ? Name : Parent.Alias + "." + Name; } }
        [Newtonsoft.Json.JsonIgnore]
        public string FullNameQ { get { return isCustom ? Name : Parent.Alias + ".[" + Name + "]"; } }
        public string Type { get => _Type; set => _Type = value; }
        public string Length { get => _Length; set => _Length = value; }
        public bool IsPrimary { get => _IsPrimary; set => _IsPrimary = value; }

        public bool isCustom = false;

        /// <summary>
        /// Type, Length and IsPrimary are copied once, so later edits to the stage column do not
        /// reach this view column.
        /// </summary>
        public ViewColumn(StageColumn stageColumn)
        {
            this.StageColumn = stageColumn;
            if (this.StageColumn != null)
            {
                this.Type = this.StageColumn.Type;
                this.Length = this.StageColumn.Length;
                this.IsPrimary = this.StageColumn.IsPrimary;
            }
        }
    }

    public class StageColumn
    {
        private string _Name;
        private StageTable _Parent;
        private SourceColumn _SourceColumn;
        private bool _Use;
        private string _ObjectType;
        private string _Type;
        private string _Length;
        private bool _IsPrimary;
        private bool _IsIdentity;
        /// <summary>
        /// Start value and step both default to 1, and columns allow nulls by default.
        /// </summary>
        public int StartID = 1;
        public int IncrementID = 1;
        public bool isNull = true;

        [Newtonsoft.Json.JsonIgnore]
        public int ID
        {
            get
            {
                return SourceColumn == null ? 0 : this.SourceColumn.ID;
            }
        }
        public string Name { get => _Name; set => _Name = value; }
        [Newtonsoft.Json.JsonIgnore]
        public string NameQ { get { return "[" + this.Name + "]"; } }
        public StageTable Parent { get => _Parent; set => _Parent = value; }
        public SourceColumn SourceColumn { get => _SourceColumn; set => _SourceColumn = value; }
        public bool Use { get => _Use; set => _Use = value; }
        public string ObjectType { get => _ObjectType; set => _ObjectType = value; }
        public virtual string Type { get => _Type; set => _Type = value; }
        public virtual string Length { get => _Length; set => _Length = value; }
        public virtual bool IsPrimary { get => _IsPrimary; set => _IsPrimary = value; }
        public bool IsIdentity { get => _IsIdentity; set => _IsIdentity = value; }

        /// <summary>
        /// Lengths are raised to at least 3. For example, source length "2" with type "varchar(2)"
        /// becomes Length "3" and Type "varchar(3)", while "50" is kept. A length that does not
        /// parse, such as "max", leaves Length null.
        /// </summary>
        public StageColumn(SourceColumn sourceColumn = null)
        {
            this.SourceColumn = sourceColumn;
            if (this.SourceColumn != null)
            {
                IsPrimary = this.SourceColumn.IsPrimary;
                int len = 0;
                bool result = int.TryParse(this.SourceColumn.Length, out len);
                if (result)
                    this.Length = len < 3 ? "3" : this.SourceColumn.Length;
                // Name and Type come only from the merged column, so without one both stay null.
                if (sourceColumn.MergedColumn != null)
                {
                    Name = sourceColumn.MergedColumn.ColumnNameStage;
                    Type = sourceColumn.MergedColumn.Type;
                    // Replace swaps every occurrence of the length text in Type with "3".
                    if (result && len < 3)
                        Type = Type.Replace(this.SourceColumn.Length, "3");
                }
            }
        }
    }
}
