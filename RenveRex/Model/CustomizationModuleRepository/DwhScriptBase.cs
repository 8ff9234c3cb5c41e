using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility.Exceptions;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Class <c>DwhScriptBase</c> models the base class for database script objects
    /// </summary>
    public class DwhScriptBase
    {
        /// <summary>
        /// Script body.
        /// </summary>
        public string Script { get; set; }

        /// <summary>
        /// Dictionary containing script placeholders as keys and placeholder replacing methods as values.
        /// </summary>
        public Dictionary<string, Func<string>> ScriptTemplateParametersMap { get; set; }

        /// <summary>
        /// Scipt target schema
        /// </summary>
        public string Schema { get; private set; }

        /// <summary>
        /// Scipt table name without [] characters
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Script table name [] quoted
        /// </summary>
        public string TableNameQ
        {
            // Yields an empty string rather than "[]" when no table name is set, so FullTableName
            // then ends in a bare dot, for example "dbo.".
            get { return TableName != null ? "[" + TableName + "]" : ""; }
        }

        /// <summary>
        /// Full script table name scheme.name
        /// </summary>
        public string FullTableName
        {
            // Only the table part is bracketed and Schema is used as given, for example "dbo" and
            // "Sales" give "dbo.[Sales]".
            get { return Schema + "." + TableNameQ; }
        }

        /// <summary>
        /// Reference to the datawarehouse object base.
        /// </summary>
        public DatawarehouseObjectBase Parent { get; set; }

        #region PLACEHOLDER DEFINITIONS

        /// <summary>
        /// These markers are matched by FindPlaceholdedSection after every '*' is escaped, so the
        /// text must stay identical to what earlier generated files hold, or those files stop being
        /// refreshed in place.
        /// </summary>
        internal readonly string _columnsPlaceholderBegin = "/*RENVEREX Automatically generated code on CREATETABLE - COLUMNS - BEGIN*/";
        internal readonly string _columnsPlaceHolderEnd = "/*RENVEREX Automatically generated code on CREATETABLE - COLUMNS - END*/";

        internal readonly string _viewColumnsPlaceholderBegin = "/*RENVEREX Automatically generated code on VIEW - SELECT - BEGIN*/";
        internal readonly string _viewColumnsPlaceholderEnd = "/*RENVEREX Automatically generated code on VIEW - SELECT - END*/";
        internal readonly string _viewJoinPlaceholderBegin = "/*RENVEREX Automatically generated code on VIEW - JOIN - BEGIN*/";
        internal readonly string _viewJoinPlaceholderEnd = "/*RENVEREX Automatically generated code on VIEW - JOIN - END*/";
        internal readonly string _viewWherePlaceholderBegin = "/*RENVEREX Automatically generated code on VIEW - WHERE - BEGIN*/";
        internal readonly string _viewWherePlaceholderEnd = "/*RENVEREX Automatically generated code on VIEW - WHERE - END*/";

        internal readonly string _loadUpdatePlaceholderBegin = "/*RENVEREX Automatically generated code on LOAD - UPDATE - BEGIN*/";
        internal readonly string _loadUpdatePlaceholderEnd = "/*RENVEREX Automatically generated code on LOAD - UPDATE - END*/";
        internal readonly string _loadInsertIntoPlaceholderBegin = "/*RENVEREX Automatically generated code on LOAD - INSERTINTO - BEGIN*/";
        internal readonly string _loadInsertIntoPlaceholderEnd = "/*RENVEREX Automatically generated code on LOAD - INSERTINTO - END*/";
        internal readonly string _loadInsertSelectPlaceholderBegin = "/*RENVEREX Automatically generated code on LOAD - INSERTSELECT - BEGIN*/";
        internal readonly string _loadInsertSelectPlaceholderEnd = "/*RENVEREX Automatically generated code on LOAD - INSERTSELECT - END*/";
        internal readonly string _loadInsertJoinPlaceholderBegin = "/*RENVEREX Automatically generated code on LOAD - INSERTJOIN - BEGIN*/";
        internal readonly string _loadInsertJoinPlaceholderEnd = "/*RENVEREX Automatically generated code on LOAD - INSERTJOIN - END*/";

        #endregion PLACEHOLDER DEFINITIONS

        /// <summary>
        /// Initializes a new instance of the DwhScriptBase class
        /// </summary>
        /// <param name="tableName">
        /// Target script table name without quote brackets.
        /// </param>
        /// <param name="schema">
        /// Target script scheme.
        /// </param>
        public DwhScriptBase(string tableName, string schema)
        {
            // The map is created here so that GenerateTemplate overrides can clear it and add to
            // it without a null check.
            ScriptTemplateParametersMap = new Dictionary<string, Func<string>>();

            Schema = schema;
            TableName = tableName;
        }

        /// <summary>
        /// Initializes a new instance of the DwhScriptBase class
        /// </summary>
        /// <param name="parent">
        /// Target script parent object.
        /// </param>
        /// <param name="type">
        /// Target script schema.
        /// </param>
        public DwhScriptBase(DatawarehouseObjectBase parent, string type)
        {
            ScriptTemplateParametersMap = new Dictionary<string, Func<string>>();

            Parent = parent;
            // The parent must not be null, since its table name is read at once; the second
            // argument becomes the schema.
            TableName = parent.DWHTableName;
            Schema = type;
        }

        /// <summary>
        /// Generates and saves a database file 
        /// </summary>
        /// <param name="folderPath">
        /// Destination path for the scritp
        /// </param>
        /// <param name="fileNo">
        /// Script order number <c>0</c> <c>1</c> <c>2</c>
        /// </param>
        /// <param name="scriptName">
        /// Optinal script name <c>TestTable.sql</c>
        /// </param>
        public void GenerateAndSaveScript(string folderPath, int fileNo, string scriptName=null)
        {
            // The folder path is replaced in both branches; the assignment only gives the variable
            // an initial value.
            string filePath = folderPath;
            if (scriptName != null)
                filePath = GenerateScriptFileName(folderPath, fileNo, scriptName);
            else
                filePath = GenerateScriptFileName(folderPath, fileNo);

            // Generation must run before saving, because GenerateScript fills Script, reading the
            // existing file first when one exists.
            GenerateScript(filePath);
            SaveScript(filePath);
        }

        /// <summary>
        /// Generates a script body
        /// </summary>
        /// <param name="filePath">
        /// Target script file path.
        /// </param>
        protected virtual void GenerateScript(string filePath)
        {
            // An existing file is kept and only its marked sections are refreshed. If the file is
            // missing or a marker is absent, the module or the template is tried next.
            if (LoadScriptContent(filePath)==true && InsertWizardContentToPlaceholdedSections() == true) return;

            // At this level LoadScriptContentFromModule always returns false, so the base class
            // always falls through to the template.
            if (LoadScriptContentFromModule())
            {
                InsertWizardContentToPlaceholdedSections();
            }
            else
                GenerateScriptFromBI4Template();
        }

        /// <summary>
        /// Saves the script body to the target path.
        /// </summary>
        /// <param name="destination">
        /// Target destination path directory.
        /// </param>
        /// <exception cref="WizardException">
        /// Thrown when an Error occures during saving <c>Script</c>.
        /// </exception>
        private void SaveScript(string destination)
        {
            try
            {
                File.WriteAllText(destination, Script);
            }
            catch (UnauthorizedAccessException e)
            {
                // Every failure is wrapped into the same ERROR_W13 WizardException, and only the
                // inner exception of the caught error is passed on, not the caught error itself.
                throw new WizardException("ERROR_W13", e.Message, e.InnerException, "DwhScriptBase.SaveScript");
            }
            catch (IOException e)
            {
                throw new WizardException("ERROR_W13", e.Message, e.InnerException, "DwhScriptBase.SaveScript");
            }
            catch (Exception e)
            {
                throw new WizardException("ERROR_W13", e.Message, e.InnerException, "DwhScriptBase.SaveScript");
            }
        }

        /// <summary>
        /// Sets Script to the file text and returns true when the file exists; otherwise sets
        /// Script to null and returns false. Read errors are raised as ERROR_W13 WizardException.
        /// </summary>
        internal bool LoadScriptContent(string filePath)
        {
            string script = string.Empty;

            try
            {
                if (File.Exists(filePath))
                {
                    Script = File.ReadAllText(filePath);
                    return true;
                }
                else
                {
                    Script = null;
                    return false;
                }
            }
            catch (UnauthorizedAccessException e)
            {
                throw new WizardException("ERROR_W13", e.Message, e.InnerException, "DwhScriptBase.SaveScript");
            }
            catch (IOException e)
            {
                throw new WizardException("ERROR_W13", e.Message, e.InnerException, "DwhScriptBase.SaveScript");
            }
            catch (Exception e)
            {
                throw new WizardException("ERROR_W13", e.Message, e.InnerException, "DwhScriptBase.SaveScript");
            }
        }

        /// <summary>
        /// Loads script content from the DB. If it is already on the destination generation will be skipped.
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <item>
        /// <term><c>false</c></term>
        /// <description>
        /// returned where the script not found or on an Exception
        /// </description>
        /// </item>
        /// <item>
        /// <term><c>true</c></term>
        /// <description>
        /// returned where the script found on the DB
        /// </description>
        /// </item>
        /// </list>
        /// </returns>
        internal virtual bool LoadScriptContentFromModule()
        {
            return false;
        }

        /// <summary>
        /// Generates a scripts template. If necessary Placeholders could be defined and inserted on this level.
        /// </summary>
        internal virtual void GenerateTemplate()
        {
            ScriptTemplateParametersMap.Clear();
        }

        /// <summary>
        /// Finds defined placeholders on the scrip BODY and inserts, or replaces the generated content into the right place.
        /// This is mainly used when merge operation is the generation method.
        /// </summary>
        /// <returns>
        /// <list  type="bullet">
        /// <item>
        /// <term><c>false</c></term>
        /// <description>
        /// returned when a placaholder not found in the script body
        /// </description>
        /// </item>
        /// <item>
        /// <term><c>true</c></term>
        /// <description>
        /// returned when the neccessary placeholder founds in the BODY and the generated script content replaced/insrted.
        /// </description>
        /// </item>
        /// </list>
        /// </returns>
        internal virtual bool InsertWizardContentToPlaceholdedSections()
        {
            return false;
        }

        /// <summary>
        /// Generates an initial BI4 script body using the defined Template.
        /// </summary>
        internal virtual void GenerateScriptFromBI4Template()
        {
            // Each key is a regular expression pattern, so angle brackets in a placeholder key are
            // escaped. Script must already hold the template text before this loop runs.
            foreach (var bi4ParamName in ScriptTemplateParametersMap.Keys)
            {
                var placeholderInsertMethod = ScriptTemplateParametersMap[bi4ParamName];
                string param = placeholderInsertMethod.Invoke();

                // The replacement text is passed to Regex.Replace, so any '$' in the generated
                // text would be read as a substitution token.
                Script = Regex.Replace(Script, bi4ParamName, param);
            }
        }

        /// <summary>
        /// Generates a full column list separeted by <c>\n,</c> strings.
        /// </summary>
        /// <param name="numberOfTabs">
        /// Number of tabs appended into the full column list to ensure an organized column structure.
        /// </param>
        /// <param name="includeType">
        /// Adds column types into the generated NOT NULL, IDENTITY piece to the column PK - in a separete line
        /// </param>
        /// <param name="includeIdentity">
        /// Distinguishes the PK idenity columns
        /// </param>
        /// <returns>
        /// <c>string</c> representation of the columns for the parent object.
        /// </returns>
        public virtual string GenerateColumns(int numberOfTabs = 0, bool includeType = false, bool includeIdentity = false)
        {
            string columns = string.Empty;

            // Despite its name, this counts the columns that have been written, not the skipped
            // ones. It decides whether the next column gets a leading newline and comma.
            int skippedRows = 0;
            foreach (var column in Parent.DwhColumns)
            {
                // StageTimestamp is left out only for fact parents that do not load incrementally.
                if (column.ColumnName == "StageTimestamp" && Parent is FactObjectCore && !(Parent as FactObjectCore).UseIncremental)
                    continue;
                // Puts the comma first on each new line, for example with 2 tabs: "\t\t[A]\n\t\t,
                // [B]".
                if (skippedRows > 0)
                    columns += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + ", ";
                else
                    columns += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());
                skippedRows++;

                columns += column.ColumnNameQ;

                if (includeType == true)
                {
                    columns += " " + column.ColumnDataType;
                    // The identity clause is written only when both includeType and
                    // includeIdentity are true.
                    if (includeIdentity == true) if (column.IsIdentity == true) columns += " IDENTITY(1,1)";
                    if (column.NotNull == true) columns += " NOT NULL";
                }
            }
            return columns;
        }

        /// <summary>
        /// Adds DataSourceId and CompanyId relations to the target script
        /// </summary>
        /// <param name="stageTable">Stage table object.</param>
        /// <param name="relatedStageTable">Joined stage table object.</param>
        /// <returns>Generated join conditons as text.</returns>
        internal string AddDataSourceCompanyRelations(StageTableObject stageTable, StageTableObject relatedStageTable)
        {
            string script = string.Empty;

            // A join condition is added only when both stage tables have the column. Each
            // condition starts with " AND " so it can be appended after an existing ON clause.
            if (stageTable.Columns.Any(x => x.Name == "DataSourceID") &&
                relatedStageTable.Columns.Any(x => x.Name == "DataSourceID"))
                script += " AND " + stageTable.TableAliasQ() + ".[DataSourceID] = " + relatedStageTable.TableAliasQ() + ".[DataSourceID]";

            if (stageTable.Columns.Any(x => x.Name == "CompanyID") &&
                relatedStageTable.Columns.Any(x => x.Name == "CompanyID"))
                script += " AND " + stageTable.TableAliasQ() + ".[CompanyID] = " + relatedStageTable.TableAliasQ() + ".[CompanyID]";

            return script;
        }

        /// <summary>
        /// Adds DataSourceId and CompanyId relations to the target script
        /// </summary>
        /// <param name="factObject">Current fact object</param>
        /// <param name="dimAction">Dimensionaction</param>
        /// <param name="factViewName">Fact view name</param>
        /// <returns>Generated join conditions as text</returns>
        internal string AddDataSourceCompanyRelations(FactObjectCore factObject, CubeDimensionObjectBase dimAction, string factViewName)
        {
            string script = string.Empty;

            // Any null along the chain gives an empty string instead of throwing.
            if (factObject != null && factObject.DwhColumns != null && dimAction != null && dimAction.DimensionObject != null && dimAction.DimensionObject.DwhDimensionObject != null && dimAction.DimensionObject.DwhDimensionObject.DwhColumns != null)
            {

                if (factObject.DwhColumns.Any(x => x.ColumnName == "DataSourceID") &&
                    dimAction.DimensionObject.DwhDimensionObject.DwhColumns.Any(x => x.ColumnName == "DataSourceID"))
                    script += " AND " + factViewName + ".[DataSourceID] = [" + dimAction.BI4Name + "].[DataSourceID]";

                if (factObject.DwhColumns.Any(x => x.ColumnName == "CompanyID") &&
                    dimAction.DimensionObject.DwhDimensionObject.DwhColumns.Any(x => x.ColumnName == "CompanyID"))
                    script += " AND " + factViewName + ".[CompanyID] = [" + dimAction.BI4Name + "].[CompanyID]";
            }
            return script;
        }

        /// <summary>
        /// Adds DataSourceId and CompanyId relations to the target script
        /// </summary>
        /// <param name="factObject">Current fact object</param>
        /// <param name="cubeDim">Tabular cube dimension object</param>
        /// <param name="factViewName">Fact view name</param>
        /// <returns>Generated join conditions as text</returns>
        internal string AddDataSourceCompanyRelations(FactObjectCore factObject, Tabular.CubeDimensionBase cubeDim, string factViewName)
        {
            string script = string.Empty;

            // This overload does no null checks, so every object along the chain must be set.
            if (factObject.DwhColumns.Any(x => x.ColumnName == "DataSourceID") &&
                cubeDim.DimensionObject.DwhDimensionObject.DwhColumns.Any(x => x.ColumnName == "DataSourceID"))
                script += " AND " + factViewName + ".[DataSourceID] = [" + cubeDim.BI4Name + "].[DataSourceID]";

            if (factObject.DwhColumns.Any(x => x.ColumnName == "CompanyID") &&
                cubeDim.DimensionObject.DwhDimensionObject.DwhColumns.Any(x => x.ColumnName == "CompanyID"))
                script += " AND " + factViewName + ".[CompanyID] = [" + cubeDim.BI4Name + "].[CompanyID]";

            return script;
        }

        /// <summary>
        /// Adds CompanyId relation to the target script
        /// </summary>
        /// <param name="tableNameLeft">Left side table name</param>
        /// <param name="tableNameRight">Right side table name</param>
        /// <returns>Generated join conditions as text</returns>
        internal string AddCompanyIdCondition(string tableNameLeft, string tableNameRight)
        {
            return tableNameLeft + ".[CompanyID] = " + tableNameRight + ".[CompanyID]";
        }

        /// <summary>
        /// Adds DataSourceId relation to the target script
        /// </summary>
        /// <param name="tableNameLeft">Left side table name</param>
        /// <param name="tableNameRight">Right side table name</param>
        /// <returns>Generated join conditions as text</returns>
        internal string AddDataSourceIdCondition(string tableNameLeft, string tableNameRight)
        {
            return tableNameLeft + ".[DataSourceID] = " + tableNameRight + ".[DataSourceID]";
        }

        /// <summary>
        /// Returns with the target script table name in the form of scheme.name
        /// </summary>
        /// <returns>String object containing <c>scheme.name</c></returns>
        public string GetTableFullName()
        {
            // Returns the name without brackets, for example "dbo.Sales", and returns null if
            // either part is missing.
            if (Schema != null && TableName != null)
                return Schema + "." + TableName;
            return null;
        }

        /// <summary>
        /// Returns with the target script parent object table full name.
        /// </summary>
        /// <returns>String object containing <c>scheme.name</c></returns>
        public string GetTableFullNameQ()
        {
            return Parent.GetTableFullNameQ();
        }

        /// <summary>
        /// Return with the target script object procedure name.
        /// </summary>
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <term>
        /// <c>CreateTable</c> target popups with  <c>SchemaNameCreateTableTargetTableName</c>
        /// </term>
        /// </item>
        /// <item>
        /// <term>
        /// <c>View</c> target popups with  <c>SchemaNameTargetTableNameView</c>
        /// </term>
        /// </item>
        /// <item>
        /// <term>
        /// <c>Load</c> target popups with  <c>SchemaNameLoadTargetTableName</c>
        /// </term>
        /// </item>
        /// </list>
        /// </remarks>
        /// <returns>Procedure name containing through target script <c>Schema</c> and <c>TableName</c></returns>
        public string GetProcedureName()
        {
            if (Schema != null && TableName != null)
            {
                Type ScriptType = GetType();
                // Matches the exact runtime type, so a subclass of these types gets null, not a
                // procedure name.
                if (ScriptType == typeof(CreateTable) || ScriptType == typeof(FactCreateTableScript))
                    return Schema + ".CreateTable" + TableName;
                if (ScriptType == typeof(View))
                    return Schema + "." + TableName + "View";
                if (ScriptType == typeof(Load) || ScriptType == typeof(FactLoadScript))
                    return Schema + ".Load" + TableName;
                if (ScriptType == typeof(FactTruncateScript))
                    return Schema + ".Truncate" + TableName;
                return null;
            }
            return null;
        }

        /// <summary>
        /// Return with the target script object procedure name.
        /// </summary>
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <term>
        /// <c>CreateTable</c> target popups with  <c>SchemaName.CreateTableTargetTableName</c>
        /// </term>
        /// </item>
        /// <item>
        /// <term>
        /// <c>View</c> target popups with  <c>SchemaName.TargetTableNameView</c>
        /// </term>
        /// </item>
        /// <item>
        /// <term>
        /// <c>Load</c> target popups with  <c>SchemaName.LoadTargetTableName</c>
        /// </term>
        /// </item>
        /// </list>
        /// </remarks>
        /// <returns>Procedure name containing through target script <c>Schema</c> and <c>TableName</c></returns>
        public string GetProcedureNameQ()
        {
            if (Schema != null && TableName != null)
            {
                Type ScriptType = GetType();
                if (ScriptType == typeof(CreateTable) || ScriptType == typeof(FactCreateTableScript))
                    return Schema + ".[CreateTable" + TableName + "]";
                if (ScriptType == typeof(View))
                    return Schema + ".[" + TableName + "View]";
                if (ScriptType == typeof(Load) || ScriptType == typeof(FactLoadScript))
                    return Schema + ".[Load" + TableName + "]";
                if (ScriptType == typeof(FactTruncateScript))
                    return Schema + ".[Truncate" + TableName + "]";
                return null;
            }
            return null;
        }

        /// <summary>
        /// Builds the namespace from TableName, with a trailing dot, for example
        /// "RenveRex.Module.Nav.Dimensions.Sales.".
        /// </summary>
        protected string GetFrameworkDimModuleNamespace()
        {
            return "RenveRex.Module.Nav.Dimensions." + TableName + ".";
        }

        /// <summary>
        /// Generates file path for the target script based on the <c>target folder</c> <c>file number</c> and <c>Scipt</c> GetProcedureName result.
        /// </summary>
        /// <param name="folderPath">Target script <c>configName</c>.<c>Data</c>.<c>v</c>.<c>versionNum</c> folder path.</param>
        /// <param name="fileNo">Target script file load sequence number</param>
        /// <returns>String object Target script file path containing <c>Filename.sql</c></returns>
        public string GenerateScriptFileName(string folderPath, int fileNo)
        {
            Type ScriptType = GetType();
            // Truncate scripts use the unbracketed procedure name in the file name; all other
            // scripts use the bracketed one, for example "0 dbo.[CreateTableSales].sql".
            if (ScriptType == typeof(FactTruncateScript))
                return Path.Combine(folderPath, fileNo.ToString() + " " + GetProcedureName() + ".sql");
            return Path.Combine(folderPath, fileNo.ToString() + " " + GetProcedureNameQ() + ".sql");
        }

        /// <summary>
        /// Generates file path for the target script based on the <c>target folder</c> <c>file number</c> and <c>Scipt</c> GetProcedureName result.
        /// </summary>
        /// <param name="folderPath">Target script <c>configName</c>.<c>Data</c>.<c>v</c>.<c>versionNum</c> folder path.</param>
        /// <param name="fileNo">Target script file load sequence number</param>
        /// <param name="scriptName">Name for the current script</param>
        /// <returns>String object Target script file path containing <c>Filename.sql</c></returns>
        public string GenerateScriptFileName(string folderPath, int fileNo, string scriptName)
        {
            return Path.Combine(folderPath, fileNo.ToString() + " " + scriptName + ".sql");
        }

        /// <summary>
        /// Finds information about the target placholder on the <c>Script</c> <c>BODY</c>.
        /// </summary>
        /// <param name="beginMark">
        /// Name of the starting placeholder.
        /// </param>
        /// <param name="endMark">
        /// (Optional) name of the ending placeholder. This may not be defined.
        /// </param>
        /// <returns>
        /// <list type="bullet">
        /// <item>
        /// <term>
        /// <c>int[]</c>
        /// </term>
        /// <description>
        /// containig the indexes of the starting and endin plaholders, or null if the section not exists.
        /// </description>
        /// </item>
        /// <item>
        /// <term>
        /// <c>null</c>
        /// </term>
        /// <description>
        /// when the pladceholder is not found on the <c>Scipt</c> <c>BODY</c>.
        /// </description>
        /// </item>
        /// </list>
        /// </returns>
        protected int[] FindPlaceholdedSection(string beginMark, string endMark = "")
        {
            // The markers are used as regex patterns, so '*' is escaped. Other regex characters in
            // a marker are not escaped.
            string bm = beginMark.Replace("*", "\\*");
            string em = string.Empty;

            if (endMark != string.Empty)
                em = endMark.Replace("*", "\\*");

            Match m1 = Regex.Match(Script, bm);
            if (m1.Success)
            {
                if (em != "")
                {
                    // Counts the tab characters between the start of the marker's line and the
                    // marker. The loop expects a '\n' before the marker; a marker on the first
                    // line would index below zero.
                    int numberOfTabs = 0;
                    for (var i = m1.Index - 1; Script[i] != '\n'; i--)
                        if (Script[i] == '\t')
                            numberOfTabs++;
                    Match m2 = Regex.Match(Script, em);
                    if (m2.Success)
                    {
                        // Returns the offset just after the begin marker, the tab count, and the
                        // length of the text between the markers. For example, begin at 10 with
                        // length 5 and end at 40 gives {15, tabs, 25}.
                        return new int[] { m1.Index + m1.Length, numberOfTabs, m2.Index - (m1.Index + m1.Length) };
                    }
                    else
                        return new int[] { m1.Index, numberOfTabs };
                }
                else
                    return new int[] { m1.Index };
            }
            else
                return null;
        }
    }
}
