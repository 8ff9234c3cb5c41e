/*
 * Builds the T-SQL of a stored procedure that loads a dimension table from its dimension view. The
 * procedure first runs an UPDATE of existing rows joined to the view, then an INSERT ... SELECT of
 * view rows the table does not yet hold, and it times and logs each step through
 * setup.LogExecution. GenerateTemplate sets a procedure skeleton with three tokens and maps each
 * token to a generator method, and GenerateScriptFromBI4Template rebuilds that map before the base
 * substitution runs. The generators pick their SQL shape from the customization type of the
 * dimension's parent object. Single-table sections are wrapped in begin/end marker comments, which
 * InsertWizardContentToPlaceholdedSections later finds in an existing Script and refills in place.
 */
using System.Collections.Generic;
using System.Linq;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using System;
using RenveRex.Utility;
using Microsoft.CSharp.RuntimeBinder;
using Array = System.Array;
using Debug = System.Diagnostics.Debug;
using Environment = System.Environment;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Script generator for the load procedure of one dimension. Parent is the DWH dimension, and
    /// most generators cast it to the single-table or multiple-tables core type that matches the
    /// customization type.
    /// </summary>
    public class Load : DwhScriptBase
    {
        /// <summary>
        /// Marker comments written around the generated join of the single-table UPDATE. The text
        /// must stay identical between generation and InsertWizardContentToPlaceholdedSections,
        /// which searches for it so it can regenerate what lies between the markers.
        /// </summary>
        internal readonly string _loadUpdateJoinPlaceholderBegin = "/*RENVEREX Automatically generated code on LOAD - JOIN_UPDATE - BEGIN*/";
        internal readonly string _loadUpdateJoinPlaceholderEnd = "/*RENVEREX Automatically generated code on LOAD - JOIN_UPDATE - END*/";
        /// <summary>
        /// Markers around the generated WHERE NOT EXISTS filter of the single-table INSERT, found
        /// and refilled the same way as the join markers.
        /// </summary>
        internal readonly string _loadWhereForInsertIntoPlaceholderBegin = "/*RENVEREX Automatically generated code on LOAD - INSERTWHERE - BEGIN*/";
        internal readonly string _loadWhereForInsertIntoPlaceholderEnd = "/*RENVEREX Automatically generated code on LOAD - INSERTWHERE - END*/";
        /// <summary>
        /// Aliases used in the generated statements: the dimension view is a and the target table
        /// is b, so a join condition reads a.Key = b.Key.
        /// </summary>
        private readonly string _viewAlias = "a";
        private readonly string _tableAlias = "b";
        /// <summary>
        /// Null when Parent is not a DwhDimensionObjectBase; members that dereference it then throw
        /// a NullReferenceException.
        /// </summary>
        private DwhDimensionObjectBase DwhDim => Parent as DwhDimensionObjectBase;

        /// <summary>
        /// The schema defaults to "dim" and, like the dimension, is handed to the base class.
        /// </summary>
        public Load(DwhDimensionObjectBase dim, string schema = "dim") : base(dim, schema)
        {

        }

        internal override void GenerateTemplate()
        {
            // Base template setup runs first; Script and the parameter map are then overwritten
            // below.
            base.GenerateTemplate();
            // The update section runs before the insert and logs its own timing, and
            // @ExecutionStart is reset afterwards so the INSERT log covers the insert alone. SET
            // @InsertedRowCount must stay right after <BI4INSERT>, because @@ROWCOUNT reports only
            // the statement just before it.
            Script = @"EXEC dbo.DropObject '<BI4ProcedureName>', 'P'
GO
CREATE PROCEDURE <BI4ProcedureName>

@InsertedRowCount int = 0 OUTPUT,
@UpdatedRowCount int = 0 OUTPUT,
@Output nvarchar(max) = NULL OUTPUT
AS
DECLARE @ExecutionStart datetime
DECLARE @ExecutionEnd datetime
DECLARE @ProcName nvarchar(255)

<BI4UPDATE>

SET @ExecutionStart = GETDATE()

<BI4INSERT>

SET @InsertedRowCount = @@ROWCOUNT
SET @Output = N'Inserted ' + CAST(@InsertedRowCount AS nvarchar(255)) + ' rows'
SET @ExecutionEnd = GETDATE()
SET @ProcName = OBJECT_SCHEMA_NAME(@@PROCID)+'.'+OBJECT_NAME(@@PROCID)

EXEC setup.LogExecution @ProcName, 'INSERT', @ExecutionStart, @ExecutionEnd, @InsertedRowCount

GO
";
            // Cleared first so a repeated call starts from an empty map instead of adding the
            // three keys a second time. Keys are the tokens with backslash-escaped angle brackets;
            // values are generator methods passed as method groups, not called here.
            ScriptTemplateParametersMap.Clear();
            //Script Template parameters
            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureName\>", GetProcedureNameQ);
            ScriptTemplateParametersMap.Add(@"\<BI4UPDATE\>", GenerateUpdate);
            ScriptTemplateParametersMap.Add(@"\<BI4INSERT\>", GenerateInsert);

        }

        /// <summary>
        /// Refreshes five marked sections of an existing Script in place, in this order: update
        /// assignments, update join, insert column list, insert select list and insert filter. For
        /// each section FindPlaceholdedSection returns an array whose element 0 is used as the
        /// start position, element 1 as the tab depth and element 2 as the length to remove.
        /// Returns false when any section is missing or a step throws, and sections replaced before
        /// that point stay changed in Script.
        /// </summary>
        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            try
            {
                var indexes = FindPlaceholdedSection(_loadUpdatePlaceholderBegin, _loadUpdatePlaceholderEnd);
                if (indexes == null) return false;
                // The new body starts on a new line and ends with as many tabs as the depth, so
                // whatever follows the insertion point keeps that indentation; at depth 2 the body
                // is followed by two tabs.
                var injectString = Environment.NewLine + GenerateUpdateAttributesSingleTable(indexes[1]) +
                                   string.Concat(Enumerable.Repeat("\t", indexes[1]).ToArray());
                // The old body is removed at the same position where the new one is inserted, so
                // the new text replaces it instead of sitting beside it.
                Script = Script.Remove(indexes[0], indexes[2]);
                Script = Script.Insert(indexes[0], injectString);

                //Join Update
                indexes = FindPlaceholdedSection(_loadUpdateJoinPlaceholderBegin, _loadUpdateJoinPlaceholderEnd);
                if (indexes == null) return false;
                injectString = Environment.NewLine + GenerateJoinToViewSingleTable(indexes[1]) +
                                   string.Concat(Enumerable.Repeat("\t", indexes[1]).ToArray());
                Script = Script.Remove(indexes[0], indexes[2]);
                Script = Script.Insert(indexes[0], injectString);

                //Insert Into
                indexes = FindPlaceholdedSection(_loadInsertIntoPlaceholderBegin, _loadInsertIntoPlaceholderEnd);
                if (indexes == null) return false;
                injectString = "\n" + GenerateInsertIntoColumns(indexes[1]) +
                               string.Concat(Enumerable.Repeat("\t", indexes[1]).ToArray());
                Script = Script.Remove(indexes[0], indexes[2]);
                Script = Script.Insert(indexes[0], injectString);

                //Insert Select Columns
                indexes = FindPlaceholdedSection(_loadInsertSelectPlaceholderBegin, _loadInsertSelectPlaceholderEnd);
                if (indexes == null) return false;
                injectString = "\n" + GenerateInsertSelectAttributesSingleTable(indexes[1]) +
                    string.Concat(Enumerable.Repeat("\t", indexes[1]).ToArray());
                Script = Script.Remove(indexes[0], indexes[2]);
                Script = Script.Insert(indexes[0], injectString);

                //Insert Where Not Exists
                indexes = FindPlaceholdedSection(_loadWhereForInsertIntoPlaceholderBegin, _loadWhereForInsertIntoPlaceholderEnd);
                if (indexes == null) return false;
                injectString = "\n" + GenerateInsertWhereSingleTable(indexes[1]) +
                    string.Concat(Enumerable.Repeat("\t", indexes[1]).ToArray());
                Script = Script.Remove(indexes[0], indexes[2]);
                Script = Script.Insert(indexes[0], injectString);
            }
            catch (Exception)
            {
                // Any exception, such as an index array shorter than three or a position beyond
                // the end of Script, is reported as false.
                return false;
            }

            return true;
        }

        internal override void GenerateScriptFromBI4Template()
        {
            // The skeleton and the map are rebuilt before the base substitution, so every call
            // starts from a fresh template.
            GenerateTemplate();
            base.GenerateScriptFromBI4Template();
        }

        /// <summary>
        /// True only when the dimension's parent is a TabularDimensionObject whose customization
        /// type is FrameworkDimCompany or FrameworkDimInstance; any other parent gives false.
        /// </summary>
        private bool IsFrameworkDimension()
        {
            var isSTTable = (Parent as DwhDimensionObjectBase)?.Parent as TabularDimensionObject;
            if (isSTTable == null) return false;

            var custom = ((Parent as DwhDimensionObjectBase)?.Parent as TabularDimensionObject).CustomizationType;
            if (custom == CustObjType.FrameworkDimCompany || custom == CustObjType.FrameworkDimInstance) return true;
            return false;
        }

        /// <summary>
        /// Takes a ready-made script instead of generating one. An overridden standard dimension
        /// (exact type DimensionObject with CustomOverridenDimFromTable) gets its script from the
        /// standard object's GetStdLoadScriptFromModule. A framework tabular dimension reads XML
        /// named after the procedure plus ".xml" within the framework module namespace. For any
        /// other dimension Script is left untouched, so the result only reports whether Script
        /// already held text.
        /// </summary>
        internal override bool LoadScriptContentFromModule()
        {
            if (DwhDim.Parent.GetType() == typeof(DimensionObject) && (DwhDim.Parent as DimensionObject).CustomizationType == CustomizationType.CustomOverridenDimFromTable)
            {
                Script = ((Parent as DwhDimensionObjectBase).Parent as StdDimensionObject).GetStdLoadScriptFromModule();
            } else if ((Parent as DwhDimensionObjectBase)?.Parent is TabularDimensionObject && IsFrameworkDimension())
            {
                var custom = ((TabularDimensionObject) ((DwhDimensionObjectBase)this.Parent).Parent).CustomizationType;

                var opt = GetProcedureName() + ".xml";
                var moduleNmaspace = GetFrameworkDimModuleNamespace();
                Script = TabularUtils.GetFrameworkDimScriptFromXml(opt, GetType(), moduleNmaspace);
            }

            if (Script != null) return true; else return false;
            
        }

        private string GenerateUpdate()
        {
           
            var dimViewName = DwhDim.DimensionScripts.GetDimViewProcedureNameQ();
            var script = $@"SET @ExecutionStart = GETDATE(){Environment.NewLine + Environment.NewLine}";
            // Only the exact DimensionObject type takes this branch; any other parent, a subclass
            // included, is cast to TabularDimensionObject below.
            if (DwhDim.Parent.GetType() == typeof(DimensionObject))
            {
                var customType = ((DimensionObject)DwhDim.Parent).CustomizationType;
                if (customType == CustomizationType.CustomDimFromField) return string.Empty;
                if (customType == CustomizationType.CustomDimFromTable) script += UpdateForDimsFromTable();
                else if (customType == CustomizationType.CustomDimFromTablesUnion) script += UpdateForDimsFromTablesUnion();
                else script += UpdateForDimsDefault();
            }
            else
            {
                var customType = ((TabularDimensionObject)DwhDim.Parent).CustomizationType;
                if (customType == CustObjType.BI4DimFromField)
                {
                    return string.Empty;
                }

                if (customType == CustObjType.BI4DimFromTable)
                {
                    script += UpdateForDimsFromTable();
                }
                else if (customType == CustObjType.BI4DimFromMultipleTables)
                {
                    script += UpdateForDimsFromTablesUnion();
                }
                else
                {
                    script += UpdateForDimsDefault();
                }
            }

            // The row count is read in the first SET after the UPDATE. Any statement moved between
            // them would have its own count logged instead; the marker comments in between do not
            // count as statements.
            script = script +
                     $@"{Environment.NewLine + Environment.NewLine}SET @UpdatedRowCount = @@ROWCOUNT{Environment.NewLine}SET @ExecutionEnd = GETDATE(){Environment.NewLine}SET @ProcName = OBJECT_SCHEMA_NAME(@@PROCID)+'.'+OBJECT_NAME(@@PROCID){Environment.NewLine + Environment.NewLine}EXEC setup.LogExecution @ProcName, 'UPDATE', @ExecutionStart, @ExecutionEnd,0,0,@UpdatedRowCount{Environment.NewLine}";

            return script;
        }

        /// <summary>
        /// UPDATE for a single-table dimension, shaped as UPDATE table SET &lt;assignments&gt; FROM
        /// table b INNER JOIN view a ON a.Key = b.Key. Both the SET list and the join sit inside
        /// marker comments so they can be regenerated later.
        /// </summary>
        private string UpdateForDimsFromTable()
        {
            var script = $"\tUPDATE {GetTableFullNameQ()} SET\n{GenerateUpdateAttributesSingleTableWithPlaceholders(2)}\n\tFROM\n\t\t{GetTableFullNameQ()} {_tableAlias}\n{GenerateJoinToViewSingleTableWithPlaceholders(_tableAlias, _viewAlias, 2)}";

            return script;

        }

        /// <summary>
        /// UPDATE for a dimension over several tables. The assignments come from
        /// DwhInsertSelectColumns and the join matches key columns by name. Neither part gets
        /// marker comments, so this shape contains no sections for
        /// InsertWizardContentToPlaceholdedSections to find.
        /// </summary>
        private string UpdateForDimsFromTablesUnion()
        {
            var script = $"\tUPDATE {GetTableFullNameQ()} SET\n{GenerateAttributesTablesUnion(_viewAlias, 2)}\n\tFROM\n\t\t{GetTableFullNameQ()} {_tableAlias}\n{GenerateJoinToViewMultipleTables(_tableAlias, _viewAlias, 2)}";

            return script;

        }

        /// <summary>
        /// The default UPDATE assigns every view column in one unmarked list, while the join is
        /// still wrapped in markers.
        /// </summary>
        private string UpdateForDimsDefault()
        {
            var script =
                $"\tUPDATE {GetTableFullNameQ()} SET\n{GenerateAttributesSingleTableNotSplited(2)}\n\tFROM\n\t\t{GetTableFullNameQ()} {_tableAlias}\n{GenerateJoinToViewSingleTableWithPlaceholders(_tableAlias, _viewAlias, 2)}";

            return script;

        }

        /// <summary>
        /// Builds the text for &lt;BI4INSERT&gt; with the same type dispatch as GenerateUpdate,
        /// except that dimensions from a field are not excluded and fall through to the default
        /// insert.
        /// </summary>
        private string GenerateInsert()
        {
            var dimViewName = DwhDim.DimensionScripts.GetDimViewProcedureNameQ();
            string script = string.Empty;


            if (DwhDim.Parent.GetType() == typeof(DimensionObject))
            {
                var customType = ((DimensionObject)DwhDim.Parent).CustomizationType;
                if (customType == CustomizationType.CustomDimFromTable) script = InsertForDimsFromTable(dimViewName);
                else if (customType == CustomizationType.CustomDimFromTablesUnion) script = InsertForDimsFromTablesUnion(dimViewName);
                else script = InserForDimsDefault(dimViewName);
            }
            else
            {
                var customType = ((TabularDimensionObject)DwhDim.Parent).CustomizationType;
                if (customType == CustObjType.BI4DimFromTable)
                    script = InsertForDimsFromTable(dimViewName);
                else if (customType == CustObjType.BI4DimFromMultipleTables)
                    script = InsertForDimsFromTablesUnion(dimViewName);
                else script = InserForDimsDefault(dimViewName);
            }

            return script;
        }

        /// <summary>
        /// Single-table insert: a marked column list, a marked select list read from view a, and a
        /// marked NOT EXISTS filter against table b, so only view rows without a matching key are
        /// added.
        /// </summary>
        private string InsertForDimsFromTable(string dimViewName)
        {
            var script = $"\tINSERT INTO {GetTableFullNameQ()}\n\t(\n{GenerateInsertIntoColumnsWithPlaceholders(2)}\n\t)\n";
            script = script + $"\tSELECT\n{GenerateInsertSelectAttributesSingleTableWithPlaceholders(2)}\n\tFROM\n\t\t{dimViewName} {_viewAlias}\n{GenerateInsertWhereSingleTableWithPlaceholders(_tableAlias, _viewAlias, 2)}";

            return script;

        }

        /// <summary>
        /// Multiple-tables insert: the column list and select list are unmarked, and the filter
        /// compares key columns matched by name.
        /// </summary>
        private string InsertForDimsFromTablesUnion(string dimViewName)
        {
            var script = $"\tINSERT INTO {GetTableFullNameQ()}\n\t(\n{GenerateColumnsNotSplited(2)}\n\t)\n";
            script = script + $"\tSELECT\n{GenerateAttributesTablesUnion(_viewAlias, 2)}\n\tFROM\n\t\t{dimViewName} {_viewAlias}\n{GenerateInsertWhereTablesUnion(_tableAlias, _viewAlias, 2)}";

            return script;

        }

        /// <summary>
        /// INSERT ... SELECT pairs columns by position, so the non-identity DwhColumns listed here
        /// must match the selected view columns in number and order.
        /// </summary>
        private string InserForDimsDefault(string dimViewName)
        {
            var script = $"\tINSERT INTO {GetTableFullNameQ()}\n\t(\n{GenerateColumnsNotSplited(2)}\n\t)\n";
            script = script + $"\tSELECT\n{GenerateAttributesSingleTableNotSplited(2)}\n\tFROM\n\t\t{dimViewName} {_viewAlias}\n{GenerateInsertWhereSingleTableWithPlaceholders(_tableAlias, _viewAlias, 2)}";

            return script;

        }

        #region Update Methods

        /// <summary>
        /// Wraps the assignments in the update markers: a newline and indentation before the begin
        /// marker, then the body, then the indented end marker with no newline after it. Each body
        /// line already ends with a newline, so the end marker starts its own line.
        /// </summary>
        private string GenerateUpdateAttributesSingleTableWithPlaceholders(int numberOfTabs = 0)
        {
            string script = string.Empty;
            script += $"\n{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}{_loadUpdatePlaceholderBegin}\n";
            script += GenerateUpdateAttributesSingleTable(numberOfTabs);
            script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}{_loadUpdatePlaceholderEnd}";
            return script;
        }

        /// <summary>
        /// Lists SET assignments of the form column = a.column from LoadUpdateColumns in two
        /// groups: unflagged columns under "-- Index Columns", then columns with
        /// UseInPlaceholdedSection under "-- Content Columns". One counter spans both groups, so
        /// only the very first assignment has no leading comma. Unflagged columns whose stage
        /// column is an index key are left out; flagged columns are not checked.
        /// </summary>
        private string GenerateUpdateAttributesSingleTable(int numberOfTabs = 0)
        {
            var dim = Parent as DwhDimensionSingleTableCore;
            var count = 0;

            // Null when the dimension has no index or no key columns. The Contains call in the
            // loop is skipped when this value is null.
            var keyColumns = dim?.DimensionIndex?.KeyColumns?.Where(x => x.StageColumn != null).Select(y => y.StageColumn);

            var script = $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}-- Index Columns{Environment.NewLine}";

            foreach (var viewColumn in dim.LoadUpdateColumns.Where(x => x.UseInPlaceholdedSection == false))
            {
                // Example: unflagged Key (an index key) and Name, plus flagged Note, give the
                // lines -- Index Columns, Name = a.Name, -- Content Columns and , Note = a.Note.
                // Key is skipped and does not advance the counter.
                if (viewColumn.StageColumn != null && keyColumns != null && keyColumns.Contains(viewColumn.StageColumn)) continue;
                script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}";
                if (count>0) script += ", ";
                script += viewColumn.GenerateColumnNameQ() + " = " + _viewAlias + "." + viewColumn.GenerateColumnNameQ() + Environment.NewLine;
                count++;
            }

            script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}-- Content Columns{Environment.NewLine}";

            foreach (var viewColumn in dim.LoadUpdateColumns.Where(x => x.UseInPlaceholdedSection))
            {
                script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}";
                if (count > 0) script += ", ";
                script += viewColumn.GenerateColumnNameQ() + " = " + _viewAlias + "." + viewColumn.GenerateColumnNameQ() + Environment.NewLine;
                count++;
            }

            // With no assignment at all the headers are dropped and a lone @ProcName = 1 line is
            // returned, which keeps the SET clause non-empty by assigning the procedure's own
            // variable.
            return (count == 0 ? $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}@ProcName = 1{Environment.NewLine}" : script);
        }

        #endregion

        /// <summary>
        /// Same wrapping as the update assignments, using the insert-into markers.
        /// </summary>
        private string GenerateInsertIntoColumnsWithPlaceholders(int numberOfTabs = 0)
        {
            string script = string.Empty;
            script += $"\n{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}{_loadInsertIntoPlaceholderBegin}\n";
            script += GenerateInsertIntoColumns(numberOfTabs);
            script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}{_loadInsertIntoPlaceholderEnd}";
            return script;
        }

        private string GenerateInsertIntoColumns(int numberOfTabs = 0)
        {
            var count = 0;
            var script = $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}-- Index Columns{Environment.NewLine}";
            foreach (var dwhColumn in Parent.DwhColumns.Where(x => x.UseInPlaceholdedSection == false && !x.IsIdentity))
            {
                script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}";
                if (count > 0) script += ", ";
                script += dwhColumn.ColumnNameQ;
                script += Environment.NewLine;
                count++;
            }
            script += Environment.NewLine;

            script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}-- Content Columns{Environment.NewLine}"; 
            foreach (var dwhColumn in Parent.DwhColumns.Where(x => x.UseInPlaceholdedSection && !x.IsIdentity))
            {
                script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}";
                if (count > 0) script += ", ";
                script += dwhColumn.ColumnNameQ;
                script += Environment.NewLine;
                count++;
            }

            return (count == 0 ? $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}@ProcName = 1{Environment.NewLine}" : script);
        }

        private string GenerateInsertSelectAttributesSingleTableWithPlaceholders(int numberOfTabs = 0)
        {
            string script = string.Empty;
            script += $"\n{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}{_loadInsertSelectPlaceholderBegin}\n";
            script += GenerateInsertSelectAttributesSingleTable(numberOfTabs);
            script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}{_loadInsertSelectPlaceholderEnd}";
            return script;
        }

        /// <summary>
        /// Select list for the single-table insert, with one column = a.column entry per view
        /// column, unflagged columns first and flagged ones after. Each entry names its output
        /// column after the view column, but the insert still pairs it with the column list by
        /// position, so both lists need the same count and order.
        /// </summary>
        private string GenerateInsertSelectAttributesSingleTable(int numberOfTabs = 0)
        {
            var dim = Parent as DwhDimensionSingleTableCore;
            var count = 0;

            var script = $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}-- Index Columns{Environment.NewLine}";

            foreach (var viewColumn in dim.ViewBlock.DwhViewColumns.Where(x => x.UseInPlaceholdedSection == false))
            {
                script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}";
                if (count > 0) script += ", ";
                script += viewColumn.GenerateColumnNameQ() + " = " + _viewAlias + "." + viewColumn.GenerateColumnNameQ() + Environment.NewLine;
                count++;
            }

            script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}-- Content Columns{Environment.NewLine}";
            foreach (var viewColumn in dim.ViewBlock.DwhViewColumns.Where(x => x.UseInPlaceholdedSection))
            {
                script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}";
                if (count > 0) script += ", ";
                script += viewColumn.GenerateColumnNameQ() + " = " + _viewAlias + "." + viewColumn.GenerateColumnNameQ() + Environment.NewLine;
                count++;
            }

            return (count == 0 ? $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}@ProcName = 1{Environment.NewLine}" : script);
        }

        /// <summary>
        /// Wraps the join in the update-join markers, with each marker followed by a newline.
        /// </summary>
        private string GenerateJoinToViewSingleTableWithPlaceholders(string tableAlias, string viewAlias, int numberOfTabs = 0)
        {
            var script = $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}{_loadUpdateJoinPlaceholderBegin}{Environment.NewLine}";
            script += GenerateJoinToViewSingleTable(numberOfTabs);
            script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}{_loadUpdateJoinPlaceholderEnd}{Environment.NewLine}";

            return script;
        }

        /// <summary>
        /// Builds INNER JOIN view a ON a.k1 = b.k1 AND a.k2 = b.k2 for the single-table update.
        /// Custom index columns, when present, take precedence over DimensionIndex key columns.
        /// With no update columns an empty string is returned without a newline; with neither index
        /// source only a newline is returned.
        /// </summary>
        private string GenerateJoinToViewSingleTable(int numberOfTabs = 0 )
        {
            var script = string.Empty;
            var dim = Parent as DwhDimensionSingleTableCore;

            if (!dim.LoadUpdateColumns.Any()) return script;

            var dimViewName = dim.DimensionScripts.GetDimViewProcedureNameQ();

            // Custom index columns are stage columns, so the table column and the view column are
            // each looked up by that stage column.
            if (dim.HasCustomIndexColumns)
            {
                script = $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}INNER JOIN {dimViewName} {_viewAlias} ON ";
                for (int i = 0; i < dim.CustomIndexColumns.Count; i++)
                {
                    var indexKeyColumn = dim.CustomIndexColumns[i];

                    if (i > 0) script += " AND ";
                    var dwhColumn = dim.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn == indexKeyColumn);
                    var tableColumn = $"{_tableAlias}." + dwhColumn?.ColumnNameQ;
                    var viewColumn = dim.ViewBlock.DwhViewColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn == indexKeyColumn);
                    var viewTableColumn = $"{_viewAlias}." + viewColumn?.GenerateColumnNameQ();
                    script += viewTableColumn + " = " + tableColumn;
                }
            }
            else
            {
                // These key columns are already table columns, so only the view column is looked
                // up, by the key's stage column.
                if (dim.DimensionIndex != null)
                {
                    if (dim.DimensionIndex?.KeyColumns != null)
                    {
                        script =
                            $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}INNER JOIN {dimViewName} {_viewAlias} ON ";
                        for (int i = 0; i < dim.DimensionIndex.KeyColumns.Count; i++)
                        {
                            var dwhColumn = (((DwhDimensionObjectBase) Parent).DimensionIndex.KeyColumns[i]);
                            if (i > 0) script += " AND ";
                            var tableColumn = $"{_tableAlias}." + dwhColumn?.ColumnNameQ;
                            var viewColumn = dim.ViewBlock.DwhViewColumns.FirstOrDefault(x =>
                                x.StageColumn != null && x.StageColumn == dwhColumn.StageColumn);
                            var viewTableColumn = $"{_viewAlias}." + viewColumn?.GenerateColumnNameQ();
                            script += viewTableColumn + " = " + tableColumn;
                        }
                    }
                }
            }
            
            script += Environment.NewLine;
            return script;
        }

        /// <summary>
        /// Join for the multiple-tables update, using the alias arguments. Each key's table column
        /// is paired with the DwhInsertSelectColumns entry of the same ColumnName instead of a
        /// stage column. No trailing newline and no markers are added.
        /// </summary>
        private string GenerateJoinToViewMultipleTables(string tableAlias, string viewAlias, int numberOfTabs = 0)
        {
            var dim = Parent as DwhDimensionMultipleTablesCore;
            var dimViewName = dim.DimensionScripts.GetDimViewProcedureNameQ();
            var script =
                $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}INNER JOIN {dimViewName} {viewAlias} ON ";
            for (int i = 0; i < dim.DimensionIndex.KeyColumns.Count; i++)
            {
                var dwhColumn = (((DwhDimensionObjectBase)Parent).DimensionIndex.KeyColumns[i]);
                if (i > 0) script += " AND ";
                var tableColumn = $"{tableAlias}." + dwhColumn.ColumnNameQ;
                var dwhInsertColumn = dim.DwhInsertSelectColumns.FirstOrDefault(x => x.ColumnName == dwhColumn.ColumnName);
                var viewColumn = $"{viewAlias}." + dwhInsertColumn.GenerateColumnNameQ();
                script += viewColumn + " = " + tableColumn;
            }

            return script;

        }

        /// <summary>
        /// Wraps the insert filter in its markers, with each marker followed by a newline.
        /// </summary>
        private string GenerateInsertWhereSingleTableWithPlaceholders(string tableAlias, string viewAlias, int numberOfTabs = 0)
        {
            string script = string.Empty;

            script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}{_loadWhereForInsertIntoPlaceholderBegin}{Environment.NewLine}";
            script += GenerateInsertWhereSingleTable(numberOfTabs);
            script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}{_loadWhereForInsertIntoPlaceholderEnd}{Environment.NewLine}";
            
            return script;
        }

        /// <summary>
        /// Builds the NOT EXISTS filter that keeps the insert from adding rows already in the
        /// table, with WHERE one tab left of the condition. Math.Abs turns depth 0 into one tab
        /// instead of a negative count, so depths 0 and 2 both give one tab. At depth 2 with keys
        /// K1 and K2 the result is \tWHERE\n\t\tNOT EXISTS (SELECT * FROM table b WHERE a.K1 = b.K1
        /// AND a.K2 = b.K2) followed by a newline.
        /// </summary>
        private string GenerateInsertWhereSingleTable(int numberOfTabs)
        {
            string script = string.Empty;
            var dim = Parent as DwhDimensionSingleTableCore;
            var dimViewName = dim.DimensionScripts.GetDimViewProcedureNameQ();

            // The key source and lookups follow the same precedence as
            // GenerateJoinToViewSingleTable, so the filter and the update join compare the same
            // columns.
            if (dim.HasCustomIndexColumns)
            {
                script += $"{string.Concat(Enumerable.Repeat("\t", Math.Abs(numberOfTabs - 1)).ToArray())}WHERE\n";
                script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}NOT EXISTS (SELECT * FROM {GetTableFullNameQ()} {_tableAlias} WHERE ";

                for (int i = 0; i < dim.CustomIndexColumns.Count; i++)
                {
                    var indexKeyColumn = dim.CustomIndexColumns[i];

                    if (i > 0) script += " AND ";
                    var dwhColumn = dim.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn == indexKeyColumn);
                    var tableColumn = $"{_tableAlias}." + dwhColumn.ColumnNameQ;
                    var viewColumn = dim.ViewBlock.DwhViewColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn == indexKeyColumn);
                    var viewTableColumn = $"{_viewAlias}." + viewColumn.GenerateColumnNameQ();
                    script += viewTableColumn + " = " + tableColumn;
                }

                script += ")";
            }
            else
            {
                // Without any index source only the trailing newline is produced, and the insert
                // then has no filter.
                if (dim.DimensionIndex != null && dim.DimensionIndex.KeyColumns != null)
                {
                    script += $"{string.Concat(Enumerable.Repeat("\t", Math.Abs(numberOfTabs - 1)).ToArray())}WHERE\n";
                    script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}NOT EXISTS (SELECT * FROM {GetTableFullNameQ()} {_tableAlias} WHERE ";
                    for (int i = 0; i < dim.DimensionIndex.KeyColumns.Count; i++)
                    {
                        var dwhColumn = dim.DimensionIndex.KeyColumns[i];
                        if (i > 0) script += " AND ";
                        var tableColumn = $"{_tableAlias}." + dwhColumn.ColumnNameQ;
                        var viewColumn = dim.ViewBlock.DwhViewColumns.FirstOrDefault(x =>
                            x.StageColumn != null && x.StageColumn == dwhColumn.StageColumn);
                        var viewTableColumn = viewColumn != null ? $"{_viewAlias}." + viewColumn.GenerateColumnNameQ() : "";
                        script += viewTableColumn + " = " + tableColumn;
                    }

                    script += ")";
                }
            }

            script += Environment.NewLine;
            return script;

        }

        /// <summary>
        /// Union version of the NOT EXISTS filter: keys are matched to DwhInsertSelectColumns by
        /// ColumnName, the aliases come from the arguments, and no trailing newline is added.
        /// </summary>
        private string GenerateInsertWhereTablesUnion(string tableAlias, string viewAlias, int numberOfTabs = 0)
        {
            var dim = Parent as DwhDimensionMultipleTablesCore;
            var dimViewName = dim.DimensionScripts.GetDimViewProcedureNameQ();
            var script =
                $"{string.Concat(Enumerable.Repeat("\t", Math.Abs(numberOfTabs - 1)).ToArray())}WHERE\n";
            script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}NOT EXISTS (SELECT * FROM {GetTableFullNameQ()} {tableAlias} WHERE ";
            for (int i = 0; i < dim.DimensionIndex.KeyColumns.Count; i++)
            {
                var dwhColumn = dim.DimensionIndex.KeyColumns[i];
                if (i > 0) script += " AND ";
                var tableColumn = $"{tableAlias}." + dwhColumn.ColumnNameQ;
                var dwhInsertColumn = dim.DwhInsertSelectColumns.FirstOrDefault(x => x.ColumnName == dwhColumn.ColumnName);
                var viewColumn = $"{viewAlias}." + dwhInsertColumn.GenerateColumnNameQ();
                script += viewColumn + " = " + tableColumn;
            }

            script += ")";

            return script;
        }

        /// <summary>
        /// Lists every view column as column = a.column, one per line; every line after the first
        /// begins with ", " after its indentation, and the last line has no newline. With 2 tabs
        /// and columns A and B the result is \t\tA = a.A\n\t\t, B = a.B. It serves as both the
        /// default UPDATE SET list and the default insert select list.
        /// </summary>
        private string GenerateAttributesSingleTableNotSplited(int numberOfTabs = 0)
        {
            var dim = Parent as DwhDimensionSingleTableCore;
            var script = string.Empty;
            for (var i = 0; i < dim.ViewBlock.DwhViewColumns.Count; i++)
            {
                var column = dim.ViewBlock.DwhViewColumns[i];
                if (i > 0) script += $"\n{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}, "; else script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}";
                script += column.GenerateColumnNameQ() + " = " + _viewAlias + "." + column.GenerateColumnNameQ();
            }

            return script;
        }

        /// <summary>
        /// Same layout over the dimension's DwhInsertSelectColumns, with the view alias passed in.
        /// It serves as the SET list and the select list for dimensions over several tables.
        /// </summary>
        private string GenerateAttributesTablesUnion(string viewAlias, int numberOfTabs = 0)
        {
            string script = string.Empty;
            for (var i = 0; i < DwhDim.DwhInsertSelectColumns.Count; i++)
            {
                var column = DwhDim.DwhInsertSelectColumns[i];
                if (i > 0) script += $"\n{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}, "; else script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}";
                script += column.GenerateColumnNameQ() + " = " + viewAlias + "." + column.GenerateColumnNameQ();
            }

            return script;
        }

        /// <summary>
        /// Non-identity DwhColumns in the same comma-first layout, used as the column list of the
        /// default and multiple-tables inserts. Their order must match the select list that each of
        /// those inserts pairs with them.
        /// </summary>
        private string GenerateColumnsNotSplited(int numberOfTabs = 0)
        {
            string script = string.Empty;
            var columns = Parent.DwhColumns.Where(c => !c.IsIdentity);
            for (var i = 0; i < columns.Count(); i++)
            {
                var column = columns.ElementAt(i);
                if (i > 0) script += $"\n{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}, "; else script += $"{string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())}";
                script += column.ColumnNameQ;
            }

            return script;
        }
    }

}
