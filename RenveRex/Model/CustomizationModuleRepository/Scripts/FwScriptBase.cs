/*
 * Builds the SQL script text for one framework table object and writes it to a numbered .sql file.
 * GenerateAndSaveScript builds the destination path. GenerateScript then reads any existing file
 * at that path into Script, and lets a subclass merge wizard content between marker comments. If
 * there is no file, or the merge reports false, the template entries in
 * ScriptTemplateParametersMap are applied by regex replacement. SaveScript writes Script back to
 * the same path. Helper methods locate marker comments and render column lists, JOIN clauses and
 * DataSourceID/CompanyID conditions from the table's DWH columns and stage relations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RenveRex.Utility.Exceptions;
using System.IO;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Model.CustomizationModuleRepository.Scripts
{
    public class FwScriptBase
    {
        /// <summary>
        /// Holds the script as it is being built. LoadScriptContent replaces or nulls it, template
        /// replacement rewrites it, and SaveScript writes it out.
        /// </summary>
        public string Script
        {
            get;
            set;
        }

        public Framework.FrameworkTableObject FwTableObject { get; }

        /// <summary>
        /// Each key is used as a regular expression pattern, not literal text, so regex
        /// metacharacters in a key must be escaped. Each value is a function that is called only
        /// when GenerateScriptFromBI4Template runs.
        /// </summary>
        public Dictionary<string, Func<string>> ScriptTemplateParametersMap { get; set; } = new Dictionary<string, Func<string>>();

        /// <summary>
        /// Marker pairs bracket generated sections inside a script. FindPlaceholdedSection searches
        /// for them after escaping only their '*' characters.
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
        
        public FwScriptBase(Framework.FrameworkTableObject fwTableObject)
        {
            FwTableObject = fwTableObject;
        }

        public string GetTableFullNameQ()
        {
            return FwTableObject.GetTableFullNameQ();
        }

        /// <summary>
        /// The result is chosen by exact runtime type, so a subclass of HelpCreateTable or HelpLoad
        /// gets null. For a table named Customer the create-table result is the enum description,
        /// then ".CreateTableCustomer".
        /// </summary>
        public string GetProcedureName()
        {
            if (FwTableObject != null)
            {
                Type type = this.GetType();
                if (type == typeof(Help.HelpCreateTable))
                    return Enums.Enums.EnumDesc(FwTableObject.DwhObjectType) + ".CreateTable" + FwTableObject.DWHTableName;
                else if (type == typeof(Help.HelpLoad))
                    return Enums.Enums.EnumDesc(FwTableObject.DwhObjectType) + ".Load" + FwTableObject.DWHTableName;
                else return null;
            } else return null;
        }

        /// <summary>
        /// Bracketed variant that also recognises FactCreateTableScript and FactLoadScript; only
        /// the procedure part is bracketed, e.g. "&lt;description&gt;.[LoadCustomer]".
        /// </summary>
        public string GetProcedureNameQ()
        {
            if (FwTableObject != null)
            {
                Type type = this.GetType();
                if (type == typeof(Help.HelpCreateTable) || type == typeof(FactCreateTableScript))
                    return Enums.Enums.EnumDesc(FwTableObject.DwhObjectType) + ".[CreateTable" + FwTableObject.DWHTableName + "]";
                else if (type == typeof(Help.HelpLoad) || type == typeof(FactLoadScript))
                    return Enums.Enums.EnumDesc(FwTableObject.DwhObjectType) + ".[Load" + FwTableObject.DWHTableName + "]";
                else return null;
            } else return null;
        }


        /// <summary>
        /// The base version only empties the map, so entries from an earlier generation are not
        /// applied again.
        /// </summary>
        internal virtual void GenerateTemplate()
        {
            this.ScriptTemplateParametersMap.Clear();
        }

        /// <summary>
        /// Returning false makes GenerateScript fall back to full template replacement. Returning
        /// true keeps the loaded script as merged.
        /// </summary>
        internal virtual bool InsertWizardContentToPlaceholdedSections()
        {
            return false;
        }

        /// <summary>
        /// Replacements run in the dictionary's enumeration order, each on the output of the
        /// previous one. If one value contains text matching a later key, that text is replaced as
        /// well.
        /// </summary>
        internal virtual void GenerateScriptFromBI4Template()
        {
            foreach (string s in ScriptTemplateParametersMap.Keys)
            {
                Func<string> f = ScriptTemplateParametersMap[s];
                string value = f();
                Script = Regex.Replace(Script, s, value);
            }
        }

        public void GenerateAndSaveScript(string folderPath, int fileNo)
        {
            // For example, fileNo 1 and table Customer give "1 <description>_Customer.sql" inside
            // folderPath.
            string destination = Path.Combine(folderPath, string.Format("{0} {1}_{2}.sql", fileNo, Enums.Enums.EnumDesc(FwTableObject.DwhObjectType), FwTableObject.DWHTableName));
            // Generation reads the file at the same destination first, so an already saved script
            // is updated in place rather than rebuilt from scratch.
            this.GenerateScript(destination);
            this.SaveScript(destination);
        }

        protected void GenerateScript(string filePath)
        {
            // Wizard merging is attempted only when a file was loaded. Otherwise, or when merging
            // returns false, the template path runs on Script.
            if (this.LoadScriptContent(filePath))
            {
                if (this.InsertWizardContentToPlaceholdedSections()) return;
            }
            this.GenerateScriptFromBI4Template();
        }

        /// <summary>
        /// Returns true with Script holding the file text, or false with Script set to null. Every
        /// exception is rethrown as WizardException "ERROR_W13", carrying the original message and
        /// that exception's InnerException.
        /// </summary>
        internal bool LoadScriptContent(string filePath)
        {
            var exceptionReasons = string.Empty;
            try
            {
                if (FileSystemProxy.FileExists(filePath))
                {
                    Script = FileSystemProxy.ReadAllText(filePath);
                    return true;
                }
                // Clearing Script stops text from an earlier load from being carried into the
                // template step.
                Script = null;
                return false;
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new WizardException("ERROR_W13", exception.Message, exception.InnerException, "FwScriptBase.LoadScriptContent");
            }
            catch (IOException exception)
            {
                throw new WizardException("ERROR_W13", exception.Message, exception.InnerException, "FwScriptBase.LoadScriptContent");
            }
            catch (Exception exception)
            {
                throw new WizardException("ERROR_W13", exception.Message, exception.InnerException, "FwScriptBase.LoadScriptContent");
            }
        }

        /// <summary>
        /// Overwrites the destination with Script. Any failure is rethrown as WizardException
        /// "ERROR_W13" with the message and InnerException.
        /// </summary>
        private void SaveScript(string destination)
        {
            try
            {
                FileSystemProxy.WriteAllText(destination, this.Script);
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new WizardException("ERROR_W13", exception.Message, exception.InnerException, "FwScriptBase.SaveScript");
            }
            catch (IOException exception)
            {
                throw new WizardException("ERROR_W13", exception.Message, exception.InnerException, "FwScriptBase.SaveScript");
            }
            catch (Exception exception)
            {
                throw new WizardException("ERROR_W13", exception.Message, exception.InnerException, "FwScriptBase.SaveScript");
            }
        }

        protected int[] FindPlaceholdedSection(string beginMark, string endMark = "")
        {
            // Only '*' is escaped, so any other regex metacharacter in a mark keeps its regex
            // meaning.
            string regExpBegin = beginMark.Replace("*", "\\*");
            string regExpEnd = string.Empty;
            if (endMark != string.Empty)
                regExpEnd = endMark.Replace("*", "\\*");

            Match matchBegin = Regex.Match(this.Script, regExpBegin);
            if (matchBegin.Success)
            {
                if (regExpEnd != "")
                {
                    //Number of tabs
                    int numberOfTabs = 0;
                    // Counts every tab between the start of the marker's line and the marker, not
                    // only the leading ones. This count is used to indent the generated text to
                    // match.
                    for (int i = matchBegin.Index - 1; i >= 0 && this.Script[i] != '\n'; i--)
                        if (this.Script[i] == '\t') numberOfTabs++;

                    // The end mark is searched from the start of Script, not from the begin mark's
                    // position.
                    Match matchEnd = Regex.Match(this.Script, regExpEnd);
                    if (matchEnd.Success)
                    {
                        //3rd variable is length of existing section pursued for replacing
                        return new int[] { matchBegin.Index + matchBegin.Length, numberOfTabs, matchEnd.Index - (matchBegin.Index + matchBegin.Length) };
                    }
                    else return new int[] { matchBegin.Index, numberOfTabs };
                }
                else return new int[] { matchBegin.Index };
            }
            else return null;
        }

        /// <summary>
        /// Produces a leading-comma list: the first column has only indentation, and each later one
        /// starts with a new line, the tabs and ", ". With two tabs and columns [A], [B] this gives
        /// "\t\t[A]", a newline, then "\t\t, [B]". A table with no DWH columns yields an empty
        /// string.
        /// </summary>
        internal virtual string GenerateColumns(int numberOfTabs = 0, bool includeType = false, bool includeIdentity = false)
        {
            string columnText = string.Empty;
            int columnNmbrCounter = 0;
            foreach (DwhColumnObject column in this.FwTableObject.DwhColumns)
            {
                if (!string.IsNullOrEmpty(columnText)) columnText += Environment.NewLine + string.Concat(Enumerable.ToArray(Enumerable.Repeat("\t", numberOfTabs))) + ", ";
                else columnText += string.Concat(Enumerable.ToArray(Enumerable.Repeat("\t", numberOfTabs)));
                columnNmbrCounter++;
                if (includeType)
                {
                    // With includeType each line is the column's full create-table definition
                    // instead of just its quoted name.
                    columnText += column.GenerateDimCreateTableLineForColumn();
                }
                else columnText += column.ColumnNameQ;
            };

            return columnText;
        }

        /// <summary>
        /// Emits the main stage table with its bracketed name as alias, then the join markers with
        /// the generated joins between them. Lines here are separated by "\n", while
        /// GenerateColumns uses Environment.NewLine.
        /// </summary>
        internal string GenerateTableRelationsWithPlaceholders(int numberOfTabs = 0)
        {
            string relatationsText = string.Empty;

            relatationsText += string.Concat(Enumerable.ToArray(Enumerable.Repeat("\t", numberOfTabs)));
            relatationsText = relatationsText + this.FwTableObject.Stage.MainTable.FullTableName() + " " + "[" + this.FwTableObject.Stage.MainTable.TableName() + "]";
            relatationsText += "\n" + string.Concat(Enumerable.ToArray(Enumerable.Repeat("\t", numberOfTabs))) + this._viewJoinPlaceholderBegin;

            relatationsText += GenerateTableRelations(numberOfTabs);

            relatationsText += "\n" + string.Concat(Enumerable.ToArray(Enumerable.Repeat("\t", numberOfTabs))) + this._viewJoinPlaceholderEnd;

            return relatationsText;
        }

        /// <summary>
        /// Each stage table other than the main one adds one join line per relation: the join
        /// type's description, the table and its alias. Cross joins stop there. Other joins get "
        /// ON " and then conditions from the six condition lists in fixed order, then the
        /// DataSourceID and CompanyID conditions, all joined with " AND ".
        /// </summary>
        internal virtual string GenerateTableRelations(int numberOfTabs = 0)
        {
            string relatationsText = string.Empty;

            foreach(StageTableObject table in this.FwTableObject.Stage.Tables.Where(x => x != this.FwTableObject.Stage.MainTable))
            {
                // Tables without relations add nothing and are skipped.
                if (table.TableRelations == null) continue;

                foreach(StageTableRelation<ISqlTable, StageColumnObject> tr in table.TableRelations)
                {
                    relatationsText += "\n" + string.Concat(Enumerable.ToArray(Enumerable.Repeat("\t", numberOfTabs))) + CustomizationObjectEnums.GetEnumDescription(tr.JoinType) + " ";
                    relatationsText += table.FullTableName() + " " + table.TableAliasQ();

                    if (tr.JoinType == JoinType.Cross)
                    {
                        continue;
                    }

                    relatationsText += " ON ";
                    // The counter is shared by all condition kinds of this relation, so " AND "
                    // goes before every condition except the first.
                    int counter = 0;

                    if (tr.RelatedFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnObject, StageColumnObject> rel in tr.RelatedFieldRelationships)
                        {
                            if (counter > 0) relatationsText += " AND ";
                            relatationsText = relatationsText + table.TableAliasQ() + "." + rel.Column.StageNameQ() + " " + rel.ConditionOperator + " " + tr.RelatedTable.TableAliasQ() + "." + rel.RelationColumn.StageNameQ();
                            counter++;
                        }
                    }

                    if (tr.FixedFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnObject, double> rel in tr.FixedFieldRelationships)
                        {
                            if (counter > 0) relatationsText += " AND ";
                            // Condition comparing this table's column with a fixed numeric value,
                            // written on the right.
                            relatationsText = relatationsText + table.TableAliasQ() + "." + rel.Column.StageNameQ() + " " + rel.ConditionOperator + " " + rel.RelationColumnName;
                            counter++;
                        }
                    }

                    if (tr.RelatedFixedFieldRelationships != null)
                    {
                        foreach (RelationCondition<double, StageColumnObject> rel in tr.RelatedFixedFieldRelationships)
                        {
                            if (counter > 0) relatationsText += " AND ";
                            // Mirror case: the fixed numeric value is written on the left and the
                            // related table's column on the right.
                            relatationsText = relatationsText + rel.ColumnName + " " + rel.ConditionOperator + " " + tr.RelatedTable.TableAliasQ() + "." + rel.RelationColumn.StageNameQ();
                            counter++;
                        }
                    }

                    if (tr.FixedStringFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnObject, string> rel in tr.FixedStringFieldRelationships)
                        {
                            if (counter > 0) relatationsText += " AND ";
                            // The string value is inserted as it stands; no quotes are added here.
                            relatationsText = relatationsText + table.TableAliasQ() + "." + rel.Column.StageNameQ() + " " + rel.ConditionOperator + " " + rel.RelationColumn;
                            counter++;
                        }
                    }

                    if (tr.RelatedStringFieldRelationships != null)
                    {
                        foreach (RelationCondition<string, StageColumnObject> rel in tr.RelatedStringFieldRelationships)
                        {
                            if (counter > 0) relatationsText += " AND ";
                            // String on the left, related table's column on the right, again
                            // inserted without added quotes.
                            relatationsText = relatationsText + rel.Column + " " + rel.ConditionOperator + " " + tr.RelatedTable.TableAliasQ() + "." + rel.RelationColumn.StageNameQ();
                            counter++;
                        }
                    }

                    if (tr.StringStringRelationships != null)
                    {
                        foreach (RelationCondition<string, string> rel in tr.StringStringRelationships)
                        {
                            if (counter > 0) relatationsText += " AND ";
                            // Both sides are raw strings, so this condition can hold any SQL text.
                            relatationsText = relatationsText + rel.Column + " " + rel.ConditionOperator + " " + rel.RelationColumn;
                            counter++;
                        }
                    }

                    // Added only when the relation asks for it and both stage tables have a column
                    // named exactly "DataSourceID".
                    if (tr.UseDataSource && table.Columns.Any(x => x.Name == "DataSourceID") && tr.RelatedTable.Columns.Any(x => x.Name == "DataSourceID"))
                    {
                        if(counter > 0) relatationsText += " AND ";
                        relatationsText += AddDataSourceIdCondition(table.TableAliasQ(), tr.RelatedTable.TableAliasQ());
                        counter++;
                    }

                    // Same rule for "CompanyID".
                    if (tr.UseCompany && table.Columns.Any(x => x.Name == "CompanyID") && tr.RelatedTable.Columns.Any(x => x.Name == "CompanyID"))
                    {
                        if (counter > 0) relatationsText += " AND ";
                        relatationsText += AddCompanyIdCondition(table.TableAliasQ(), tr.RelatedTable.TableAliasQ());
                        counter++;
                    }
                }
            }

            return relatationsText;
        }

        /// <summary>
        /// Each condition starts with " AND ", so the result is meant to follow an existing ON
        /// condition. It is empty when neither ID column is in both tables. Example: factViewName
        /// "[f]" and BI4Name "Date" give " AND [f].[DataSourceID] = [Date].[DataSourceID]".
        /// </summary>
        internal string AddDataSourceCompanyRelations(Framework.FrameworkTableObject fwTableObject, CubeDimensionObjectBase dimAction, string factViewName)
        {
            string retVal = string.Empty;

            if (fwTableObject.DwhColumns.Any(x => x.ColumnName == "DataSourceID") && dimAction.DimensionObject.DwhDimensionObject.DwhColumns.Any(x => x.ColumnName == "DataSourceID"))
                retVal += " AND " + factViewName + ".[DataSourceID] = " + "[" + dimAction.BI4Name + "]" + ".[DataSourceID]";
            if (fwTableObject.DwhColumns.Any(x => x.ColumnName == "CompanyID") && dimAction.DimensionObject.DwhDimensionObject.DwhColumns.Any(x => x.ColumnName == "CompanyID"))
                retVal += " AND " + factViewName + ".[CompanyID] = " + "[" + dimAction.BI4Name + "]" + ".[CompanyID]";

            return retVal;
        }

        /// <summary>
        /// Same conditions for a tabular cube dimension, matched by DWH column name on both sides.
        /// </summary>
        internal string AddDataSourceCompanyRelations(Framework.FrameworkTableObject fwTableObject, Tabular.CubeDimensionBase cubeDim, string factViewName)
        {
            string retVal = string.Empty;

            if (fwTableObject.DwhColumns.Any(x => x.ColumnName == "DataSourceID") && cubeDim.DimensionObject.DwhDimensionObject.DwhColumns.Any(x => x.ColumnName == "DataSourceID"))
                retVal += " AND " + factViewName + ".[DataSourceID] = " + "[" + cubeDim.BI4Name + "]" + ".[DataSourceID]";
            if (fwTableObject.DwhColumns.Any(x => x.ColumnName == "CompanyID") && cubeDim.DimensionObject.DwhDimensionObject.DwhColumns.Any(x => x.ColumnName == "CompanyID"))
                retVal += " AND " + factViewName + ".[CompanyID] = " + "[" + cubeDim.BI4Name + "]" + ".[CompanyID]";

            return retVal;
        }

        /// <summary>
        /// DataSourceID-only form of the tabular overload; returns an empty string when either side
        /// lacks the column.
        /// </summary>
        internal string AddDataSourceRelation(Framework.FrameworkTableObject fwTableObject, Tabular.CubeDimensionBase cubeDim, string factViewName)
        {
            string retVal = string.Empty;

            if (fwTableObject.DwhColumns.Any(x => x.ColumnName == "DataSourceID") && cubeDim.DimensionObject.DwhDimensionObject.DwhColumns.Any(x => x.ColumnName == "DataSourceID"))
                retVal += " AND " + factViewName + ".[DataSourceID] = " + "[" + cubeDim.BI4Name + "]" + ".[DataSourceID]";

            return retVal;
        }

        /// <summary>
        /// The table names are used as given, so callers pass already-quoted aliases such as "[b]".
        /// </summary>
        internal string AddCompanyIdCondition(string tableNameLeft, string tableNameRight)
        {
            return tableNameLeft + ".[CompanyID] = " + tableNameRight + ".[CompanyID]";
        }

        internal string AddDataSourceIdCondition(string tableNameLeft, string tableNameRight)
        {
            return tableNameLeft + ".[DataSourceID] = " + tableNameRight + ".[DataSourceID]";
        }
    }
}
