/*
 * Holds the working state of a custom dimension: the merged stage tables and columns the user
 * selected, a catalogue of SQL tables built from them, a feature list, and four parsed SQL scripts
 * (view, temporary view, table, load). Each script is parsed by a Load method into a
 * CustomDimStatement, whose SqlTree the properties then search. MainView prefers the temporary
 * view over the regular one. UpdateDimension first rebuilds the table catalogue, then FillOut
 * walks the view's query, copies known columns onto the tables it references and flags those
 * catalogue tables as used. AddAttribute, AddBuildAttribute and AddCondition change the parsed
 * view in place, in both the wrapper objects and the gsqlparser nodes, and the Get*RebuiltScript
 * methods turn the statements back into text.
 */
using RenveRex.Data;
using RenveRex.Model.SqlObjects;
using RenveRex.Utility;
using gudusoft.gsqlparser;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace RenveRex.Model.General.DevelopmentWizard
{
    public class CustomDimension
    {
        private string tacFilePath;
        private string workingDirectory = string.Empty;
        private List<Feature> features;
        private List<MergedTable> mergedTables;
        private List<MergedColumn> mergedColumns;
        /// <summary>
        /// Stage-table catalogue filled by BuildSqlTableCollection; lookups match on Name plus
        /// TablePrefix, so AddTable keeps that pair unique.
        /// </summary>
        private List<SqlTable> sqlTables;
        /// <summary>
        /// Columns registered through AddColumn(SqlColumn); duplicates are rejected with
        /// List.Contains, which uses Equals.
        /// </summary>
        private List<SqlColumn> addedColumns;
        /// <summary>
        /// Each Load method replaces its statement with a fresh instance before parsing, so the
        /// field holds a new object even when Load reports failure.
        /// </summary>
        private CustomDimStatement viewStatement;
        private CustomDimStatement tempViewStatement;
        private CustomDimStatement loadStatement;
        private CustomDimStatement tableStatement;

        private string name;
        private string analyticalObjectName;

        public string AnalyticalObjectName
        {
            get { return analyticalObjectName; }
            set { analyticalObjectName = value; }
        }

        public List<SqlColumn> AddedColumns
        {
            get
            {
                return addedColumns;
            }
        }
        /// <summary>
        /// Returns the wrapper rather than the CREATE VIEW node; a temporary view with a parsed
        /// tree takes precedence over the regular view.
        /// </summary>
        public CustomDimStatement mainView
        {
            get
            {
                if (tempViewStatement != null && tempViewStatement.SqlTree != null)
                    return tempViewStatement;
                else if (viewStatement != null && viewStatement.SqlTree != null)
                {
                    return viewStatement;
                }
                else return null;
            }
        }
        /// <summary>
        /// Falls back to ViewStatement whenever TempViewStatement is null, which also covers a temp
        /// tree with no SqlCreateView in it. Most editing methods dereference MainView.SubQuery, so
        /// at least one view must be loaded first.
        /// </summary>
        public SqlCreateView MainView
        {
            get
            {
                if (TempViewStatement != null) return TempViewStatement;
                else return ViewStatement;
            }
        }
        public SqlCreateView TempViewStatement
        {
            get
            {
                if (tempViewStatement != null && tempViewStatement.SqlTree!=null )
                {
                    // Takes the first CREATE VIEW in the tree; any other statements in the script
                    // are ignored here.
                    return tempViewStatement.SqlTree.FirstOrDefault(x => x is SqlCreateView) as SqlCreateView;
                }
                else return null;
            }
        }
        public SqlCreateView ViewStatement
        {
            get
            {
                if (viewStatement != null && viewStatement.SqlTree != null)
                {
                    return viewStatement.SqlTree.FirstOrDefault(x => x is SqlCreateView) as SqlCreateView;
                }
                else return null;
            }
        }
        public SqlStatement LoadStatement
        {
            get
            {
                if (loadStatement != null && loadStatement.SqlTree != null)
                {
                    // Picks the load tree's entry by position, index 2, so it depends on the exact
                    // statement order of the load script.
                    return loadStatement.SqlTree[2];
                }
                else return null;
            }
        }
        public SqlStatement TableStatement
        {
            get
            {
                if (tableStatement != null && tableStatement.SqlTree != null)
                {
                    // Looks for the first CREATE PROCEDURE in the table script, then returns the
                    // first CREATE TABLE or ALTER TABLE statement inside its body.
                    var c = tableStatement.SqlTree.FirstOrDefault(x => x is SqlCreateProcedure) as SqlCreateProcedure;
                    return c.SqlStatements.FirstOrDefault(x => (x is SqlCreateTableStatement) || (x is SqlAlterTableStatement));
                }
                else return null;
            }
        }
        /// <summary>
        /// AsReadOnly wraps the live list, so later AddFeature or RemoveFeature calls are visible
        /// through an instance obtained earlier.
        /// </summary>
        public ReadOnlyCollection<Feature> Features
        {
            get
            {
                return features.AsReadOnly();
            }
        }
        public ReadOnlyCollection<SqlTable> UsedTables
        {
            // Builds a new snapshot on every call; flags changed afterwards do not alter a list
            // already returned.
            get { return SqlTables.Where(x => x.Used).ToList().AsReadOnly(); }
        }
        public ReadOnlyCollection<SqlTable> SqlTables
        {
            get { return sqlTables.AsReadOnly(); }
        }
        public ReadOnlyCollection<MergedTable> MergedTables
        {
            get { return mergedTables.AsReadOnly(); }
        }
        public ReadOnlyCollection<MergedColumn> MergedColumns
        {
            get { return mergedColumns.AsReadOnly(); }
        }
        public string TacFilePath
        {
            get { return tacFilePath; }
            set { tacFilePath = value; }
        }
        public string WorkingDirectory
        {
            get { return workingDirectory; }
            set { workingDirectory = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public CustomDimension()
        {
            tacFilePath = string.Empty;
            features = new List<Feature>();
            mergedTables = new List<MergedTable>();
            mergedColumns = new List<MergedColumn>();
            addedColumns = new List<SqlColumn>();
            sqlTables = new List<SqlTable>();
        }
        /// <summary>
        /// Merged tables already present, by Equals, are skipped, so passing the same table twice
        /// adds it once.
        /// </summary>
        public void AddTable(params MergedTable[] mergedTables)
        {
            foreach (var mergedTable in mergedTables)
                if (!this.mergedTables.Contains(mergedTable))
                    this.mergedTables.Add(mergedTable);
        }
        public void AddColumn(MergedColumn mergedColumn)
        {
            if (!mergedColumns.Contains(mergedColumn))
                mergedColumns.Add(mergedColumn);
        }
        public void AddColumn(SqlColumn column)
        {
            if (!addedColumns.Contains(column))
                addedColumns.Add(column);
        }
        public void RemoveColumn(MergedColumn mergedColumn)
        {
            if (mergedColumns.Contains(mergedColumn))
                mergedColumns.Remove(mergedColumn);
        }
        /// <summary>
        /// Matches by Name and TablePrefix, not by reference, so a parsed table from the view
        /// resolves to its catalogue entry. A null argument yields null.
        /// </summary>
        public SqlTable SqlTable(SqlTable sqlTable)
        {
            if (sqlTable == null)
                return null;
            return SqlTables.FirstOrDefault(x => x.Name == sqlTable.Name && x.TablePrefix == sqlTable.TablePrefix);
        }
        /// <summary>
        /// Null entries are skipped, which lets callers pass the result of SqlTable(...) directly
        /// even when no catalogue entry matched.
        /// </summary>
        public void UseTable(params SqlTable[] sqlTables)
        {
            foreach (var sqlTable in sqlTables)
                if (sqlTable != null)
                    if (!sqlTable.Used)
                        sqlTable.Used = true;
        }
        /// <summary>
        /// Adds a table only when no entry with the same Name and TablePrefix exists, so the first
        /// table added for that pair wins.
        /// </summary>
        public void AddTable(params SqlTable[] sqlTables)
        {
            foreach (var sqlTable in sqlTables)
                if (sqlTable != null)
                    if (SqlTable(sqlTable) == null)
                        this.sqlTables.Add(sqlTable);
        }
        /// <summary>
        /// No duplicate check here, unlike the column and table adders; RemoveFeature removes only
        /// the first occurrence.
        /// </summary>
        public void AddFeature(Feature feature)
        {
            features.Add(feature);
        }
        public void RemoveFeature(Feature feature)
        {
            features.Remove(feature);
        }
        public void ClearFeatures()
        {
            features.Clear();
        }
        public bool LoadTempViewStatement(string tempViewScript)
        {
            tempViewStatement = new CustomDimStatement();
            return tempViewStatement.Load(tempViewScript);
        }
        public bool LoadViewStatement(string viewScript)
        {
            viewStatement = new CustomDimStatement();
            return viewStatement.Load(viewScript);
        }
        public bool SaveViewStatement()
        {
            if (viewStatement == null)
                return false;
            return viewStatement.Save();
        }
        public bool LoadLoadStatement(string loadScript)
        {
            loadStatement = new CustomDimStatement();
            return loadStatement.Load(loadScript);
        }
        public bool SaveLoadStatement()
        {
            return loadStatement.Save();
        }
        public bool LoadTableStatement(string tableScript)
        {
            tableStatement = new CustomDimStatement();
            return tableStatement.Load(tableScript);
        }
        public bool SaveTableStatement()
        {
            return tableStatement.Save();
        }
        /// <summary>
        /// All four Load calls run, because they are evaluated in the list initializer before All
        /// is checked. For example, if the table script fails, the load and temp view scripts are
        /// still parsed, and the method returns false.
        /// </summary>
        public bool LoadAllStatements(string viewScript, string tableScript, string loadScript,string tmpview)
        {
            viewStatement = new CustomDimStatement();
            tableStatement = new CustomDimStatement();
            loadStatement = new CustomDimStatement();
            tempViewStatement = new CustomDimStatement();
            List<bool> x = new List<bool>()
            {
                viewStatement.Load(viewScript),
                tableStatement.Load(tableScript),
                loadStatement.Load(loadScript),
                tempViewStatement.Load(tmpview)
            };
            return x.All(x1 => x1);
        }
        /// <summary>
        /// Saves only the view, table and load statements; the temporary view is never saved.
        /// Returns false without saving anything if one of those three is missing. Otherwise every
        /// Save runs even after an earlier one fails.
        /// </summary>
        public bool SaveAllStatements()
        {
            if (!AreStatementsSet())
                return false;
            List<bool> x = new List<bool>()
                {
                    viewStatement.Save(),
                    tableStatement.Save(),
                    loadStatement.Save()
                };
            return x.All(x1 => x1);
        }
        /// <summary>
        /// A supplied statement, such as the temporary view wrapper, overrides the stored view
        /// statement.
        /// </summary>
        public string GetViewRebuiltScript(CustomDimStatement view=null)
        {
            if(view!=null)
                return view.GetRebuiltScript();
            return viewStatement.GetRebuiltScript();
        }
        public string GetTableRebuiltScript()
        {
            return tableStatement.GetRebuiltScript();
        }
        public void ClearAddedColumns()
        {
            if (addedColumns != null)
                addedColumns.Clear();
        }
        public string GetLoadRebuiltScript()
        {
            return loadStatement.GetRebuiltScript();
        }
        /// <summary>
        /// Does not consider the temporary view, matching what SaveAllStatements writes.
        /// </summary>
        private bool AreStatementsSet()
        {
            if (viewStatement == null || tableStatement == null || loadStatement == null)
                return false;
            return true;
        }
        public void ClearSqlTables()
        {
            if (sqlTables != null)
                sqlTables.Clear();
        }
        public void ClearMergedTables()
        {
            if (mergedTables != null)
                mergedTables.Clear();
        }
        /// <summary>
        /// The catalogue must be rebuilt before FillOut, because FillOut resolves parsed tables
        /// against it. Without an argument it fills from the main view's subquery.
        /// </summary>
        public void UpdateDimension(SqlStatement statment=null)
        {
            BuildSqlTableCollection();
            if (statment == null)
                FillOut(MainView.SubQuery);
            else
                FillOut(statment);
        }   
        /// <summary>
        /// Clearing first discards every earlier catalogue entry along with its Used flag, so
        /// FillOut must run again to restore those flags.
        /// </summary>
        public void BuildSqlTableCollection()
        {
            ClearSqlTables();
            
            // A selected merged table with three selected columns becomes one stage-prefixed table
            // holding those three columns, each carrying one child object with its type name,
            // followed by whatever AddDefaultBi4Columns appends.
            foreach (var mergedTable in MergedTables.Where(x => x.IsSelected))
            {
                var sqlTable = new SqlTable(mergedTable.TableNameStage);
                // The "stage" prefix must equal the prefix on tables parsed from the view;
                // otherwise FillOut's Name/TablePrefix lookups find nothing.
                sqlTable.TablePrefix = "stage";
                sqlTable.Used = false;
                foreach (var mergedColumn in mergedTable.MergedColumns.Where(x => x.IsSelected))
                {
                    var sqlColumn = new SqlColumn(mergedColumn.ColumnNameStage);
                    sqlColumn.OwnerTable = sqlTable;
                    sqlColumn.ChildItems.Add(new SqlObject(mergedColumn.Type));
                    sqlTable.AddColumn(sqlColumn);
                }
                sqlTable.AddDefaultBi4Columns();
                AddTable(sqlTable);
            }
        }
        
        
        /// <summary>
        /// Acts only on a select statement and only on its top-level FROM tables and their joined
        /// tables. Tables that are subqueries are skipped and not descended into, so tables used
        /// only inside a nested query stay unused.
        /// </summary>
        public void FillOut(SqlStatement statment)
        {
            if (statment is SqlSelectStatement)
            {
                // Iterates over a copy of the Tables list.
                List<SqlTable> tableList = new List<SqlTable>();
                tableList.AddRange((statment as SqlSelectStatement).Tables);
                
                foreach(var tab in tableList)
                { 
                    if ( tab.SubQuery==null)
                    {
                        // Each catalogue column missing from the parsed table is copied onto it
                        // before the catalogue entry is flagged used. UseTable repeats the lookup
                        // and ignores a null result.
                        var stab = SqlTables.FirstOrDefault(x => x.Name == tab.Name && x.TablePrefix == tab.TablePrefix);
                        if (stab != null)
                           AddMissingColumns(stab.ChildItems, tab);
                        UseTable(SqlTable(tab));
                        foreach (var jj in tab.JoinItems)
                            if (jj.JoinItemTable.SubQuery == null)
                            {
                                var jstab = SqlTables.FirstOrDefault(x => x.Name == jj.JoinItemTable.Name && x.TablePrefix == jj.JoinItemTable.TablePrefix);
                                if (jstab != null)
                                    AddMissingColumns(jstab.ChildItems, jj.JoinItemTable);
                                UseTable(SqlTable(jj.JoinItemTable));
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Every element of source is cast to SqlColumn, so source must hold only columns. For each
        /// one, a same-named column on tab is reused, or a new one is created and owned by tab. A
        /// type is then copied only when the target has none: a source column typed int that meets
        /// an untyped existing column gives it int, but an existing nvarchar type is kept.
        /// </summary>
        public void AddMissingColumns(List<SqlObject>source,SqlTable tab)
        {
            SqlColumn copySqlColumn;
            foreach (SqlColumn sCol in source)
            {
                copySqlColumn = tab.ChildItems.FirstOrDefault(x => x.Name == sCol.Name) as SqlColumn;
                if (copySqlColumn == null ) 
                {
                    copySqlColumn = new SqlColumn();
                    copySqlColumn.Name = sCol.Name;
                    copySqlColumn.OwnerTable = tab;
                    copySqlColumn.ParentObject = tab;
                    tab.ChildItems.Add(copySqlColumn);
                }
                if (sCol.ChildItems.Count > 0 && copySqlColumn.ChildItems.Count==0)
                    copySqlColumn.ChildItems.Add(new SqlObject(sCol.ChildItems[0].Name));
            }
        }
        

        /// <summary>
        /// A clash counts against either an existing alias or a bare column name.
        /// </summary>
        public bool AliasExists(List<SqlColumn> list, string alias)
        {
            var x= list.FirstOrDefault(x1 => x1.FieldAlias == alias || x1.Name==alias);
            if (x == null)
                return false;
            return true;
        }
        /// <summary>
        /// Appends "1" until no clash remains. If "Amount" and "Amount1" both exist, "Amount"
        /// becomes "Amount11".
        /// </summary>
        public string CheckAlias(List<SqlColumn> list, string alias)
        {
            var x = list.FirstOrDefault(x1 => x1.FieldAlias == alias || x1.Name == alias);
            if (x == null)
                return alias;
            return CheckAlias(list, alias + "1");
        }
        /// <summary>
        /// Requires the main view's subquery to be a select. A clashing alias raises a warning box
        /// and returns null without changing anything.
        /// </summary>
        public SqlColumn AddBuildAttribute(string FAlias, string SQL)
        {
            var viw = MainView.SubQuery as SqlSelectStatement;
            var cols = viw.Columns;

            string fieldAlias = FAlias;
            if (AliasExists(cols, fieldAlias))
            {
                MessageBox.Show(string.Format("Field with name {0} already exists!\nPlease choose another name!", fieldAlias), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
            // Builds a computed column with no table or name, only alias, expression and a fixed
            // nvarchar(255) type. Its Text takes the form "alias = expression".
            SqlColumn newSqlColumn = new SqlColumn();
            newSqlColumn.ParentObject = MainView.SubQuery;
            newSqlColumn.FieldAlias = fieldAlias;
            newSqlColumn.FieldPrefix = null;
            newSqlColumn.Name = null;
            newSqlColumn.OwnerTable = null;
            newSqlColumn.FieldExpr = new SqlCustomExpression(SQL);
            newSqlColumn.Text = newSqlColumn.FieldAlias + " = " + newSqlColumn.FieldExpr.Text;
            newSqlColumn.ChildItems.Add(new SqlObject("nvarchar(255)"));
            newSqlColumn.RegenerateStatement();
            // The column is registered in three places: the wrapper's ChildItems, its Columns list
            // and the parser's field list, the last using ActualStatement read after
            // RegenerateStatement.
            viw.ChildItems.Add(newSqlColumn);
            viw.Columns.Add(newSqlColumn);
            ((viw.ActualStatement as TSelectSqlStatement)).Fields.Add(newSqlColumn.ActualStatement as TLzField);
            return newSqlColumn;
        }
      
        /// <param name="col">Oryginalna kolumna z tabeli</param>
        /// <returns>kolumna z widoku</returns>
        public SqlColumn AddAttribute(SqlColumn col)
        {

            // Works on the select that owns col's table; nothing happens and null is returned when
            // that owner is not a select. The alias is the owner table's name plus the column
            // alias, or the name if no alias, after ReplaceInvalidSqlChars. For example, table
            // Cust with column Name gives CustName, and if that is taken the column gets CustName1
            // after a warning.
            var ownTable = col.OwnerTable;
            var parObj = ownTable.ParentObject;
            if (parObj is SqlSelectStatement)
            {
                var cols = (parObj as SqlSelectStatement).Columns;

                var c = "";
                if (!string.IsNullOrEmpty(col.FieldAlias))
                    c = col.FieldAlias;
                else
                    c = col.Name;
                c = c.ReplaceInvalidSqlChars();
                var fieldAlias = col.OwnerTable.Name + c;
                var x = CheckAlias(cols, fieldAlias);
                if (AliasExists(cols, fieldAlias))
                    MessageBox.Show(string.Format("Field with name {0} already exists!\nIt will bi assigned with temporay name {1}!\nPlease rename it later!", fieldAlias,x), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                

                // Takes the type from col's first child, so col must carry at least one child
                // item.
                var type = col.ChildItems[0].Name;
                SqlTable ownerTable = ownTable;
                SqlColumn newSqlColumn = new SqlColumn();
                newSqlColumn.Name = c;
                newSqlColumn.FieldAlias = x;
                newSqlColumn.FieldExpr = null;
                newSqlColumn.OwnerTable = ownerTable;
                newSqlColumn.ParentObject = parObj;
                newSqlColumn.ChildItems.Add(new SqlObject(type));
                // A column reference uses the table alias as its prefix when there is one,
                // otherwise no prefix.
                if (!string.IsNullOrEmpty(ownerTable.TableAlias))
                    newSqlColumn.FieldPrefix = ownerTable.TableAlias;
                else
                    newSqlColumn.FieldPrefix = null;
                newSqlColumn.Text = 
                    newSqlColumn.FieldAlias + " = " + (newSqlColumn.FieldPrefix != null ? newSqlColumn.FieldPrefix + "." : "") + newSqlColumn.Name;
                    
                // A select with no parent object is the outermost query, where the new column goes
                // into the view's output.
                if (parObj.ParentObject == null)
                {
                    if (type.Contains("nvarchar"))
                    {
                        // FieldFullname is read before the prefix and name are cleared, so the
                        // template still receives the qualified column reference together with the
                        // N/A text.
                        newSqlColumn.FieldExpr = new SqlCustomExpression(DatabaseSqlScripts.GetTemplatedColumnString(newSqlColumn.FieldFullname, "N/A"));
                        newSqlColumn.FieldPrefix = null;
                        newSqlColumn.Name = null;
                        newSqlColumn.OwnerTable = null;
                        newSqlColumn.Text = newSqlColumn.FieldAlias + " = " + newSqlColumn.FieldExpr.Text;
                        newSqlColumn.RegenerateStatement();
                    }
                    else
                    {
                        ((newSqlColumn.ActualStatement as TLzField).FieldName) = newSqlColumn.Name;
                        ((newSqlColumn.ActualStatement as TLzField).FieldPrefix) = newSqlColumn.FieldPrefix;
                        ((newSqlColumn.ActualStatement as TLzField).FieldAlias) = newSqlColumn.FieldAlias;
                    }
                    (parObj as SqlSelectStatement).ChildItems.Add(newSqlColumn);
                    // For the outermost select the column goes into ChildItems, Columns and the
                    // parser's field list, and is returned. Non-nvarchar columns also get their
                    // parser field's name, prefix and alias set directly.
                    cols.Add(newSqlColumn);
                    ((parObj as SqlSelectStatement).ActualStatement as TSelectSqlStatement).Fields.Add(newSqlColumn.ActualStatement as TLzField);
                    return newSqlColumn;
                }
                else
                {
                    // In a nested select the column is added there, and null is returned whether
                    // or not the column is carried further out.
                    cols.Add(newSqlColumn);
                    (parObj as SqlSelectStatement).ChildItems.Add(newSqlColumn);
                    (((parObj as SqlSelectStatement).ActualStatement as TSelectSqlStatement)).Fields.Add(newSqlColumn.ActualStatement as TLzField);
                    // Finds the table in the main view whose subquery is this select, so the
                    // column can be exposed one level further out.
                    var upTable = FindSubQueryTable(MainView.SubQuery, parObj);
                    if (upTable != null)
                    {
                        // The recursive call uses the nested alias as its column name, so it
                        // builds a new alias from the outer table's name. A subquery table named
                        // sub exposing CustName yields subCustName, and this repeats level by
                        // level until the outermost select.
                        SqlColumn upColumn = new SqlColumn();
                        upColumn.Name = newSqlColumn.Name;
                        upColumn.FieldAlias = newSqlColumn.FieldAlias;
                        upColumn.OwnerTable = upTable;
                        upColumn.ChildItems.Add(new SqlObject(type));
                        AddAttribute(upColumn);
                    }
                } 
            }
            return null;
        }
        /// <summary>
        /// Depth-first search over each FROM table and its joined tables, descending into every
        /// subquery. It returns the first table whose SubQuery is the given object, compared by
        /// reference.
        /// </summary>
        private SqlTable FindSubQueryTable(SqlStatement stmt, object subQuery)
        {
            var sel = stmt as SqlSelectStatement;
            if (sel == null)
                return null;
            foreach (var t in sel.Tables)
            {
                var tabs = new List<SqlTable> { t };
                foreach (var jj in t.JoinItems)
                    tabs.Add(jj.JoinItemTable);
                foreach (var tab in tabs)
                {
                    if (tab.SubQuery == null)
                        continue;
                    // The cast to object forces a reference comparison, whatever equality the
                    // wrapper types may define.
                    if ((object)tab.SubQuery == subQuery)
                        return tab;
                    var found = FindSubQueryTable(tab.SubQuery, subQuery);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }
        /// <returns>Lista uzywanych kolumn w widoku</returns>
        public List<SqlColumn> GetUsedColumns()
        {
            // Builds a throwaway field whose expression is a select-type node pointing at the main
            // view's parsed select, then lets SQLParser.GetColumnType fill res, resolving against
            // the tables currently flagged used.
            List<SqlColumn> res = new List<SqlColumn>();
            TLzField field = new TLzField(null);
            TLzCustomExpression exp = new TLzCustomExpression(null);
            exp.oper = TLzOpType.select;
            exp.lexpr = (MainView.SubQuery.ActualStatement as TSelectSqlStatement);
            field.FieldExpr = exp;
            SQLParser.GetColumnType(field, null, UsedTables, res);
            return res;
        }
        
        /// <summary>
        /// Searches only the top level of the statement: FROM tables and their joined tables,
        /// skipping subqueries. It returns the first child column whose name matches, on a table
        /// matching the column owner's Name and TablePrefix.
        /// </summary>
        private SqlColumn ColSearch(SqlStatement stmt, SqlColumn sqlColumn)
        {
            if (stmt is SqlSelectStatement)
            {
                List<SqlTable> tableList = new List<SqlTable>();
                List<SqlObject> src;
                foreach (var x in (stmt as SqlSelectStatement).Tables)
                {
                    tableList.Add(x);
                    foreach (var jj in x.JoinItems)
                        tableList.Add(jj.JoinItemTable);
                }
                foreach(var tab in tableList)
                {
                    src = new List<SqlObject>();
                    if (tab.SubQuery == null)
                    {
                        
                        if (sqlColumn.OwnerTable.Name == tab.Name && sqlColumn.OwnerTable.TablePrefix == tab.TablePrefix)
                            foreach(SqlColumn sc in tab.ChildItems)
                                if (sc.Name == sqlColumn.Name)
                                    return sc;
                    }
                }
            }
            return null;
        }
        /// <param name="addedColumns">Dodane tabele z table generator do modelu w ktorym sa dostepne tabele</param>
        /// <returns>
        /// Lista atrybutow dostepnych do dodania w widoku o ile zostały
        /// wcześniej dodane takie jak każa tabela jest dodawana do widoku
        /// w postaci osobnej kolumny
        /// po to by nie dodac dwokrotnie tego samego atrybutu. poniewaz klikanie tak samo jak odznaczanie kolumn powoduje jej dodwanie
        /// </returns>
        public List<SqlColumn> AddAttributes(List<SqlColumn> addedColumns)
        {
            List<SqlColumn> res = new List<SqlColumn>();
            SqlColumn newSqlSqlColumn;
            foreach (var col in addedColumns)
            {
                // If ColSearch finds no match, the column is skipped.
                var found = ColSearch(MainView.SubQuery, col);
                if (found == null)
                    continue;
                // Columns that AddAttribute declines or carries outward through a nested select
                // return null and are left out, so the result can be shorter than the input.
                newSqlSqlColumn = AddAttribute(found);
                if (newSqlSqlColumn != null)
                    res.Add(newSqlSqlColumn);
                

            }
            return res;
        }
        /// <summary>
        /// Looks for an existing join from table to jsqlTable by table name and alias. If there is
        /// none, the ON condition is objName alone. If there is one, its condition text is
        /// extended, for example "a.id = b.id" becomes "a.id = b.id AND a.k = b.k", and the old
        /// wrapper is removed before a replacement is added.
        /// </summary>
        public void AddCondition(string objName, SqlTable table, SqlTable jsqlTable, SqlJoin jj)
        {
            SqlJoin x = table.JoinItems.FirstOrDefault(x1 => x1.JoinItemTable.Name == jsqlTable.Name && x1.JoinItemTable.TableAlias == jsqlTable.TableAlias);
            TLzJoinItem jji;
            if (x == null)
            {
                jji = new TLzJoinItem(null);
                jji.JoinQual = new TLzCustomExpression(jji, TDbVendor.DbVUnknown, objName);
            }
            else
            {
                jji = x.ActualStatement as TLzJoinItem;
                jji.JoinQual = new TLzCustomExpression(jji, TDbVendor.DbVUnknown, (jji.JoinQual as TLz_Node).AsText + " AND " + objName);
                table.JoinItems.Remove(x);
            }
            // The join is reset as a plain table join with an ON qualifier, and the join type is
            // copied from jj, not kept from any existing join.
            jji.JoinItemTable = jj.JoinItemTable.ActualStatement as TLzTable;
            jji.JoinItemTableType = TJoinTableType.jttTable;
            jji.JoinQualType = TSelectJoinQual.jqOn;
            jji.JoinType = (jj.ActualStatement as TLzJoinItem).JoinType;
            x = new SqlJoin(jji, null);
            table.AddJoinItem(x);
            // After the join is added, its wrapper is pointed at jsqlTable, while the parser node
            // keeps jj's parsed table.
            x.JoinItemTable = jsqlTable;
        }
    }
}
