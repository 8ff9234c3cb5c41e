/*
 * Holds the model objects for dimension hierarchies and for modules that produce scripts. A Module
 * keeps a text Template and a Map from regex patterns to functions. GenerateScript calls each
 * function, replaces every match with its result, then builds an output path from
 * DataSource.CustomFolder, the module Type and its Name. FactLoad fills the template with a stored
 * procedure that inserts rows from its views into its main table. Members marked JsonIgnore are
 * left out when Newtonsoft.Json serializes a module.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Newtonsoft.Json;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class DimensionObjectHierarchy
    {
        public string Name { get; set; }
        public List<DimensionObjectHierarchyLevel> Levels = new List<DimensionObjectHierarchyLevel>();
        public Dictionary<int, string> Translations = new Dictionary<int, string>();

        public DimensionObjectHierarchy(string name)
        {
            this.Name = name;
        }
    }

    public class DimensionObjectHierarchyLevel
    {
        public string Name { get; set; }
        public string SourceName { get; set; }
        public Dictionary<int, string> Translations = new Dictionary<int, string>();

        public DimensionObjectHierarchyLevel(string name, string sourcename)
        {
            this.Name = name;
            this.SourceName = sourcename;
        }
    }

    public class Module
    {
        [JsonIgnore]
        public DataSource DataSource;
        public string Name { get; set; }
        public string BI4Name { get; set; }
        public string Type { get; set; }
        [JsonIgnore]
        public string Template { get; set; }
        [JsonIgnore]
        public List<Module> Dependancy = new List<Module>();
        [JsonIgnore]
        public Dictionary<string, Func<string>> Map = new Dictionary<string, Func<string>>();
        public Module(string name, DataSource dataSource)
        {
            this.DataSource = dataSource;
            this.Name = name;
            this.BI4Name = name;
            this.Template = "";
        }
        /// <summary>
        /// Walks Dependancy depth-first, so each module's dependencies come before it and this
        /// module comes last. A module reached through two paths appears twice.
        /// </summary>
        public List<Module> GetDependancy()
        {
            List<Module> list = new List<Module>();
            foreach (var c in Dependancy)
                list.AddRange(c.GetDependancy());
            list.Add(this);
            return list;
        }
        /// <summary>
        /// Returns a string array of length two. First element is the output Path. Second is the generated script.
        /// </summary>
        public virtual string[] GenerateScript(string path, int priority)
        {
            string content = this.Template;

            foreach (string key in Map.Keys)
            {
                var value = Map[key];
                string cntStr = value();
                // Every match of the key pattern is replaced, and the result is the input for the
                // next key's replacement.
                content = Regex.Replace(content, key, cntStr);
            }

            var procFolder = Path.Combine(DataSource.CustomFolder(Type), path);
            // With priority 3, Type "fact" and Name "Sales", the file is named "3 fact.Sales.sql"
            // inside CustomFolder(Type) combined with path.
            var filePath = Path.Combine(procFolder, priority + " " + Type + "." + Name + ".sql");
            return new string[] {filePath, content};
        }
    }

    public class FactLoad : Module
    {
        public StageTable MainTable;
        public View View;
        public View View2;
        public FactLoad(string name, DataSource dataSource) : base(name, dataSource)
        {
            // Only the template and map are set here. MainTable, View and View2 are read later by
            // the map functions, so they must be assigned before GenerateScript is called.
            GenerateTemplate();
        }
        public void GenerateTemplate()
        {
            Template = "EXEC dbo.DropObject '<BI4NAME>', 'P' \n"+
"GO \n"+
"CREATE PROCEDURE <BI4NAME>\n"+
"   @InsertedRowCount int = 0 OUTPUT, \n"+
"   @Output nvarchar(max) = NULL OUTPUT \n"+
"AS \n"+
"\n" +
"   SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED \n" +
"\n"+
"   DECLARE @MaxTimestamp binary(8) \n" +
"   SET @MaxTimestamp = setup.GetMaxTimestamp ('<BI4TYPE>', '<BI4TABLENAME>', default, default) \n" +
"\n"+
"<BI4VIEW> \n" +
"\n"+
"<BI4INSERT> \n"+
"\n"+
"   SET @InsertedRowCount = @@ROWCOUNT \n"+
"\n"+
"   EXEC setup.SetMaxTimestamp '<BI4TYPE>', '<BI4TABLENAME>' \n"+
"\n"+
"   SET @Output = N'Inserted ' + CAST(@InsertedRowCount AS nvarchar(255)) + ' rows' \n"+
"\n"+
"GO\n";
            // Clearing first lets GenerateTemplate run again without Map.Add throwing on a key
            // that is already present.
            Map.Clear();
            Map.Add(@"\<BI4NAME\>", GetName);
            Map.Add(@"\<BI4VIEW\>", GenerateView);
            Map.Add(@"\<BI4INSERT\>", GenerateInsert);
            Map.Add(@"\<BI4TABLENAME\>", GetTableName);
            Map.Add(@"\<BI4TYPE\>", GetType);
        }

        public string GenerateView()
        {
            return "   ;WITH [" + View.Name + "] AS  \n" +
"   ( \n"+
"       " + View.GenerateViews() +" \n" +
"   ) \n";
        }
        public string GenerateInsert()
        {
            return "\tINSERT INTO " + MainTable.FullNameQ + "\n" +
"\t(\n" + GenerateColumns() + "\n" +
"\t)\n" + View2.GenerateViews();
        }
        public string GenerateColumns()
        {
            var str = "";
            // Identity columns are skipped. Each remaining quoted name is tab-indented, and all
            // but the last end with a comma and newline. A table with no such columns gives an
            // empty string.
            foreach (var c in MainTable.Columns.Where(x => !x.IsIdentity))
            {
                str += "\t\t" + c.NameQ + (MainTable.Columns.Where(x => !x.IsIdentity).ToList().IndexOf(c) < MainTable.Columns.Where(x => !x.IsIdentity).Count() - 1 ? ",\n" : "");
            }
            return str;
        }
        public string GetName()
        {
            // With Type "fact" and Name "Sales" this gives fact.[Sales], the procedure name used
            // in the drop and create lines.
            return Type + ".[" + Name + "]";
        }
        public string GetTableNameQ()
        {
            return "[" + MainTable.Name + "]";
        }
        public string GetTableName()
        {
            return MainTable.Name;
        }
        public string GetType()
        {
            return Type;
        }
    }
}
