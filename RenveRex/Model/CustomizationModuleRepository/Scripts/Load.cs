/*
 * Builds the T-SQL stored procedure that loads a data-warehouse dimension table from its dimension
 * view. GenerateTemplate writes a skeleton with three tokens and registers the generators that
 * fill them; the procedure name, an UPDATE of existing rows through a join to the view, and an
 * INSERT of view rows that have no match in the table. Column lists, the join and the insert
 * filter are wrapped in begin/end marker comments. InsertWizardContentToPlaceholdedSections can
 * then regenerate only those sections inside a script that was edited afterwards. The parent's
 * customization type picks between marked and unmarked variants, and LoadScriptContentFromModule
 * loads a prepared script for overridden standard and framework dimensions instead of generating
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Model.CustomizationModuleRepository.Scripts
{
    /// <summary>
    /// Load-procedure script for one dimension; the dimension passed to the constructor becomes
    /// Parent and supplies every column list, index and name used below.
    /// </summary>
    public class Load : DwhScriptBase
    {
        /// <summary>
        /// Typed view of Parent; it is null whenever Parent is not a DwhDimensionCore, and the
        /// generators that read it expect a dimension of that kind.
        /// </summary>
        private DwhDimensionCore DwhDimension => Parent as DwhDimensionCore;

        /// <summary>
        /// Alias of the dimension view in the generated SQL; SET and SELECT expressions read their
        /// values through it.
        /// </summary>
        private readonly string _viewAlias = "a";
        /// <summary>
        /// Alias of the target dimension table, used in the UPDATE's FROM clause and inside the NOT
        /// EXISTS subquery.
        /// </summary>
        private readonly string _tableAlias = "b";

        /// <summary>
        /// Marker comments written into the SQL around the UPDATE join; they must stay
        /// byte-for-byte unchanged, because FindPlaceholdedSection locates the section by these
        /// exact strings.
        /// </summary>
        internal readonly string _loadUpdateJoinPlaceholderBegin = "/*RENVEREX Automatically generated code on LOAD - JOIN_UPDATE - BEGIN*/";
        internal readonly string _loadUpdateJoinPlaceholderEnd = "/*RENVEREX Automatically generated code on LOAD - JOIN_UPDATE - END*/";

        /// <summary>
        /// Marker pair around the WHERE NOT EXISTS filter of the INSERT, located the same way as
        /// the join markers.
        /// </summary>
        internal readonly string _loadWhereForInsertIntoPlaceholderBegin = "/*RENVEREX Automatically generated code on LOAD - INSERTWHERE - BEGIN*/";
        internal readonly string _loadWhereForInsertIntoPlaceholderEnd = "/*RENVEREX Automatically generated code on LOAD - INSERTWHERE - END*/";

        public Load(DwhDimensionCore dim)
            : base(dim)
        {
        }

        /// <summary>
        /// Resets Script to the bare template and rebuilds the token map; callers that want a
        /// finished script go through GenerateScriptFromBI4Template, which runs this first.
        /// </summary>
        internal override void GenerateTemplate()
        {
            base.GenerateTemplate();

            // The UPDATE block produced for BI4UPDATE logs its own timing, so ExecutionStart is
            // set again before the INSERT. @InsertedRowCount must be read straight after the
            // INSERT, because @@ROWCOUNT reflects only the last statement. @Output reports
            // inserted rows only.
            Script =
                "EXEC dbo.DropObject '<BI4ProcedureName>', 'P'\nGO\nCREATE PROCEDURE <BI4ProcedureName>\n\n" +
                /*common parameters*/
                "@InsertedRowCount int = 0 OUTPUT,\n" +
                "@UpdatedRowCount int = 0 OUTPUT,\n" +
                "@Output nvarchar(max) = NULL OUTPUT\n" +
                "AS\n" +
                "DECLARE @ExecutionStart datetime\n" +
                "DECLARE @ExecutionEnd datetime\n" +
                "DECLARE @ProcName nvarchar(255)\n\n" +
                "<BI4UPDATE>\n\n" +
                "SET @ExecutionStart = GETDATE()\n\n" +
                "<BI4INSERT>\n\n" +
                "SET @InsertedRowCount = @@ROWCOUNT\n" +
                "SET @Output = N'Inserted ' + CAST(@InsertedRowCount AS nvarchar(255)) + ' rows'\n"+
                "SET @ExecutionEnd = GETDATE()\n" +
                /*log execution*/
                "SET @ProcName = OBJECT_SCHEMA_NAME(@@PROCID)+'.'+OBJECT_NAME(@@PROCID)\n\n" +
                "EXEC setup.LogExecution @ProcName, 'INSERT', @ExecutionStart, @ExecutionEnd, @InsertedRowCount\n\n" +
                "GO\n";

            // Cleared first so that a repeated call starts from only these three entries; the
            // backslashes escape the angle brackets as in a regular-expression pattern.
            ScriptTemplateParametersMap.Clear();
            // Values are method groups, not strings, so each generator runs when the tokens are
            // replaced and sees the dimension's state at that moment.
            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureName\>", GetProcedureNameQ);
            ScriptTemplateParametersMap.Add(@"\<BI4UPDATE\>", GenerateUpdate);
            ScriptTemplateParametersMap.Add(@"\<BI4INSERT\>", GenerateInsert);
        }

        /// <summary>
        /// Replaces the content between five marker pairs in the current Script, in order: update
        /// SET list, update join, insert column list, insert SELECT list and insert WHERE. Each
        /// search runs on the already modified Script, so indices stay valid. It returns false at
        /// the first missing pair and keeps the sections replaced before it. Any exception becomes
        /// a WizardException that carries only the message.
        /// </summary>
        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            // Matches _viewAlias, so the regenerated SET and SELECT expressions read from the view
            // just as the first generation did.
            const string tableAlias = "a";
            try
            {
                // The result is used as start index [0], tab depth [1] for the end marker and
                // length to cut [2]; null means the pair was not found.
                int[] placeholder = FindPlaceholdedSection(_loadUpdatePlaceholderBegin, _loadUpdatePlaceholderEnd);
                if (placeholder == null) return false;

                var indentation = new string('\t', placeholder[1]);
                // New content starts on a fresh line and ends with the tab run, so the end marker
                // that follows keeps its original indentation; e.g. depth 2 ends the content with
                // two tabs.
                string newValue = string.Concat(Environment.NewLine, GenerateUpdateAttributes(tableAlias, placeholder[1]), indentation);

                // Cut and insert at the same start index, so the text after the section shifts but
                // the marker positions stay consistent for this pair.
                Script = Script.Remove(placeholder[0], placeholder[2]);
                Script = Script.Insert(placeholder[0], newValue);


                placeholder = FindPlaceholdedSection(_loadUpdateJoinPlaceholderBegin, _loadUpdateJoinPlaceholderEnd);
                if (placeholder == null) return false;

                indentation = new string('\t', placeholder[1]);
                newValue = string.Concat(Environment.NewLine, GeneratePlaceholdedSectionJoin(placeholder[1]), indentation);

                Script = Script.Remove(placeholder[0], placeholder[2]);
                Script = Script.Insert(placeholder[0], newValue);

                placeholder = FindPlaceholdedSection(_loadInsertIntoPlaceholderBegin, _loadInsertIntoPlaceholderEnd);
                if (placeholder == null) return false;

                indentation = new string('\t', placeholder[1]);
                // The insert sections use a plain "\n" here, while the update sections above use
                // Environment.NewLine.
                newValue = string.Concat("\n", GenerateInsertIntoColumns(placeholder[1]), indentation);

                Script = Script.Remove(placeholder[0], placeholder[2]);
                Script = Script.Insert(placeholder[0], newValue);

                placeholder = FindPlaceholdedSection(_loadInsertSelectPlaceholderBegin, _loadInsertSelectPlaceholderEnd);
                if (placeholder == null) return false;

                indentation = new string('\t', placeholder[1]);
                newValue = string.Concat("\n", GenerateInsertSelectAttributes(tableAlias, placeholder[1]), indentation);

                Script = Script.Remove(placeholder[0], placeholder[2]);
                Script = Script.Insert(placeholder[0], newValue);

                placeholder = FindPlaceholdedSection(_loadWhereForInsertIntoPlaceholderBegin, _loadWhereForInsertIntoPlaceholderEnd);
                if (placeholder == null) return false;

                indentation = new string('\t', placeholder[1]);
                newValue = string.Concat("\n", GeneratePlaceholdedSectionInsertWhere(placeholder[1]), indentation);

                Script = Script.Remove(placeholder[0], placeholder[2]);
                Script = Script.Insert(placeholder[0], newValue);
            }
            catch (Exception e)
            {
                // The original exception type and stack are not kept; callers see only
                // WizardException with the prefixed message.
                throw new WizardException("Error creating dim load script: " + e.Message);
            }

            return true;
        }


        /// <summary>
        /// Rebuilds template and token map before the base class substitutes tokens, so the script
        /// always reflects the current columns and customization type.
        /// </summary>
        internal override void GenerateScriptFromBI4Template()
        {
            GenerateTemplate();
            base.GenerateScriptFromBI4Template();
        }


        /// <summary>
        /// True only when Parent is a tabular DwhDimensionObject whose own parent is a
        /// TabularDimensionObject of type FrameworkDimCompany or FrameworkDimInstance; any other
        /// shape gives false.
        /// </summary>
        private bool IsFrameworkDimension()
        {
            if ((this.Parent as Tabular.DwhDimensionObject)?.Parent as TabularDimensionObject == null)
                return false;

            TabularDimensionObject tabularDim = (this.Parent as Tabular.DwhDimensionObject).Parent as TabularDimensionObject;
            CustObjType custObjType = tabularDim.CustomizationType;
            if ((custObjType == CustObjType.FrameworkDimCompany || custObjType == CustObjType.FrameworkDimInstance))
                return true;

            return false;
        }

        /// <summary>
        /// Tries to take a ready-made script instead of generating one and returns whether Script
        /// is non-null afterwards. Script is not cleared first, so a value already held also yields
        /// true when neither branch applies.
        /// </summary>
        internal override bool LoadScriptContentFromModule()
        {
            // Exact type comparison, so subclasses of DwhDimensionObject never take this branch;
            // only dimensions overridden from a table reuse the standard module's load script.
            if (this.Parent.GetType() == typeof(DwhDimensionObject) && (((this.Parent as DwhDimensionObject).Parent as DimensionObject).CustomizationType == Enums.CustomizationType.CustomOverridenDimFromTable))
            {
                this.Script = (((this.Parent as DwhDimensionObject).Parent as StdDimensionObject)).GetStdLoadScriptFromModule();
            }
            else if ((this.Parent as Tabular.DwhDimensionObject)?.Parent is TabularDimensionObject) 
            {
                if (IsFrameworkDimension()) 
                {
                    CustObjType custObjType = ((this.Parent as Tabular.DwhDimensionObject).Parent as TabularDimensionObject).CustomizationType;
                    // The script is looked up as an XML resource named after the procedure, within
                    // the framework module's namespace.
                    string scriptFileName = this.GetProcedureName() + ".xml";
                    string moduleNamespace = this.GetFrameworkDimModuleNamespace();

                    this.Script = TabularUtils.GetFrameworkDimScriptFromXml(scriptFileName, this.GetType(), moduleNamespace);
                }
            }

            if(this.Script != null)
                return true;

            return false;
        }

        #region update, insert generation

        /// <summary>
        /// Produces the text for the BI4UPDATE token. Dimensions built from a field get no UPDATE
        /// at all, so the token becomes empty. Those built from a table get a marked SET list that
        /// the wizard can regenerate. All others get a plain SET list. Every UPDATE joins the view
        /// through the marked join section.
        /// </summary>
        private string GenerateUpdate()
        {
            // Restarts the timer so the UPDATE log entry measures only this statement; the
            // template sets it again before the INSERT.
            string script = "SET @ExecutionStart = GETDATE()" + Environment.NewLine + Environment.NewLine;

            if (this.Parent.GetType() == typeof(DwhDimensionObject))
            {
                // Non-tabular dimensions read their CustomizationType from the parent
                // DimensionObject; the else branch below handles tabular ones with CustObjType.
                Enums.CustomizationType cType = ((this.Parent as DwhDimensionObject).Parent as DimensionObject).CustomizationType;

                if (cType == Enums.CustomizationType.CustomDimFromField)
                    return string.Empty;
                else if (cType == Enums.CustomizationType.CustomDimFromTable)
                {
                    // Shape with two tabs: "UPDATE table SET", marked "col = a.col" lines, "FROM
                    // table b", then the INNER JOIN to the view as alias a.
                    script +=
                        "\tUPDATE " + GetTableFullNameQ() + " SET\n" +
                        GenerateUpdateAttributesWithPlaceholders(_viewAlias, 2) +
                        "\n\tFROM\n" +
                        "\t\t" + GetTableFullNameQ() + " " + _tableAlias + "\n" +
                        /*joins*/
                        GenerateJoinToView(2);
                }
                else //gen / custom from view
                {
                    script +=
                        "\tUPDATE " + GetTableFullNameQ() + " SET\n" +
                        GeneratUpdateAttributesNotSplited(_viewAlias, 2) +
                        "\n\tFROM\n" +
                        "\t\t" + GetTableFullNameQ() + " " + _tableAlias + "\n" +
                        /*joins*/
                        GenerateJoinToView(2);
                }
            }
            else//TabularDimensionObject
            {
                // Any Parent that is not exactly DwhDimensionObject is treated as a tabular
                // DwhDimensionObject here.
                CustObjType custObjType = ((this.Parent as Tabular.DwhDimensionObject).Parent as TabularDimensionObject).CustomizationType;

                if (custObjType == CustObjType.BI4DimFromField)
                    return string.Empty;
                else if (custObjType == CustObjType.BI4DimFromTable)
                {
                    script +=
                        "\tUPDATE " + GetTableFullNameQ() + " SET\n" +
                        GenerateUpdateAttributesWithPlaceholders(_viewAlias, 2) +
                        "\n\tFROM\n" +
                        "\t\t" + GetTableFullNameQ() + " " + _tableAlias + "\n" +
                        /*joins*/
                        GenerateJoinToView(2);
                }
                else //gen / custom from view
                {
                    script +=
                        "\tUPDATE " + GetTableFullNameQ() + " SET\n" +
                        GeneratUpdateAttributesNotSplited(_viewAlias, 2) +
                        "\n\tFROM\n" +
                        "\t\t" + GetTableFullNameQ() + " " + _tableAlias + "\n" +
                        /*joins*/
                        GenerateJoinToView(2);
                }
            }

            // @UpdatedRowCount is read immediately after the UPDATE and join, before any other
            // statement resets @@ROWCOUNT. The log call passes two zeros before the updated count,
            // unlike the INSERT log in the template.
            script += Environment.NewLine +
                      Environment.NewLine +
                      "SET @UpdatedRowCount = @@ROWCOUNT" + Environment.NewLine +
                      "SET @ExecutionEnd = GETDATE()" + Environment.NewLine +
                      /*log execution*/
                      "SET @ProcName = OBJECT_SCHEMA_NAME(@@PROCID)+'.'+OBJECT_NAME(@@PROCID)" + Environment.NewLine +
                      Environment.NewLine +
                      "EXEC setup.LogExecution @ProcName, 'UPDATE', @ExecutionStart, @ExecutionEnd, 0,0, @UpdatedRowCount" + Environment.NewLine;

            return script;
        }
        /// <summary>
        /// Produces the text for the BI4INSERT token: an INSERT column list, a SELECT of matching
        /// view columns, FROM the dimension view as "a" and the marked NOT EXISTS filter.
        /// From-table types get marked column lists, and every other type, including from-field,
        /// gets plain lists.
        /// </summary>
        private string GenerateInsert()
        {
            const string tableAlias = "a";
            string script = string.Empty;
            // The source of the SELECT is the dimension view, whose quoted name comes from the
            // dimension's script set.
            string viewName = (this.Parent as DwhDimensionCore).DimensionScripts.GetDimViewProcedureNameQ();

            if (this.Parent.GetType() == typeof(DwhDimensionObject))
            {
                Enums.CustomizationType cType = ((this.Parent as DwhDimensionObject).Parent as DimensionObject).CustomizationType;
                if (cType == Enums.CustomizationType.CustomDimFromTable)
                {
                    script =
                        /*insert*/
                        "\tINSERT INTO " + GetTableFullNameQ() + "\n" +
                        "\t(\n" + GenerateInsertIntoColumnsWithPlaceholders(2) + "\n" +
                        "\t)\n";
                    script +=
                        /*select*/
                        "\tSELECT\n" + GenerateInsertSelectAttributesWithPlaceholders(tableAlias, 2) +
                        "\n\tFROM\n" +
                        "\t\t" + viewName + " " + tableAlias + "\n" + GenerateWhereForInsert(2);
                }
                else //gen / custom from view
                {
                    script =
                        /*insert*/
                        "\tINSERT INTO " + GetTableFullNameQ() + "\n" +
                        "\t(\n" + GenerateInsertIntoColumnsNotSplited(2) + "\n" +
                        "\t)\n";
                    script +=
                        /*select*/
                        "\tSELECT\n" + GeneratInsertSelectAttributesNotSplited(tableAlias, 2) +
                        "\n\tFROM\n" +
                        "\t\t" + viewName + " " + tableAlias + "\n" + GenerateWhereForInsert(2);
                }
            }
            else//TabularDimensionObject
            {
                CustObjType custObjType = ((this.Parent as Tabular.DwhDimensionObject).Parent as TabularDimensionObject).CustomizationType;
                if (custObjType == CustObjType.BI4DimFromTable)
                {
                    script =
                        /*insert*/
                        "\tINSERT INTO " + GetTableFullNameQ() + "\n" +
                        "\t(\n" + GenerateInsertIntoColumnsWithPlaceholders(2) + "\n" +
                        "\t)\n";
                    script +=
                        /*select*/
                        "\tSELECT\n" + GenerateInsertSelectAttributesWithPlaceholders(tableAlias, 2) +
                        "\n\tFROM\n" +
                        "\t\t" + viewName + " " + tableAlias + "\n" + GenerateWhereForInsert(2);
                }
                else //gen / custom from view
                {
                    script =
                        /*insert*/
                        "\tINSERT INTO " + GetTableFullNameQ() + "\n" +
                        "\t(\n" + GenerateInsertIntoColumnsNotSplited(2) + "\n" +
                        "\t)\n";
                    script +=
                        /*select*/
                        "\tSELECT\n" + GeneratInsertSelectAttributesNotSplited(tableAlias, 2) +
                        "\n\tFROM\n" +
                        "\t\t" + viewName + " " + tableAlias + "\n" + GenerateWhereForInsert(2);
                }
            }

            return script;
        }


        /// <summary>
        /// With two tabs the output is a newline, two tabs and the begin marker, then the attribute
        /// lines, then two tabs and the end marker. The leading newline puts the marker on its own
        /// line after "SET".
        /// </summary>
        private string GenerateUpdateAttributesWithPlaceholders(string viewAlias, int numberOfTabs = 0)
        {
            string attributes = string.Empty;
            attributes += "\n" + new string('\t', numberOfTabs) + _loadUpdatePlaceholderBegin + "\n";
            attributes += GenerateUpdateAttributes(viewAlias, numberOfTabs);
            attributes += new string('\t', numberOfTabs) + _loadUpdatePlaceholderEnd;

            return attributes;

        }
        /// <summary>
        /// Writes the SET assignments in two labelled groups. Unmarked columns come first, under
        /// "-- Index Columns", skipping any whose stage column is an index key. Marked columns
        /// follow under "-- Content Columns". The comma counter spans both groups. E.g. an unmarked
        /// Y and a marked Z give "Y = a.Y" then ", Z = a.Z".
        /// </summary>
        private string GenerateUpdateAttributes(string viewAlias, int numberOfTabs = 0)
        {
            int attributeCount = 0;

            // Null when the dimension, its index or the key list is missing; the skip check below
            // then lets every unmarked column through.
            List<StageColumnObject> stageIndexColumns = DwhDimension != null && DwhDimension.DimensionIndex != null && DwhDimension.DimensionIndex.KeyColumns != null
                ? DwhDimension.DimensionIndex.KeyColumns
                : null;

            string updterAttributes = new string('\t', numberOfTabs) + "-- Index Columns" + Environment.NewLine;
            foreach (var ucol in DwhDimension.LoadUpdateColumns.Where(x => x.UseInPlaceholdedSection == false))
            {
                // Key columns are what the join matches on, so assigning them would only write
                // back the same values.
                if (ucol.StageColumn != null && stageIndexColumns != null && stageIndexColumns.Contains(ucol.StageColumn))
                    continue;  //dont update [_ID], already there

                updterAttributes += new string('\t', numberOfTabs);
                if (attributeCount > 0)
                    updterAttributes += ", ";
                updterAttributes += ucol.ColumnNameQ + " = " + viewAlias + "." + ucol.ColumnNameQ;
                updterAttributes += Environment.NewLine;
                attributeCount++;
            }

            updterAttributes += new string('\t', numberOfTabs) + "-- Content Columns" + Environment.NewLine;
            foreach (var ucol in DwhDimension.LoadUpdateColumns.Where(x => x.UseInPlaceholdedSection))
            {
                updterAttributes += new string('\t', numberOfTabs);
                if (attributeCount > 0)
                    updterAttributes += ", ";
                updterAttributes += ucol.ColumnNameQ + " = " + viewAlias + "." + ucol.ColumnNameQ;
                updterAttributes += Environment.NewLine;
                attributeCount++;
            }

            // When nothing was emitted, the whole text, headers included, becomes a dummy variable
            // assignment so that the UPDATE ... SET still parses.
            if (attributeCount == 0)
                updterAttributes = new string('\t', numberOfTabs) + "@ProcName = 1" + Environment.NewLine;

            return updterAttributes;
        }
        /// <summary>
        /// Plain SET list of every LoadUpdateColumns entry, with no key skipping and no headers.
        /// Continuation lines start with a newline, tabs and a comma, and there is no trailing
        /// newline; an empty list gives an empty string.
        /// </summary>
        private string GeneratUpdateAttributesNotSplited(string viewAlias, int numberOfTabs = 0)
        {
            string updterAttributes = string.Empty;
            for (int i = 0; i < DwhDimension.LoadUpdateColumns.Count; i++)
            {
                ViewColumn ucol = DwhDimension.LoadUpdateColumns[i];

                if (i > 0)
                    updterAttributes += "\n" + new string('\t', numberOfTabs) + ", ";
                else
                    updterAttributes += new string('\t', numberOfTabs);

                updterAttributes += ucol.ColumnNameQ + " = " + viewAlias + "." + ucol.ColumnNameQ;
            }

            return updterAttributes;
        }

        /// <summary>
        /// Same wrapping as the update list, using the insert-column marker pair.
        /// </summary>
        private string GenerateInsertIntoColumnsWithPlaceholders(int numberOfTabs = 0)
        {
            string columns = string.Empty;
            columns += "\n" + new string('\t', numberOfTabs) + _loadInsertIntoPlaceholderBegin + "\n";

            columns += GenerateInsertIntoColumns(numberOfTabs);

            columns += new string('\t', numberOfTabs) + _loadInsertIntoPlaceholderEnd;


            return columns;
        }
        /// <summary>
        /// Lists non-identity table columns in two groups, unmarked then marked, with one comma
        /// counter across both. Identity columns are left out because the database assigns their
        /// values. If none remain, the fallback text is returned.
        /// </summary>
        private string GenerateInsertIntoColumns(int numberOfTabs = 0)
        {
            int columnCount = 0;

            string insertAttributes = new string('\t', numberOfTabs) + "-- Index Columns" + Environment.NewLine;
            foreach (DwhColumnObject dwhCol in Parent.DwhColumns.Where(c => !c.UseInPlaceholdedSection &&
                !c.IsIdentity).ToList())
            {
                insertAttributes += new string('\t', numberOfTabs);
                if (columnCount > 0)
                    insertAttributes += ", ";
                insertAttributes += dwhCol.ColumnNameQ;
                insertAttributes += Environment.NewLine;
                columnCount++;
            }
            insertAttributes += Environment.NewLine;
            insertAttributes += new string('\t', numberOfTabs) + "-- Content Columns" + Environment.NewLine;
            foreach (DwhColumnObject dwhCol in Parent.DwhColumns.Where(c => c.UseInPlaceholdedSection &&
                !c.IsIdentity))
            {
                insertAttributes += new string('\t', numberOfTabs);
                if (columnCount > 0)
                    insertAttributes += ", ";
                insertAttributes += dwhCol.ColumnNameQ;
                insertAttributes += Environment.NewLine;
                columnCount++;
            }

            // Returns only the fallback, dropping both group headers.
            if (columnCount == 0)
                return new string('\t', numberOfTabs) + "@ProcName = 1" + Environment.NewLine;

            return insertAttributes;
        }
        /// <summary>
        /// Non-identity DwhColumns in their stored order with leading-comma continuation lines; the
        /// filter is a deferred query, evaluated again by Count and ElementAt on each pass.
        /// </summary>
        private string GenerateInsertIntoColumnsNotSplited(int numberOfTabs = 0)
        {
            string insertAttributes = string.Empty;
            var cols = Parent.DwhColumns.Where(c => !c.IsIdentity);
            for (int i = 0; i < cols.Count(); i++)
            {
                var col = cols.ElementAt(i);
                if (i > 0)
                    insertAttributes += "\n" + new string('\t', numberOfTabs) + ", ";
                else
                    insertAttributes += new string('\t', numberOfTabs);

                insertAttributes += col.ColumnNameQ;
            }

            return insertAttributes;
        }

        /// <summary>
        /// Wraps the SELECT list in the insert-select marker pair, in the same layout as the other
        /// marked lists.
        /// </summary>
        private string GenerateInsertSelectAttributesWithPlaceholders(string viewAlias, int numberOfTabs = 0)
        {
            string columns = string.Empty;
            columns += "\n" + new string('\t', numberOfTabs) + _loadInsertSelectPlaceholderBegin + "\n";

            columns += GenerateInsertSelectAttributes(viewAlias, numberOfTabs);

            columns += new string('\t', numberOfTabs) + _loadInsertSelectPlaceholderEnd;


            return columns;
        }

        /// <summary>
        /// INSERT matches values by position. This list lines up with GenerateInsertIntoColumns
        /// only as far as the unmarked and marked DwhViewColumns line up, in order and count, with
        /// the non-identity DwhColumns. "col = a.col" names each output column after the view
        /// column.
        /// </summary>
        private string GenerateInsertSelectAttributes(string viewAlias, int numberOfTabs = 0)
        {
            int columnCount = 0;

            string insertAttributes = new string('\t', numberOfTabs) + "-- Index Columns" + Environment.NewLine;
            var cols = Parent.DwhViewColumns.Where(x => x.UseInPlaceholdedSection == false).ToList();

            for (int i = 0; i < cols.Count; i++)
            {
                ViewColumn sampleCol = cols[i];

                insertAttributes += new string('\t', numberOfTabs);
                if (columnCount > 0)
                    insertAttributes += ", ";
                insertAttributes += sampleCol.ColumnNameQ + " = " + viewAlias + "." + sampleCol.ColumnNameQ;
                insertAttributes += Environment.NewLine;
                columnCount++;
            }
            insertAttributes += Environment.NewLine;
            insertAttributes += new string('\t', numberOfTabs) + "-- Content Columns" + Environment.NewLine;
            foreach (ViewColumn sampleCol in Parent.DwhViewColumns.Where(x => x.UseInPlaceholdedSection))
            {
                insertAttributes += new string('\t', numberOfTabs);
                if (columnCount > 0)
                    insertAttributes += ", ";
                insertAttributes += sampleCol.ColumnNameQ + " = " + viewAlias + "." + sampleCol.ColumnNameQ;
                insertAttributes += Environment.NewLine;
                columnCount++;
            }

            // As with the column list, no columns replace the headers with the dummy assignment
            // text.
            if (columnCount == 0)
                return new string('\t', numberOfTabs) + "@ProcName = 1" + Environment.NewLine;

            return insertAttributes;
        }
        /// <summary>
        /// Every view column in stored order, paired position by position with
        /// GenerateInsertIntoColumnsNotSplited.
        /// </summary>
        private string GeneratInsertSelectAttributesNotSplited(string viewAlias, int numberOfTabs = 0)
        {
            string insertAttributes = string.Empty;
            for (int i = 0; i < Parent.DwhViewColumns.Count; i++)
            {
                ViewColumn sampleCol = Parent.DwhViewColumns[i];

                if (i > 0)
                    insertAttributes += "\n" + new string('\t', numberOfTabs) + ", ";
                else
                    insertAttributes += new string('\t', numberOfTabs);

                insertAttributes += sampleCol.ColumnNameQ + " = " + viewAlias + "." + sampleCol.ColumnNameQ;
            }

            return insertAttributes;
        }


        /// <summary>
        /// Starts straight with the indentation, because the FROM line before it already ends in a
        /// newline; ends with a newline so later text begins on its own line.
        /// </summary>
        private string GenerateJoinToView(int numberOfTabs = 0)
        {
            string joins = new string('\t', numberOfTabs) + _loadUpdateJoinPlaceholderBegin + Environment.NewLine;

            joins += GeneratePlaceholdedSectionJoin(numberOfTabs);

            joins += new string('\t', numberOfTabs) + _loadUpdateJoinPlaceholderEnd + Environment.NewLine; 

            return joins;
        }
        /// <summary>
        /// Builds "INNER JOIN view a ON a.k = b.k ..." over the key columns. Custom index columns
        /// take precedence over the dimension index. E.g. keys K1 and K2 give "INNER JOIN view a ON
        /// a.K1 = b.K1 AND a.K2 = b.K2" followed by a newline.
        /// </summary>
        private string GeneratePlaceholdedSectionJoin(int numberOfTabs = 0)
        {
            const string viewAlias = "a";
            const string tableAlias = "b";

            string joinClause = string.Empty;
            // With no update columns no join is written and the section is empty.
            if (!DwhDimension.LoadUpdateColumns.Any())
                return joinClause;

            DwhDimensionCore core = this.Parent as DwhDimensionCore;
            string stageSchemaView = DwhDimension.DimensionScripts.GetDimViewProcedureNameQ();

            string joinHeader = string.Concat(new string('\t', numberOfTabs), string.Concat("INNER JOIN ", stageSchemaView, " ", viewAlias, " ON "));

            if (core.HasCustomIndexColumns)
            {
                joinClause += joinHeader;
                string joinCustomIndex = string.Empty;
                // Keys without a table column are left out, and AND is written only between
                // emitted pairs; a missing view column leaves the left side blank.
                foreach (StageColumnObject indexKeyColumn in core.CustomIndexColumns)
                {
                    DwhColumnObject tableColumn = core.DwhColumns.FirstOrDefault(x => x.StageColumn != null &&
                                                                                  x.StageColumn == indexKeyColumn);
                    if (tableColumn != null)
                    {
                        if (!string.IsNullOrEmpty(joinCustomIndex))
                            joinCustomIndex += " AND ";

                        string tableColumnStr = tableAlias + "." + tableColumn.ColumnNameQ;

                        ViewColumn viewColumn = core.DwhViewColumns.FirstOrDefault(x => x.StageColumn != null &&
                                                                                        x.StageColumn == indexKeyColumn);
                        string viewColumnStr = viewColumn != null ? viewAlias + "." + viewColumn.ColumnNameQ : string.Empty;

                        joinCustomIndex += viewColumnStr + " = " + tableColumnStr;
                    }
                }
                joinClause += joinCustomIndex;
            }
            else
            {
                if (core.DimensionIndex != null &&
                    core.DimensionIndex.KeyColumns != null)
                {
                    joinClause += joinHeader;
                    // Here the AND is written for every key after the first, whether or not that
                    // key's table and view columns are found.
                    for (int i = 0; i < core.DimensionIndex.KeyColumns.Count; i++)
                    {
                        StageColumnObject indexKeyColumn = core.DimensionIndex.KeyColumns[i];

                        if (i > 0)
                            joinClause += " AND ";

                        var tableColumn = core.DwhColumns.FirstOrDefault(x => x.StageColumn != null &&
                                                                              x.StageColumn == indexKeyColumn);
                        var viewColumn = core.DwhViewColumns.FirstOrDefault(x => x.StageColumn != null &&
                                                                                 x.StageColumn == indexKeyColumn);
                        if (tableColumn != null && viewColumn != null)
                        {
                            string tableColumnStr = tableAlias + "." + tableColumn.ColumnNameQ;
                            string viewColumnStr = viewAlias + "." + viewColumn.ColumnNameQ;
                            joinClause += viewColumnStr + " = " + tableColumnStr;
                        }
                    }
                }
            }

            // With neither custom nor index keys only the newline is returned, so the join section
            // holds no join.
            return joinClause + Environment.NewLine;
        }

        /// <summary>
        /// Wraps the insert filter in its marker pair, with the same indentation and newline layout
        /// as GenerateJoinToView.
        /// </summary>
        private string GenerateWhereForInsert(int numberOfTabs = 0)
        {
            string insertIntoWhere = string.Empty;

            insertIntoWhere += new string('\t', numberOfTabs) + _loadWhereForInsertIntoPlaceholderBegin + Environment.NewLine;

            insertIntoWhere += GeneratePlaceholdedSectionInsertWhere(numberOfTabs);

            insertIntoWhere += new string('\t', numberOfTabs) + _loadWhereForInsertIntoPlaceholderEnd + Environment.NewLine;

            return insertIntoWhere;
        }

        /// <summary>
        /// Builds "WHERE NOT EXISTS (SELECT * FROM table b WHERE a.k = b.k ...)" so that only view
        /// rows with no matching key in the table are inserted. Custom index columns take
        /// precedence over the dimension index, and with neither only a newline is returned, so the
        /// INSERT has no filter.
        /// </summary>
        private string GeneratePlaceholdedSectionInsertWhere(int numberOfTabs)
        {
            string insertIntoWhere = string.Empty;
            string stagingSchemaView = DwhDimension.DimensionScripts.GetDimViewProcedureNameQ();

            if (DwhDimension.HasCustomIndexColumns)
            {
                // WHERE sits one tab left of its condition: two tabs give one. Math.Abs turns zero
                // tabs into one instead of a negative count, which the string constructor would
                // reject.
                insertIntoWhere = new string('\t', Math.Abs(numberOfTabs - 1)) + "WHERE\n";
                insertIntoWhere += new string('\t', numberOfTabs) + "NOT EXISTS (SELECT * FROM " + GetTableFullNameQ() +
                                   " " + _tableAlias + " WHERE ";
                string whereCustomIndex = string.Empty;
                // As in the join, a key is skipped when no table column maps to it, and AND goes
                // only between emitted pairs; here the view column is dereferenced without a null
                // check.
                foreach (StageColumnObject indexKeyColumn in DwhDimension.CustomIndexColumns)
                {
                    DwhColumnObject tableColumn = DwhDimension.DwhColumns.FirstOrDefault(x => x.StageColumn != null &&
                                                                                          x.StageColumn == indexKeyColumn);
                    if (tableColumn != null)
                    {
                        if (!string.IsNullOrEmpty(whereCustomIndex))
                            whereCustomIndex += " AND ";

                        string tableColumnStr = _tableAlias + "." + tableColumn.ColumnNameQ;

                        ViewColumn viewColumn = DwhDimension.DwhViewColumns.FirstOrDefault(x => x.StageColumn != null &&
                                                                                      x.StageColumn == indexKeyColumn);
                        string viewColumnStr = _viewAlias + "." + viewColumn.ColumnNameQ;

                        whereCustomIndex += viewColumnStr + " = " + tableColumnStr;
                    }
                }
                // The closing parenthesis ends the NOT EXISTS subquery that opened above.
                insertIntoWhere += whereCustomIndex + ")";
            }
            else
            {
                if (DwhDimension.DimensionIndex != null &&
                    DwhDimension.DimensionIndex.KeyColumns != null)
                {
                    insertIntoWhere = new string('\t', Math.Abs(numberOfTabs - 1)) + "WHERE\n";
                    insertIntoWhere += new string('\t', numberOfTabs) + "NOT EXISTS (SELECT * FROM " + GetTableFullNameQ() +
                                       " " + _tableAlias + " WHERE ";
                    // AND is added for each key after the first, even when that key's pair is not
                    // found, as in the join.
                    for (int i = 0; i < DwhDimension.DimensionIndex.KeyColumns.Count; i++)
                    {
                        StageColumnObject indexKeyColumn = DwhDimension.DimensionIndex.KeyColumns[i];

                        if (i > 0)
                            insertIntoWhere += " AND ";

                        var tableColumn = DwhDimension.DwhColumns.FirstOrDefault(x => x.StageColumn != null &&
                                                                                      x.StageColumn == indexKeyColumn);
                        var viewColumn = DwhDimension.DwhViewColumns.FirstOrDefault(x => x.StageColumn != null &&
                                                                                         x.StageColumn == indexKeyColumn);
                        if (tableColumn != null && viewColumn != null)
                        {
                            string tableColumnStr = _tableAlias + "." + tableColumn.ColumnNameQ;
                            string viewColumnStr = _viewAlias + "." + viewColumn.ColumnNameQ;
                            insertIntoWhere += viewColumnStr + " = " + tableColumnStr;
                        }
                    }
                    insertIntoWhere += ")";
                }
            }

            insertIntoWhere += Environment.NewLine;

            return insertIntoWhere;
        }


        #endregion
    }
}
