/*
 * Loads, extends and saves the SQL scripts behind a custom dimension: its view, temp view,
 * create-table and load-procedure statements. LoadModule picks the view scripts and BuildModule
 * the table and load scripts. Both prefer numbered script files saved under the instance path over
 * the module's generated scripts, and both fill the shared CustomDimension. SaveDimension adds
 * chosen columns to the parsed view, load procedure and table. It then writes all four scripts
 * back under the same "1 " to "4 " numbers the loaders read. SaveDimension relies on statements
 * set by BuildModule, which uses the module and name set by LoadModule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Microsoft.AnalysisServices;

using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Common;
using RenveRex.Model;
using RenveRex.Model.General.DevelopmentWizard;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Model.Modules.ProcessFlow;
using RenveRex.Model.SqlObjects;
using RenveRex.Utility.LoggerService;


namespace RenveRex.Common.HelpClasses
{
    public class DevelopmentModule
    {
        /// <summary>
        /// Working copy of the dimension's statements; created empty in the constructor, then
        /// filled by LoadModule and BuildModule and extended by SaveDimension.
        /// </summary>
        private CustomDimension customDimension;
        private ModuleCore selectedModule;
        /// <summary>
        /// Supplies the Language and the InstancePath under which the numbered script files are
        /// read and written.
        /// </summary>
        private RalreTo instance;
        private bool isLoaded;
        public bool IsLoaded { get =>isLoaded; set=> isLoaded = value; }

        /// <summary>
        /// selectedModule may be null here, but GetDeploymentFlow, GetProcessFlow and BuildModule
        /// dereference SelectedModule, so a module has to be set first.
        /// </summary>
        public DevelopmentModule(RalreTo instance, ModuleCore selectedModule = null)
        {
            this.instance = instance;
            this.selectedModule = selectedModule;
            this.customDimension = new CustomDimension();
            IsLoaded = false;
            
        }
        public CustomDimension CustomDimension
        {
            get
            {
                return this.customDimension;
            }
            set
            {
                this.customDimension = value;
            }
        }
        public ModuleCore SelectedModule
        {
            get
            {
                return this.selectedModule;
            }
            private set
            {
                this.selectedModule = value;
            }
        }
        public DeploymentFlowObject GetDeploymentFlow()
        {
            return this.SelectedModule.GetDeploymentFlow();
        }
        public ProcessFlow GetProcessFlow()
        {
            return SelectedModule.GetProcessFlow(null);
        }

        public void LoadModule(ModuleCore NewSelectedModule)
        {
            // A null module clears the selection, resets the dimension to empty statements and
            // marks it as not loaded.
            if(NewSelectedModule == null)
            {
                SelectedModule = NewSelectedModule;
                CustomDimension.LoadAllStatements("", "", "", "");
                IsLoaded = false;
                return;
            }
            string sqlTempView = string.Empty;
            string sqlView = string.Empty;
            // Only dimension modules rename CustomDimension; for other module types Name keeps its
            // earlier value, and the file lookups below depend on that name.
            if (NewSelectedModule is DimensionModule)
            {
                var tempModule = NewSelectedModule as DimensionModule;
                string DimensionName = NewSelectedModule.GetModuleAnalyticalDataSourceViewTables(instance.Language, false).AnalyticalObject.Name;

                CustomDimension.Name = DimensionName;
            }
            FileHelper fileHelper = new FileHelper(null);
            // The saved "2 View" file, when present and not blank, takes precedence over the view
            // scripts generated by the module.
            var text = fileHelper.LoadSqlScript("DIM", instance.InstancePath, CustomDimension.Name, "2 ", "View");
            var moduleScripts = NewSelectedModule.GetModuleExecutionScripts2(ModuleScriptType.View);
            
            if (string.IsNullOrWhiteSpace(text))
            {
                // With no saved view, a module yielding more than two view scripts returns before
                // SelectedModule and IsLoaded change. With two scripts the first becomes the temp
                // view and the last the view. With one, it becomes the view and the temp view
                // stays empty.
                if (moduleScripts.Count > 2) return;
                sqlView = moduleScripts.LastOrDefault();
                if (moduleScripts.Count > 1) sqlTempView = moduleScripts.FirstOrDefault();
            }
            else
            {
                sqlView = text;
                // A saved view is paired with a saved "1 TempView" file if one exists; otherwise
                // the module's first script serves, again only when the module has more than one.
                text = fileHelper.LoadSqlScript("DIM", instance.InstancePath, CustomDimension.Name, "1 ", "TempView");
                if (string.IsNullOrWhiteSpace(text))
                {
                    if(moduleScripts.Count > 1) sqlTempView = moduleScripts.FirstOrDefault();
                    
                }
                else
                {
                    sqlTempView = text;

                }
                text = string.Empty;
            }
            CustomDimension.LoadViewStatement(sqlView);
            CustomDimension.LoadTempViewStatement(sqlTempView);
            SelectedModule = NewSelectedModule;
            // IsLoaded reflects whether parsing the view produced a main view, not merely that a
            // module was selected.
            IsLoaded = CustomDimension.MainView != null;
        }
        public void BuildModule()
        {
            string sqlDimension = string.Empty;
            string sqlTable = string.Empty;
            FileHelper fileHelper = new FileHelper(null);
            // Same precedence as in LoadModule: a saved "3 CreateTable" file wins over the
            // module's first Table script, and "4 Load" below over its first Load script;
            // FirstOrDefault yields null if the module has none.
            var text = fileHelper.LoadSqlScript("DIM", instance.InstancePath, CustomDimension.Name, "3 ", "CreateTable");
            if (string.IsNullOrWhiteSpace(text))
            {
                sqlTable = SelectedModule.GetModuleExecutionScripts2(ModuleScriptType.Table).FirstOrDefault();
            }
            else
            {
                sqlTable = text;
                text = string.Empty;
            }
            text = fileHelper.LoadSqlScript("DIM", instance.InstancePath, CustomDimension.Name, "4 ", "Load");
            if (string.IsNullOrWhiteSpace(text))
            {
                sqlDimension = SelectedModule.GetModuleExecutionScripts2(ModuleScriptType.Load).FirstOrDefault();
            }
            else
            {
                sqlDimension = text;
                text = string.Empty;
            }
            CustomDimension.LoadTableStatement(sqlTable);
            CustomDimension.LoadLoadStatement(sqlDimension);
            // The working folder is the DIM module folder joined with the dimension name, so an
            // empty Name gives the DIM folder path followed by a backslash; it is created when
            // absent.
            CustomDimension.WorkingDirectory = FileHelper.GetFolderByModuleType("DIM", instance.InstancePath) + @"\" + CustomDimension.Name;
            if (!Directory.Exists(CustomDimension.WorkingDirectory)) Directory.CreateDirectory(CustomDimension.WorkingDirectory);
        }
        public string GetViewAttributePrefix(string viewName, string ID)
        {
            // Only two temp view names get prefixes, one for ID "1" and one for ID "2"; any other
            // view or ID yields an empty prefix, so the alias stays the bare field alias.
            if (viewName == "dim.CustomerTempView")
            {
                if (ID == "1") return "Sellto";
                if (ID == "2") return "Billto";
            }
            else if (viewName == "dim.VendorTempView")
            {
                if (ID == "1") return "Buyfrom";
                if (ID == "2") return "Payto";
            }
            return "";
        }
        public bool AliasExists(List<SqlColumn> list,string alias)
        {
            // A clash counts against either an existing alias or an existing column name.
            SqlColumn temp = list.FirstOrDefault(x=>x.FieldAlias == alias || x.Name == alias );
            if (temp == null) return false;
            else return true;
        }
        public string CheckAlias(List<SqlColumn> list, string alias)
        {
            SqlColumn temp = list.FirstOrDefault(x => x.FieldAlias == alias||x.Name == alias);
            // Adding the int 1 to a string appends the character "1", so each clash lengthens the
            // candidate: "SelltoCity" becomes "SelltoCity1", then "SelltoCity11", until nothing in
            // the list matches.
            if (temp == null) return alias;
            else return CheckAlias(list, alias + 1);
        }
        public void SaveDimension(List<SqlColumn> AddedColumns)
        {
            // With a temp view, each requested column becomes two view columns: one read through
            // alias b with the ID "1" prefix, one through alias c with the ID "2" prefix.
            // AddedColumns is refilled with these pairs, so later steps add both to the table and
            // load procedure. Without a temp view the requested columns are used as given.
            if (CustomDimension.TempViewStatement != null)
            {
                var AddedColumn = new List<SqlColumn>(AddedColumns);
                AddedColumns.Clear();
                foreach (SqlColumn item in AddedColumn)
                {
                    SqlColumn record = (SqlColumn)item;
                    SqlSelectStatement selectStatement = CustomDimension.ViewStatement.SubQuery as SqlSelectStatement;
                    // ViewColumns is the very list that receives the new columns, so the second
                    // CheckAlias also sees the first column just added and cannot reuse its alias.
                    List<SqlColumn> ViewColumns = selectStatement.Columns;
                    string strAlias = GetViewAttributePrefix(CustomDimension.TempViewStatement.Name, "1");
                    string strAlias2 = strAlias + record.FieldAlias;

                    strAlias2 = CheckAlias(ViewColumns, strAlias2);
                    SqlColumn column1 = new SqlColumn();

                    column1.ParentObject = CustomDimension.ViewStatement.SubQuery;
                    column1.FieldAlias = strAlias2;
                    column1.FieldPrefix = null;
                    column1.Name = null;
                    column1.OwnerTable = null;
                    // Example: a record aliased "City" under dim.CustomerTempView becomes a column
                    // aliased "SelltoCity" with expression b.City, unless that alias is already
                    // taken.
                    string firstFieldExpr = "b." + record.FieldAlias;
                    // The record's first child item holds its SQL type name. Types containing
                    // nvarchar get their expression passed through GetTemplatedColumnString with
                    // "N/A", and the type is copied onto the new column.
                    if (record.ChildItems[0].Name.Contains("nvarchar"))
                        firstFieldExpr = DatabaseSqlScripts.GetTemplatedColumnString(firstFieldExpr, "N/A");
                    column1.FieldExpr = new SqlCustomExpression(firstFieldExpr);
                    column1.Text = column1.FieldAlias + " = " + column1.FieldExpr.Text;
                    column1.ChildItems.Add(new SqlObject(record.ChildItems[0].Name));
                    column1.RegenerateStatement();

                    AddedColumns.Add(column1);

                    // The column goes into the wrapper's child items, its column list and the
                    // parser's field list, so the wrapper and the parse tree both carry it.
                    selectStatement.ChildItems.Add(column1);
                    selectStatement.Columns.Add(column1);
                    (selectStatement.ActualStatement as gudusoft.gsqlparser.TSelectSqlStatement).Fields.Add(column1.ActualStatement as gudusoft.gsqlparser.TLzField);

                    strAlias = GetViewAttributePrefix(CustomDimension.TempViewStatement.Name, "2");
                    strAlias2 = strAlias + record.FieldAlias;

                    strAlias2 = CheckAlias(ViewColumns, strAlias2);
                    SqlColumn column2 = new SqlColumn();

                    column2.ParentObject = CustomDimension.ViewStatement.SubQuery;
                    column2.FieldAlias = strAlias2;
                    column2.FieldPrefix = null;
                    column2.Name = null;
                    column2.OwnerTable = null;
                    string secondFieldExpr = "c." + record.FieldAlias;
                    if (record.ChildItems[0].Name.Contains("nvarchar"))
                        secondFieldExpr = DatabaseSqlScripts.GetTemplatedColumnString(secondFieldExpr, "N/A");
                    column2.FieldExpr = new SqlCustomExpression(secondFieldExpr);
                    column2.Text = column2.FieldAlias + " = " + column2.FieldExpr.Text;
                    column2.ChildItems.Add(new SqlObject(record.ChildItems[0].Name));
                    column2.RegenerateStatement();

                    AddedColumns.Add(column2);

                    selectStatement.ChildItems.Add(column2);
                    selectStatement.Columns.Add(column2);
                    (selectStatement.ActualStatement as gudusoft.gsqlparser.TSelectSqlStatement).Fields.Add(column2.ActualStatement as gudusoft.gsqlparser.TLzField);

                }
            }

            string viewName = string.Empty;
            string folderName = string.Empty;
            string dswTable = string.Empty;

            var moduleFile = SelectedModule;
            DimensionModule module = null;
            // Only dimension modules set viewName and folderName; for any other type both stay
            // empty and the scripts below are saved with those empty values.
            if (moduleFile is DimensionModule)
            {
                module = moduleFile as DimensionModule;
                viewName = CustomDimension.Name;
                folderName = "DIM";
            }
            if (module != null) dswTable = module.GetDeploymentFlow().DeploymentFlow.DeployUdm.DswTables[0].ScriptName;

            var walkerCreateTable = CustomDimension.TableStatement as SqlCreateTableStatement;
            var walkerLoad = CustomDimension.LoadStatement as SqlStatement;

            gudusoft.gsqlparser.TInsertSqlStatement insertStatement = null;
            gudusoft.gsqlparser.TUpdateSqlStatement updateStatement = null;
            string updateAlias = "";
            bool found = false;

            // The view's name is the table searched for in the load procedure's joins; the alias
            // it has there prefixes the new fields.
            string joined = CustomDimension.ViewStatement.Name;


            // A procedure with more than one statement is read as an update at index 0 followed by
            // an insert at index 1; with one statement it is taken as the insert alone.
            if (((walkerLoad.ActualStatement as gudusoft.gsqlparser.TMssqlCreateProcedure).SqlStatements.Count()) > 1)
            {
                insertStatement = (walkerLoad.ActualStatement as gudusoft.gsqlparser.TMssqlCreateProcedure).SqlStatements.get_Statements(1) as gudusoft.gsqlparser.TInsertSqlStatement;
                updateStatement = (walkerLoad.ActualStatement as gudusoft.gsqlparser.TMssqlCreateProcedure).SqlStatements.get_Statements(0) as gudusoft.gsqlparser.TUpdateSqlStatement;
            }
            else
                insertStatement = (walkerLoad.ActualStatement as gudusoft.gsqlparser.TMssqlCreateProcedure).SqlStatements.get_Statements(0) as gudusoft.gsqlparser.TInsertSqlStatement;
            var select = insertStatement.subquery;
            var insertAlias = "";
            found = false;
            // The view may be the first table of a FROM entry or one of its joins; found lets a
            // match in the inner loop end the outer loop too. If the view is absent, the alias
            // stays empty.
            foreach (var fromTable in insertStatement.subquery.JoinTables)
            {
                if (fromTable.JoinTable.TableFullname.Equals(joined))
                {
                    insertAlias = fromTable.JoinTable.TableAlias;
                    break;
                }
                foreach (var joinItem in fromTable.JoinItems)
                {
                    if (joinItem.JoinItemTable.TableFullname.Equals(joined))
                    {
                        insertAlias = joinItem.JoinItemTable.TableAlias;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            if (updateStatement != null)
            {
                found = false;
                foreach (var fromTable in updateStatement.JoinTables)
                {
                    if (fromTable.JoinTable.TableFullname.Equals(joined))
                    {
                        updateAlias = fromTable.JoinTable.TableAlias;
                        break;
                    }
                    foreach (var joinItem in fromTable.JoinItems)
                    {
                        if (joinItem.JoinItemTable.TableFullname.Equals(joined))
                        {
                            updateAlias = joinItem.JoinItemTable.TableAlias;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
            }
            // For each column, the new fields reuse the owner of the column's parser field.
            // Example: alias "SelltoCity" with view alias v adds SelltoCity to the insert column
            // list and v.SelltoCity to its select. If there is an update, it gains "SelltoCity = "
            // plus the field's full name. The create table gains "SelltoCity" followed by the
            // column's type.
            foreach (var item in AddedColumns)
            {
                var addedColumn = item as SqlColumn;
                var recordField = addedColumn.ActualStatement as gudusoft.gsqlparser.TLzField;
                gudusoft.gsqlparser.TLzField valueColumn = new gudusoft.gsqlparser.TLzField(recordField.Owner);
                valueColumn.AsText = addedColumn.FieldAlias;
                valueColumn.FieldAlias = addedColumn.FieldAlias;
                insertStatement.Fields.Add(valueColumn);
                gudusoft.gsqlparser.TLzField righthandcolumn = new gudusoft.gsqlparser.TLzField(recordField.Owner);
                righthandcolumn.FieldName = addedColumn.FieldAlias;
                righthandcolumn.FieldPrefix = insertAlias;
                select.Fields.Add(righthandcolumn);
                if (updateStatement != null)
                {
                    gudusoft.gsqlparser.TLzField leftcolumn = new gudusoft.gsqlparser.TLzField(recordField.Owner);
                    leftcolumn.FieldName = addedColumn.FieldAlias;
                    leftcolumn.FieldPrefix = updateAlias;
                    leftcolumn.AsText = addedColumn.FieldAlias + " = " + leftcolumn.FieldFullname;
                    updateStatement.Fields.Add(leftcolumn);
                }
                walkerCreateTable.AddCreateItem(addedColumn.FieldAlias + " " + item.ChildItems[0].Name);
            }
            
            FileHelper fileHelper = new FileHelper(null);
            // Scripts are written only when columns were added, under the numbered names
            // LoadModule and BuildModule read, so the next load uses these edited scripts instead
            // of the generated ones; the temp view file is written only when a temp view exists.
            if (AddedColumns.Count > 0)
            {
                var createTableScript = CustomDimension.GetTableRebuiltScript();
                if (CustomDimension.TempViewStatement != null)
                    fileHelper.SaveSqlScript(folderName, instance.InstancePath, viewName, "1 ", "TempView", CustomDimension.GetViewRebuiltScript(CustomDimension.mainView));
                fileHelper.SaveSqlScript(folderName, instance.InstancePath, viewName, "2 ", "View", CustomDimension.GetViewRebuiltScript(null));
                fileHelper.SaveSqlScript(folderName, instance.InstancePath, viewName, "3 ", "CreateTable", createTableScript);
                fileHelper.SaveSqlScript(folderName, instance.InstancePath, viewName, "4 ", "Load", CustomDimension.GetLoadRebuiltScript());
            }
            // The columns are recorded on CustomDimension after the files are saved, and the
            // caller's list is emptied before returning.
            foreach (var item in AddedColumns)
            {

                CustomDimension.AddColumn(item);
            }
            AddedColumns.Clear();
        }
    }
}
