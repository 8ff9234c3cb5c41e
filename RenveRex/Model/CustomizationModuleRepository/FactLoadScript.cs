/*
 * Generates the T-SQL text of a stored procedure that loads one fact table. The procedure first
 * fills a session temp table with SELECT INTO from the joined stage tables, filtered by an
 * optional incremental timestamp and by user conditions. It can then build a clustered columnstore
 * index on that temp table, and finally inserts its rows into the fact table joined to dimension
 * and global dimension tables. GenerateTemplate picks one of two procedure templates and maps each
 * <BI4...> marker to a generator method, and the base class substitutes them. Every generated
 * section is wrapped in begin/end marker comments, so InsertWizardContentToPlaceholdedSections can
 * later rebuild just those regions inside a hand-edited Script. Both paths share the same column,
 * join and condition generators; they differ only in whether the markers are written around the
 * output.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Builds the load procedure for one fact table: source rows are copied into a temp table named
    /// after the table with a View suffix, optionally given a clustered columnstore index, then
    /// inserted into the fact table joined to its dimension tables.
    /// </summary>
    public class FactLoadScript : FactScriptBase
    {
        /* Stage view */
        public string ViewName
        {
            // The hash variants below prefix # so SQL Server creates a session-local temp table;
            // ViewName without # is reused as the alias of that table in the INSERT.
            get { return TableName + "View"; }
        }

        /// <summary>
        /// Same temp table name as ViewNameHashQ but without the square brackets, e.g. TableName
        /// Sales gives #SalesView.
        /// </summary>
        public string ViewNameHash
        {
            get { return "#" + TableName + "View"; }
        }

        /// <summary>
        /// Bracketed alias of the temp table inside the INSERT. Every fact-side column in
        /// GenerateDimRelations is qualified with it, and GenerateInsert gives the temp table
        /// exactly this alias after FROM, so the two must keep producing the same text.
        /// </summary>
        public string ViewNameQ
        {
            // Unlike the other name properties this returns null when TableName is null instead of
            // building a name around an empty value.
            get { return TableName == null ? null : "[" + ViewName + "]"; }
        }

        /// <summary>
        /// Bracketed temp table name used to drop, create, index and read the temp table. The #
        /// sits inside the brackets, e.g. TableName Sales gives [#SalesView]. It is also
        /// concatenated into the DropObject string literals of both templates.
        /// </summary>
        public string ViewNameHashQ
        {
            get { return "[#" + TableName + "View]"; }
        }

        /// <summary>
        /// True only when the main stage table's source is Framework_Other. It is evaluated anew
        /// each time GenerateTemplate runs, so a change to the stage source switches templates on
        /// the next generation without any cached state.
        /// </summary>
        private bool IsExternalTable
        {
            // Null-conditional access makes this false, not an exception, when the main stage
            // table is not a StageTableObject.
            get { return (Fact.Stage.MainTable as StageTableObject)?.SourceTable.SourceType == SourceType.Framework_Other; }
        }

        /* Placeholders */
        // ColumnStoreIndex
        internal readonly string _columnStoreIndexBegin = "/*RENVEREX Automatically generated code on COLUMNSTORE INDEX - BEGIN*/";
        /// <summary>
        /// The two marker strings around the generated columnstore statement.
        /// FindPlaceholdedSection looks for this exact text in Script, so editing either string
        /// makes scripts written earlier look as if they had no columnstore section, and the
        /// regeneration path then inserts a fresh block before INSERT INTO.
        /// </summary>
        internal readonly string _columnStoreIndexEnd = "/*RENVEREX Automatically generated code on COLUMNSTORE INDEX - END*/";


        /// <summary>
        /// All state comes from the base class; the script text is built later by GenerateTemplate.
        /// </summary>
        public FactLoadScript(FactObjectCore fact) : base(fact)
        {
        }

        /// <summary>
        /// Chooses between two procedure templates and registers the generators that fill each
        /// &lt;BI4...&gt; marker.
        /// </summary>
        internal override void GenerateTemplate()
        {
            // The base setup runs first. Script is then overwritten by one of the templates below,
            // and the four marker generators are added to ScriptTemplateParametersMap after the
            // base has prepared it.
            base.GenerateTemplate();

            // External sources get no GetMaxTimestamp/SetMaxTimestamp calls, so @MaxTimestamp
            // stays NULL there and no high-water mark is stored after the load.
            if (IsExternalTable == true)
            {
                // Template without high-water-mark bookkeeping. SET @InsertedRowCount = @@ROWCOUNT
                // must stay directly after the <BI4INSERT> marker, because @@ROWCOUNT reflects
                // only the most recent statement, and any statement placed between them would
                // change the reported count. The temp table is dropped after the count is taken,
                // and the run is then logged with the start and end times.
                Script =
@"EXEC dbo.DropObject '<BI4ProcedureName>', 'P' 
GO 
CREATE PROCEDURE <BI4ProcedureName>
	@InsertedRowCount int = 0 OUTPUT, 
	@Output nvarchar(max) = NULL OUTPUT 

AS 

	SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED 

	DECLARE @MaxTimestamp bigint
	DECLARE @ExecutionStart datetime
	DECLARE @ExecutionEnd datetime
	DECLARE @ProcName nvarchar(255)
	SET @ExecutionStart = GETDATE()

<BI4CTEVIEW>

<BI4ColumnStoreIndex>

<BI4INSERT> 

	SET @InsertedRowCount = @@ROWCOUNT

	SET @Output = N'Inserted ' + CAST(@InsertedRowCount AS nvarchar(255)) + ' rows' 

	 EXEC dbo.DropObject '" + ViewNameHashQ + @"', 'TT'

	SET @ExecutionEnd = GETDATE()
	SET @ProcName = OBJECT_SCHEMA_NAME(@@PROCID)+'.'+OBJECT_NAME(@@PROCID)
	EXEC setup.LogExecution @ProcName, NULL, @ExecutionStart, @ExecutionEnd, @InsertedRowCount
GO
";
            }
            else
            {
                // Incremental template. @MaxTimestamp is read before <BI4CTEVIEW> runs, so the
                // staging filter from GenerateTimeStampCondition can compare against it.
                // SetMaxTimestamp is called only after the insert and row count, so a failing
                // insert stores no new mark. Schema and TableName are concatenated straight into
                // the quoted string literals of both calls.
                Script =
@"EXEC dbo.DropObject '<BI4ProcedureName>', 'P' 
GO 
CREATE PROCEDURE <BI4ProcedureName>
	@InsertedRowCount int = 0 OUTPUT, 
	@Output nvarchar(max) = NULL OUTPUT 

AS 

	SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED 

	DECLARE @MaxTimestamp bigint
	DECLARE @ExecutionStart datetime
	DECLARE @ExecutionEnd datetime
	DECLARE @ProcName nvarchar(255)
	SET @ExecutionStart = GETDATE()
	SET @MaxTimestamp = setup.GetMaxTimestamp ('" + Schema + @"', '" + TableName + @"', default, default)

<BI4CTEVIEW>

<BI4ColumnStoreIndex>

<BI4INSERT> 

	SET @InsertedRowCount = @@ROWCOUNT

	EXEC setup.SetMaxTimestamp '" + Schema + @"', '" + TableName + @"'

	SET @Output = N'Inserted ' + CAST(@InsertedRowCount AS nvarchar(255)) + ' rows' 

	 EXEC dbo.DropObject '" + ViewNameHashQ + @"', 'TT'

	SET @ExecutionEnd = GETDATE()
	SET @ProcName = OBJECT_SCHEMA_NAME(@@PROCID)+'.'+OBJECT_NAME(@@PROCID)
	EXEC setup.LogExecution @ProcName, NULL, @ExecutionStart, @ExecutionEnd, @InsertedRowCount
GO
";
            }

            // Keys are regular expressions, so the angle brackets are escaped.
            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureName\>", GetProcedureNameQ);
            // GenerateCteView supplies the staging step: it drops any earlier temp table, then
            // runs SELECT INTO from the stage joins.
            ScriptTemplateParametersMap.Add(@"\<BI4CTEVIEW\>", GenerateCteView);
            // GenerateInsert supplies the INSERT ... SELECT from the temp table, joined to the
            // dimension and global dimension tables.
            ScriptTemplateParametersMap.Add(@"\<BI4INSERT\>", GenerateInsert);
            // The columnstore marker sits between staging and insert, so the index exists before
            // the insert reads the temp table.
            ScriptTemplateParametersMap.Add(@"\<BI4ColumnStoreIndex\>", GenerateColumnStoreIndexWithPlaceholders);
        }

        /// <summary>
        /// Regenerates only the marked sections of a script that may have been hand-edited, leaving
        /// user text outside the markers untouched; returns false when a required section's markers
        /// are gone or any exception occurs, in which case Script may already be partly rewritten.
        /// </summary>
        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            // Each section below follows the same pattern: find its markers, remove the old text,
            // then insert regenerated text at the same start offset. Removing and inserting shifts
            // every later offset, so each section's positions are looked up again just before it
            // is used, rather than all being computed up front.
            try
            {
                // Replace MaxTimestamp to bigint
                var logTimestampScript = "DECLARE @MaxTimestamp binary(8)";
                // Scripts that still declare @MaxTimestamp as binary(8) are rewritten to the
                // bigint declaration that both templates use. Replace changes every occurrence of
                // the exact declaration text.
                if (Script.Contains(logTimestampScript))
                    Script = Script.Replace(logTimestampScript, "DECLARE @MaxTimestamp bigint");

                // create a temp fact view
                int[] positions = FindPlaceholdedSection(_viewColumnsPlaceholderBegin, _viewColumnsPlaceholderEnd);
                // Reused for each section's replacement text. Every section builds it as content,
                // a newline and then the marker's indent, so the end marker keeps its own column
                // after the rewrite.
                string insertContent;

                // Column, join, where, insert-into, insert-select and dimension-join sections are
                // mandatory; a missing marker aborts the whole regeneration.
                if (positions != null)
                {
                    // positions[0] is the start of the region, positions[1] its indent in tabs and
                    // positions[2] its length, as used by Remove and Insert throughout this
                    // method.
                    insertContent = "\n" + GenerateTempFactViewAttributes(positions[1]) + "\n" + string.Concat(Enumerable.Repeat("\t", positions[1]).ToArray());
                    // Remove must run before Insert at the same offset; reversing them would
                    // delete the freshly inserted text instead of the old section.
                    Script = Script.Remove(positions[0], positions[2]);
                    Script = Script.Insert(positions[0], insertContent);
                }
                else
                    return false;


                // This gap between two sections is optional, so its absence does not fail the
                // method.
                positions = FindPlaceholdedSection(_viewColumnsPlaceholderEnd, _viewJoinPlaceholderBegin);
                if (positions != null)
                {
                    // Records which of the two replacement texts the Insert below writes. It stays
                    // true only when no FROM keyword was found in the remaining script.
                    bool addNewLine = true;
                    // Text between the column-end and join-begin markers is replaced; if a FROM
                    // keyword follows the column section, the replacement starts there and the
                    // keyword is written back, otherwise only a newline and indentation are left.
                    int fromPos = Script.IndexOf("FROM", positions[0]);
                    // The search runs from the start of the region to the end of the whole Script,
                    // and it is case-sensitive, so only an upper-case FROM matches.
                    if (fromPos == -1)
                        fromPos = positions[0];
                    else
                    {
                        // The region now starts at the FROM keyword, so its length shrinks by the
                        // distance FROM lies past the original start; e.g. start 100, length 40,
                        // FROM at 110 gives 100 + 40 - 110 = 30, still ending at 140.
                        positions[2] = positions[0] + positions[2] - fromPos;
                        addNewLine = false;
                    }

                    // In the FROM case this removal starts at the keyword itself and takes the
                    // keyword with the rest of the gap. That is why the Insert below writes FROM
                    // back, followed by a newline and the section indent.
                    Script = Script.Remove(fromPos, positions[2]);
                    // When no FROM was found one tab fewer is written, clamped at zero so an
                    // indent of 0 does not give a negative repeat count.
                    Script = Script.Insert(fromPos, addNewLine ? Environment.NewLine + string.Concat(Enumerable.Repeat("\t", Math.Max((positions[1] - 1), 0)).ToArray()) : $@"FROM{Environment.NewLine}" + string.Concat(Enumerable.Repeat("\t", positions[1]).ToArray()));
                }
                ////////////////////////////////////////////////////////////////////////////
                // Join section                                                           //
                ////////////////////////////////////////////////////////////////////////////
                positions = FindPlaceholdedSection(_viewJoinPlaceholderBegin, _viewJoinPlaceholderEnd);
                // No leading newline is added here, unlike the column section, because
                // GenerateTableRelations already starts its output with a newline before the main
                // table. When the stage has no tables, the region is reduced to a newline and the
                // indent.
                if (positions != null)
                {
                    insertContent = GenerateTableRelations(positions[1]) + "\n" +
                        string.Concat(Enumerable.Repeat("\t", positions[1]).ToArray());
                    Script = Script.Remove(positions[0], positions[2]);
                    Script = Script.Insert(positions[0], insertContent);
                }
                else
                    return false;
                ////////////////////////////////////////////////////////////////////////////
                // Where condition section                                                //
                ////////////////////////////////////////////////////////////////////////////
                positions = FindPlaceholdedSection(_viewWherePlaceholderBegin, _viewWherePlaceholderEnd);
                // Only the generated conditions lie between these markers. WHERE and 1 = 1 come
                // before the begin marker, so rebuilding the region always leaves a valid WHERE
                // clause, even when GenerateFactWhereConditions returns nothing.
                if (positions != null)
                {
                    insertContent = GenerateFactWhereConditions(positions[1]) + "\n" +
                        string.Concat(Enumerable.Repeat("\t", positions[1]).ToArray());
                    Script = Script.Remove(positions[0], positions[2]);
                    Script = Script.Insert(positions[0], insertContent);
                }
                else
                    return false;
                ////////////////////////////////////////////////////////////////////////////
                // ColumnStoreIndex section                                               //
                ////////////////////////////////////////////////////////////////////////////
                positions = FindPlaceholdedSection(_columnStoreIndexBegin, _columnStoreIndexEnd);
                // The columnstore section is optional, since older scripts may lack it; when
                // absent it is added instead of failing.
                if (positions != null)
                {
                    // The depth passed here is the found marker's own indent, while fresh
                    // generation always uses 1. A section that was hand-indented therefore keeps
                    // its indentation after regeneration.
                    insertContent = GenerateColumnStoreIndex(positions[1]) + "\n" +
                        string.Concat(Enumerable.Repeat("\t", positions[1]).ToArray());
                    Script = Script.Remove(positions[0], positions[2]);
                    Script = Script.Insert(positions[0], insertContent);
                }
                else
                {
                    // The new columnstore block goes right before the first INSERT INTO, so the
                    // index is built on the temp table before the rows are read from it; a
                    // position of 0 or no match skips it.
                    var insertplace = Script.IndexOf("INSERT INTO");
                    if (insertplace > 0)
                    {
                        // Same layout as GenerateColumnStoreIndexWithPlaceholders. It ends with
                        // two newlines and a tab so that the INSERT INTO it is placed in front of
                        // starts on its own line, one tab deep, with a blank line above it.
                        var insertContent3 = _columnStoreIndexBegin
                            + GenerateColumnStoreIndex(1) + Environment.NewLine + "\t"
                            + _columnStoreIndexEnd + Environment.NewLine + Environment.NewLine + "\t";
                        Script = Script.Insert(insertplace, insertContent3);
                    }
                }
                ////////////////////////////////////////////////////////////////////////////
                // Insert into section                                                    //
                ////////////////////////////////////////////////////////////////////////////
                positions = FindPlaceholdedSection(_loadInsertIntoPlaceholderBegin, _loadInsertIntoPlaceholderEnd);
                // The same GenerateColumns call that GenerateTableColumnsWithPlaceholders makes,
                // so a regenerated column list matches a freshly generated one. Its order must
                // line up with the select list in the next section, because INSERT pairs columns
                // by position.
                if (positions != null)
                {
                    insertContent = "\n" + GenerateColumns(positions[1], false, false) + "\n" +
                        string.Concat(Enumerable.Repeat("\t", positions[1]).ToArray());
                    Script = Script.Remove(positions[0], positions[2]);
                    Script = Script.Insert(positions[0], insertContent);
                }
                else
                    return false;
                ////////////////////////////////////////////////////////////////////////////
                // Insert select section                                                  //
                ////////////////////////////////////////////////////////////////////////////
                positions = FindPlaceholdedSection(_loadInsertSelectPlaceholderBegin, _loadInsertSelectPlaceholderEnd);
                // GenerateInsertSelectAttributes writes the global dimension begin and end markers
                // itself. Those inner markers sit inside this region and are rebuilt along with
                // the ordinary select columns.
                if (positions != null)
                {
                    insertContent = "\n" + GenerateInsertSelectAttributes(positions[1]) + "\n" +
                        string.Concat(Enumerable.Repeat("\t", positions[1]).ToArray());
                    Script = Script.Remove(positions[0], positions[2]);
                    Script = Script.Insert(positions[0], insertContent);
                }
                else
                    return false;
                ////////////////////////////////////////////////////////////////////////////
                // Insert join Fact view to Dim Views                                     //
                ////////////////////////////////////////////////////////////////////////////
                positions = FindPlaceholdedSection(_loadInsertJoinPlaceholderBegin, _loadInsertJoinPlaceholderEnd);
                // GenerateDimRelations starts every join, and the global dimension begin marker,
                // with a newline, so no leading newline is added. As in the select section, the
                // inner global dimension markers are rewritten together with the dimension joins.
                if (positions != null)
                {
                    insertContent = GenerateDimRelations(positions[1]) +
                        "\n" + string.Concat(Enumerable.Repeat("\t", positions[1]).ToArray());
                    Script = Script.Remove(positions[0], positions[2]);
                    Script = Script.Insert(positions[0], insertContent);
                }
                else
                    return false;
            }
            catch (UnauthorizedAccessException) { return false; }
            catch (IOException) { return false; }
            catch (Exception) { return false; }


            // Reached only when every mandatory section was found and no exception was thrown.
            return true;
        }

        /// <summary>
        /// The template is rebuilt before the base substitutes the markers, so a change to
        /// IsExternalTable or the index flag is picked up.
        /// </summary>
        internal override void GenerateScriptFromBI4Template()
        {
            // GenerateTemplate adds to ScriptTemplateParametersMap each time it runs, so this
            // relies on the base template generation leaving the map ready for those keys to be
            // added again.
            GenerateTemplate();
            base.GenerateScriptFromBI4Template();
        }

        /// <summary>
        /// The definition for a BI4Placeholder.
        /// </summary>
        /// <returns>a string with the view definition</returns>
        private string GenerateCteView()
        {
            // The columns, joins and conditions sit at three tabs, one deeper than the \t\tSELECT
            // and \t\tFROM keywords in the literal below. The where call passes the same depth as
            // a literal 3. The derived table is given the alias a because SQL Server requires an
            // alias on a subquery in FROM.
            var numberOfTabs = 3;
            // SELECT INTO creates the temp table with column types taken from the query, so no
            // column list is declared here.
            return "\tEXEC dbo.DropObject '" + ViewNameHashQ + @"', 'TT'
	SELECT * INTO " + ViewNameHashQ + @" FROM
	(
		SELECT
" + GenerateTempFactViewAttributesWithPlaceholders(numberOfTabs) + @"
		FROM
" + GenerateTableRelations(numberOfTabs, true) + @"
" + GenerateTempFactViewWhereConditions(3, true) + @"
	) AS a
";
        }

        /// <summary>
        /// The definition for a BI4Placeholder.
        /// </summary>
        /// <returns>a string with the create an index definition</returns>
        private string GenerateColumnStoreIndexWithPlaceholders()
        {
            // With the index flag on this gives a tab and the begin marker, then the CREATE
            // statement on the next line one tab deep, then a newline, a tab and the end marker.
            // With the flag off only a newline separates the two markers.
            return "\t" + _columnStoreIndexBegin + GenerateColumnStoreIndex(1) + Environment.NewLine +
                "\t" + _columnStoreIndexEnd;
        }

        /// <summary>
        /// With the flag off only a newline is returned, so the markers stay in place and an index
        /// can be added on a later regeneration.
        /// </summary>
        private string GenerateColumnStoreIndex(int numberOfTabs = 0)
        {
            // Example: TableName Sales with the flag on and a depth of 1 gives a newline, a tab
            // and CREATE CLUSTERED COLUMNSTORE INDEX [CCI_TEMP_SalesView] ON [#SalesView]. Because
            // the index name is built from ViewName, two sessions loading the same table produce
            // the same index name on their separate temp tables.
            if (Fact.UseColumnStoreIndexOnTempTable)
                return Environment.NewLine + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                    $@"CREATE CLUSTERED COLUMNSTORE INDEX [CCI_TEMP_{ViewName}] ON " +
                    ViewNameHashQ;
            else
                return Environment.NewLine;
        }

        /// <summary>
        /// The SQL insert command.
        /// </summary>
        /// <returns>Queried for 'insert' text</returns>
        private string GenerateInsert()
        {
            // The temp table is given the alias "[" + ViewName + "]", which is the same text
            // ViewNameQ returns, so the join conditions from GenerateDimRelations resolve against
            // it. TABLOCK takes a table-level lock on the fact table for the insert. The insert
            // column list and the select list are built by separate generators and must stay in
            // the same order.
            string insertBI4Placeholder =
@"	INSERT INTO " + FullTableName +
@" WITH (TABLOCK)
	(
" + GenerateTableColumnsWithPlaceholders(2) +
@"	)

	SELECT
" + GenerateInsertSelectAttributesWithPlaceholders(2) +
@"
	FROM
		" + ViewNameHashQ + " " + "[" + ViewName + @"]
" + GenerateDimRelationsWithPlaceholders(2);
            return insertBI4Placeholder;
        }

        #region temp View Generate Methods
        /// <summary>
        /// Writes the indent and begin marker, a newline, the columns, a newline, then the indent,
        /// end marker and a final newline. InsertWizardContentToPlaceholdedSections rebuilds the
        /// inside of this same shape, using a leading newline, the columns, a newline and the
        /// indent.
        /// </summary>
        private string GenerateTempFactViewAttributesWithPlaceholders(int numberOfTabs = 0)
        {
            string insertBI4Placeholder = string.Empty;

            insertBI4Placeholder += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                _viewColumnsPlaceholderBegin + "\n" +
                GenerateTempFactViewAttributes(numberOfTabs) + "\n" +
                string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                _viewColumnsPlaceholderEnd + "\n";

            return insertBI4Placeholder;
        }
        #endregion

        #region Place Holders
        /// <summary>
        /// Insert column list wrapped in its markers, laid out like the temp table columns: each
        /// marker on its own line at numberOfTabs, with the columns between them.
        /// </summary>
        private string GenerateTableColumnsWithPlaceholders(int numberOfTabs = 0)
        {
            string insertBI4Placeholder = string.Empty;

            insertBI4Placeholder += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                _loadInsertIntoPlaceholderBegin + "\n" +
                GenerateColumns(numberOfTabs, false, false) + "\n" +
                string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                _loadInsertIntoPlaceholderEnd + "\n";

            return insertBI4Placeholder;
        }
        /// <summary>
        /// Select list of the INSERT wrapped in its markers. The nested global dimension markers
        /// come from GenerateInsertSelectAttributes, so they appear inside this pair.
        /// </summary>
        private string GenerateInsertSelectAttributesWithPlaceholders(int numberOfTabs = 0)
        {
            string insertBI4Placeholder = string.Empty;

            insertBI4Placeholder += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                _loadInsertSelectPlaceholderBegin + "\n" +
                GenerateInsertSelectAttributes(numberOfTabs) + "\n" +
                string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                _loadInsertSelectPlaceholderEnd + "\n";

            return insertBI4Placeholder;
        }
        #endregion

        #region Generate Methods
        /// <summary>
        /// Writes the main stage table followed by one join per relation of every other stage
        /// table; returns an empty string when the stage has no tables, in which case even the join
        /// markers are omitted.
        /// </summary>
        internal string GenerateTableRelations(int numberOfTabs = 0, bool wrapPlaceholders = false)
        {
            // Requires Parent to be a FactObjectCore. The cast uses as, so any other type leaves
            // fact null, and fact.Stage on the next line then throws.
            FactObjectCore fact = Parent as FactObjectCore;

            string insertBI4Placeholder = string.Empty;

            if (fact.Stage.Tables.Any() == true)
            {
                string pad = string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());

                // The begin marker is written without a trailing newline. The newline written just
                // after it then starts the main table's line.
                if (wrapPlaceholders == true)
                    insertBI4Placeholder += pad + _viewJoinPlaceholderBegin;

                insertBI4Placeholder += Environment.NewLine + pad;
                // The main table opens the FROM list with no join keyword, as its full table name
                // followed by its quoted alias. Every later table is appended as a join line below
                // it.
                insertBI4Placeholder += fact.Stage.MainTable.FullTableName() + " " + fact.Stage.MainTable.TableAliasQ();

                // The main table is excluded because it opens the FROM list; tables with null
                // TableRelations add nothing.
                foreach (StageTableObject table in fact.Stage.Tables.Where(x => x != fact.Stage.MainTable))
                {
                    if (table.TableRelations == null)
                        continue;

                    foreach (StageTableRelation<ISqlTable, StageColumnObject> relation in table.TableRelations)
                    {
                        // One line per relation: a newline, the pad, then the JoinType's enum
                        // description as the join keyword. A table with several relations is
                        // therefore written once per relation, each time with the same alias.
                        insertBI4Placeholder += "\n" + pad + relation.JoinType.GetEnumDescription() + " ";
                        insertBI4Placeholder += table.FullTableName() + " " + table.TableAliasQ();

                        // Cross joins take no ON clause; every other join type gets one.
                        if (relation.JoinType == JoinType.Cross) { }
                        else
                        {
                            insertBI4Placeholder += " ON ";

                            // i counts conditions already written so AND is put only between them;
                            // a non-cross relation with no conditions leaves a bare ON and invalid
                            // SQL.
                            int i = 0;
                            // Conditions are written in a fixed order: related-field, fixed-field,
                            // related-fixed, fixed-string and related-string, then DataSourceID
                            // and CompanyID. All of them share the counter i. For example, one
                            // related-field and one fixed-field entry give "<alias>.<col> =
                            // <related alias>.<col> AND <alias>.<col> = <RelationColumnName>".
                            if (relation.RelatedFieldRelationships != null)
                            {
                                foreach (var colRel in relation.RelatedFieldRelationships)
                                {
                                    if (i > 0)
                                        insertBI4Placeholder += " AND ";

                                    // Related-field conditions compare a stage column of the
                                    // joined table with a stage column of the related table, both
                                    // qualified by their aliases, with the names quoted by
                                    // StageNameQ.
                                    insertBI4Placeholder += table.TableAliasQ() + "." + colRel.Column.StageNameQ() + " = " +
                                        relation.RelatedTable.TableAliasQ() + "." + colRel.RelationColumn.StageNameQ();
                                    i++;
                                }
                            }

                            if (relation.FixedFieldRelationships != null)
                            {
                                foreach (var colRel in relation.FixedFieldRelationships)
                                {
                                    if (i > 0)
                                        insertBI4Placeholder += " AND ";

                                    // Fixed relationships compare against RelationColumnName
                                    // inserted as-is, without quoting.
                                    insertBI4Placeholder += table.TableAliasQ() + "." + colRel.Column.StageNameQ() + " = " +
                                        colRel.RelationColumnName;
                                    i++;
                                }
                            }
                            if (relation.RelatedFixedFieldRelationships != null)
                            {
                                foreach (var colRel in relation.RelatedFixedFieldRelationships)
                                {
                                    if (i > 0)
                                        insertBI4Placeholder += " AND ";

                                    // Related-fixed relationships place ColumnName raw on the
                                    // left-hand side.
                                    insertBI4Placeholder += colRel.ColumnName + " = " +
                                        relation.RelatedTable.TableAliasQ() + "." + colRel.RelationColumn.StageNameQ();
                                    i++;
                                }
                            }
                            if (relation.FixedStringFieldRelationships != null)
                            {
                                foreach (var colRel in relation.FixedStringFieldRelationships)
                                {
                                    if (i > 0)
                                        insertBI4Placeholder += " AND ";

                                    // Fixed-string conditions also append RelationColumnName
                                    // without any quoting. Whatever text it holds, including any
                                    // string delimiters a literal needs, becomes the right-hand
                                    // side.
                                    insertBI4Placeholder += table.TableAliasQ() + "." + colRel.Column.StageNameQ() + " = " +
                                        colRel.RelationColumnName;
                                    i++;
                                }
                            }
                            if (relation.RelatedStringFieldRelationships != null)
                            {
                                foreach (var colRel in relation.RelatedStringFieldRelationships)
                                {
                                    if (i > 0)
                                        insertBI4Placeholder += " AND ";

                                    // Mirrors the related-fixed case: ColumnName goes on the left
                                    // exactly as stored, and the related table's qualified stage
                                    // column goes on the right.
                                    insertBI4Placeholder += colRel.ColumnName + " = " +
                                        relation.RelatedTable.TableAliasQ() + "." + colRel.RelationColumn.StageNameQ();
                                    i++;
                                }
                            }

                            // The DataSourceID condition is added only when both tables have that
                            // column, so the flag alone cannot break the join.
                            if (relation.UseDataSource)
                            {
                                // Both lookups pass false through to GetColumnByName. A null
                                // result from either lookup skips the condition without changing
                                // i.
                                var targetCol = table.GetColumnByName("DataSourceID", false);
                                var relatedCol = relation.RelatedTable.GetColumnByName("DataSourceID", false);
                                if (targetCol != null && relatedCol != null)
                                {
                                    if (i > 0)
                                        insertBI4Placeholder += " AND ";
                                    // The joined table's alias is passed first and the related
                                    // table's alias second. This order differs from
                                    // GenerateDimRelations, where the fact view alias comes first.
                                    insertBI4Placeholder += AddDataSourceIdCondition(table.TableAliasQ(), relation.RelatedTable.TableAliasQ());
                                    i++;
                                }
                            }

                            // Same rule as DataSourceID: both tables must have CompanyID.
                            if (relation.UseCompany)
                            {
                                var targetCol = table.GetColumnByName("CompanyID", false);
                                var relatedCol = relation.RelatedTable.GetColumnByName("CompanyID", false);
                                if (targetCol != null && relatedCol != null)
                                {
                                    if (i > 0)
                                        insertBI4Placeholder += " AND ";
                                    insertBI4Placeholder += AddCompanyIdCondition(table.TableAliasQ(), relation.RelatedTable.TableAliasQ());
                                    i++;
                                }
                            }
                        }
                    }
                }

                if (wrapPlaceholders == true)
                    insertBI4Placeholder += Environment.NewLine + pad + _viewJoinPlaceholderEnd;
            }

            return insertBI4Placeholder;
        }

        /// <summary>
        /// Dimension relations section
        /// </summary>
        private string GenerateDimRelationsWithPlaceholders(int numberOfTabs = 0)
        {
            // No newline follows the begin marker, because GenerateDimRelations always starts with
            // one, either before its first join or before the global dimension begin marker.
            // Nothing follows the end marker, so it closes the INSERT statement text.
            string insertBI4Placeholder = string.Empty;

            insertBI4Placeholder += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                _loadInsertJoinPlaceholderBegin +
                GenerateDimRelations(numberOfTabs) + "\n" +
                string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                _loadInsertJoinPlaceholderEnd;

            return insertBI4Placeholder;
        }

        /// <summary>
        /// Lists the temp table's select expressions, first one indented and the rest on new lines
        /// with a leading comma, e.g. "\t\tA\n\t\t, B".
        /// </summary>
        private string GenerateTempFactViewAttributes(int numberOfTabs = 0)
        {
            string insertBI4Placeholder = string.Empty;
            int i = 0;
            // Each Expression is written exactly as stored. SELECT INTO requires every result
            // column to be named, so each expression has to supply its own name.
            foreach (var col in ((FactObjectCore)Parent).DwhViewColumns)
            {
                // StageTimestamp is kept only for incremental loads, where the timestamp filter
                // needs it.
                if (col.ColumnName == "StageTimestamp" && ((FactObjectCore)Parent).UseIncremental == false)
                    continue;

                // i counts only the columns actually written, so a skipped StageTimestamp never
                // leaves a dangling or leading comma.
                if (i > 0)
                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + ", ";
                else
                    insertBI4Placeholder += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());

                i++;

                insertBI4Placeholder += col.Expression;
            }

            return insertBI4Placeholder;
        }

        /// <summary>
        /// Always starts with WHERE 1 = 1 so each generated condition can begin with AND, and so an
        /// empty condition list still gives valid SQL.
        /// </summary>
        private string GenerateTempFactViewWhereConditions(int numberOfTabs = 0, bool wrapPlaceholders = false)
        {
            // Math.Abs keeps the WHERE indent non-negative; with 3 tabs WHERE gets 2, but 0 tabs
            // would also give 1.
            string insertBI4Placeholder = string.Concat(Enumerable.Repeat("\t", Math.Abs(numberOfTabs - 1)).ToArray()) + "WHERE\n";
            // Example with numberOfTabs 3: two tabs and WHERE, a newline, then three tabs and 1 =
            // 1. Each generated condition follows on its own line at three tabs.
            insertBI4Placeholder += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + @"1 = 1";

            // The begin marker goes after 1 = 1 and the end marker after the conditions.
            // Regeneration can therefore replace the conditions while WHERE 1 = 1 stays fixed.
            if (wrapPlaceholders == true)
                insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                    this._viewWherePlaceholderBegin;

            // Every piece returned here begins with a newline, so the conditions land on separate
            // lines after the begin marker, or directly after 1 = 1 when no markers are written.
            insertBI4Placeholder += GenerateFactWhereConditions(numberOfTabs);

            if (wrapPlaceholders == true)
                insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                    this._viewWherePlaceholderEnd;

            return insertBI4Placeholder;
        }

        /// <summary>
        /// Returns the incremental timestamp filter followed by each user condition prefixed with
        /// AND; an empty result leaves only 1 = 1.
        /// </summary>
        private string GenerateFactWhereConditions(int numberOfTabs = 0)
        {
            string insertBI4Placeholder = string.Empty;

            // Fact is dereferenced here before the null check below.
            if (Fact.UseIncremental)
                insertBI4Placeholder += GenerateTimeStampCondition(numberOfTabs);

            // Each user condition is written verbatim on its own line after AND, e.g. conditions X
            // and Y give a newline, the tabs and AND X, then a newline, the tabs and AND Y. The
            // timestamp filter, when present, comes before them.
            if (Fact != null && Fact.WhereConditions != null && Fact.WhereConditions.Count > 0)
            {
                foreach (DwhWhereConditionObject wc in Fact.WhereConditions)
                {
                    insertBI4Placeholder += Environment.NewLine + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + "AND ";
                    insertBI4Placeholder += wc.Expression;
                }
            }

            return insertBI4Placeholder;
        }

        /// <summary>
        /// Select list of the INSERT; global dimension columns follow in their own marker pair so
        /// they can be regenerated separately.
        /// </summary>
        private string GenerateInsertSelectAttributes(int numberOfTabs = 0)
        {
            string insertBI4Placeholder = string.Empty;
            int i = 0;

            // Parent is read here without a cast, unlike the StageTimestamp test below, which
            // casts it to FactObjectCore.
            foreach (var col in Parent.DwhInsertSelectColumns)
            {
                // Must skip StageTimestamp under the same rule as the temp table columns, or the
                // select would reference a column the temp table lacks.
                if (col.ColumnName == "StageTimestamp" && ((FactObjectCore)Parent).UseIncremental == false)
                    continue;

                if (i > 0)
                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + ", ";
                else
                    insertBI4Placeholder += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());

                i++;

                insertBI4Placeholder += col.Expression;
            }

            // The global dimension begin and end markers are written even when there are no global
            // columns, so the section exists and can be regenerated later.
            insertBI4Placeholder += Environment.NewLine + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                    _globalDimBegin;

            // i carries over from the first loop, so a global column after ordinary ones gets a
            // leading comma.
            foreach (var col in Fact.DwhGlobalDimInsertSelectColumns)
            {
                if (i > 0)
                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + ", ";
                else
                    insertBI4Placeholder += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());

                i++;

                insertBI4Placeholder += col.Expression;
            }

            // The end marker closes the global columns. The outer wrapper then adds a newline and
            // its own end marker after it.
            insertBI4Placeholder += Environment.NewLine + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        _globalDimEnd;

            return insertBI4Placeholder;
        }

        /// <summary>
        /// Emits one join per deployed dimension for either the multidimensional model (FactObject)
        /// or the tabular model, then the global dimension joins inside their own markers.
        /// </summary>
        private string GenerateDimRelations(int numberOfTabs = 0)
        {
            string insertBI4Placeholder = string.Empty;

            // An exact type test: a subclass of FactObject takes the tabular branch and fails its
            // cast.
            if (Parent.GetType() == typeof(FactObject))
            {
                // factObject.Parent must be a MeasureGroupObject, and the cast throws
                // InvalidCastException for any other type.
                var factObject = (FactObject)Parent;
                var measureGroupObject = (MeasureGroupObject)factObject.Parent;

                #region Dimensions from field
                // Each deployed dimension gives one line: the join keyword, the dimension's DWH
                // schema, its bracketed table name and an alias. Cross joins stop there. All other
                // joins get an ON clause whose fact side is the temp table column named by
                // GenerateFactViewColumnName.
                foreach (CubeDimensionObjectFromField cubeDimension in measureGroupObject.DimensionActionItemsFromField.Where(x => x.Deploy == true))
                {
                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    // Field dimensions take their alias from GenerateDimTableAliasQ. The
                    // other-column, union and relation dimensions below use the bracketed BI4Name
                    // instead, so the aliases differ by collection.
                    var dwhAlias = cubeDimension.GenerateDimTableAliasQ();

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.FactDimensionRelation.JoinType.GetEnumDescription() + " ";
                    insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    // Example of a non-date row: the join keyword, then <Schema>.[<DWHTableName>]
                    // <alias> ON [<ViewName>].[<fact view column>] = <alias>.<quoted stage column
                    // name>. Replace removes every space from the quoted stage column name, so a
                    // stage column with spaces is matched to a dimension column whose name has
                    // none.
                    if (cubeDimension.FactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";
                        // Date dimensions join on their [Date] column instead of a column named
                        // after the stage column.
                        if (cubeDimension.DimensionObject.AnalyticalObjectId == "Date")
                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(cubeDimension.StageColumn) + "] = " + dwhAlias + ".[Date]";
                        else
                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(cubeDimension.StageColumn) + "] = " + dwhAlias + "." + cubeDimension.StageColumn.NameQ().Replace(" ", "");

                        // Date and Time dimensions get no data source or company conditions.
                        if (cubeDimension.DimensionObject.AnalyticalObjectId != "Date" && cubeDimension.DimensionObject.AnalyticalObjectId != "Time")
                            insertBI4Placeholder += AddDataSourceCompanyRelations(factObject, cubeDimension, ViewNameQ);
                    }
                }
                #endregion

                #region Dimensions from other column
                // Only this collection is null-checked; the other dimension collections are
                // assumed non-null.
                if (measureGroupObject.DimensionActionItemsFromOtherColumn != null)
                    foreach (CubeDimensionObjectFromOtherColumn cubeDimension in
                        measureGroupObject.DimensionActionItemsFromOtherColumn
                            .Where(x => x.Deploy == true && x.DimensionObject != null && x.DimensionObject.CustomizationType != CustomizationType.CustomDimFromOtherColumn))
                    {
                        var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                        // Only dimensions that are deployed, have a DimensionObject and are not of
                        // CustomizationType CustomDimFromOtherColumn reach this point. The join
                        // and ON layout then matches the field dimensions, including the Date and
                        // Time rules.
                        var dwhAlias = "[" + cubeDimension.BI4Name + "]";

                        insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                            cubeDimension.FactDimensionRelation.JoinType.GetEnumDescription() + " ";
                        insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                        if (cubeDimension.FactDimensionRelation.JoinType == JoinType.Cross) { }
                        else
                        {
                            insertBI4Placeholder += " ON ";
                            if (cubeDimension.DimensionObject.AnalyticalObjectId == "Date")
                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(cubeDimension.StageColumn) + "] = " + dwhAlias + ".[Date]";
                            else
                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(cubeDimension.StageColumn) + "] = " + dwhAlias + "." + cubeDimension.StageColumn.NameQ().Replace(" ", "");

                            if (cubeDimension.DimensionObject.AnalyticalObjectId != "Date" && cubeDimension.DimensionObject.AnalyticalObjectId != "Time")
                                insertBI4Placeholder += AddDataSourceCompanyRelations(factObject, cubeDimension, ViewNameQ);
                        }
                    }
                #endregion

                #region Dimensions from option field
                // Option field dimensions always join on their stage column. They have no Date
                // special case and never get data source or company conditions.
                foreach (CubeDimensionObjectFromOptionField cubeDimension in measureGroupObject.DimensionActionItemsFromOptionField.Where(x => x.Deploy == true))
                {
                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    var dwhAlias = cubeDimension.GenerateDimTableAliasQ();

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.FactDimensionRelation.JoinType.GetEnumDescription() + " ";
                    insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    if (cubeDimension.FactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";
                        insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(cubeDimension.StageColumn) + "] = " + dwhAlias + "." + cubeDimension.StageColumn.NameQ().Replace(" ", "");
                    }
                }
                #endregion

                #region Dimensions from tables union
                // Union dimensions build ON from relationship lists in the order related-field,
                // related-fixed, then fixed-field. This order differs from the stage relations in
                // GenerateTableRelations.
                foreach (CubeDimensionObjectFromTablesUnion cubeDimension in measureGroupObject.DimensionActionItemsFromTablesUnion.Where(x => x.Deploy == true))
                {
                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    var dwhAlias = "[" + cubeDimension.BI4Name + "]";

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.FactDimensionRelation.JoinType.GetEnumDescription() + " ";

                    insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    if (cubeDimension.FactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";

                        int i = 0;
                        if (cubeDimension.FactDimensionRelation.RelatedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.RelatedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                // The fact side is the bracketed GenerateFactViewColumnName result
                                // for the column's ValueMember, qualified by ViewNameQ. The
                                // dimension side is RelationColumnName in brackets under the
                                // dimension alias.
                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + dwhAlias + ".[" + colRel.RelationColumnName + "]";
                                i++;
                            }
                        }


                        if (cubeDimension.FactDimensionRelation.RelatedFixedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.RelatedFixedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += colRel.ColumnName + " = " + dwhAlias + ".[" + colRel.RelationColumnName + "]";
                                i++;
                            }
                        }
                        if (cubeDimension.FactDimensionRelation.FixedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.FixedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " +  colRel.RelationColumnName;
                                i++;
                            }
                        }
                        // Appended after the conditions for every non-cross union dimension, with
                        // no Date or Time exclusion. No AND is written here before its text, even
                        // when i is above 0.
                        insertBI4Placeholder += AddDataSourceCompanyRelations(factObject, cubeDimension, ViewNameQ);
                    }
                }
                #endregion

                #region Dimensions from relation
                // Relation dimensions use the same three condition lists in the same order as
                // union dimensions. They always end with AddDataSourceCompanyRelations.
                foreach (CubeDimensionObjectFromRelation cubeDimension in measureGroupObject.DimensionActionItemsFromRelation.Where(x => x.Deploy == true))
                {
                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    var dwhAlias = "[" + cubeDimension.BI4Name + "]";

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.FactDimensionRelation.JoinType.GetEnumDescription() + " ";

                    insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    if (cubeDimension.FactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";
                        int i = 0;
                        if (cubeDimension.FactDimensionRelation.RelatedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.RelatedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + dwhAlias + ".[" + colRel.RelationColumnName + "]";
                                i++;
                            }
                        }

                        if (cubeDimension.FactDimensionRelation.RelatedFixedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.RelatedFixedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += colRel.ColumnName + " = " + dwhAlias + ".[" + colRel.RelationColumnName + "]";
                                i++;
                            }
                        }
                        if (cubeDimension.FactDimensionRelation.FixedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.FixedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + colRel.RelationColumnName;
                                i++;
                            }
                        }

                        insertBI4Placeholder += AddDataSourceCompanyRelations(factObject, cubeDimension, ViewNameQ);
                    }
                }
                #endregion

                #region Dimensions custom
                foreach (CubeDimensionObjectCustom cubeDimension in measureGroupObject.DimensionActionItemsCustom.Where(x => x.Deploy == true))
                {
                    // Stays empty unless the help table case below sets it. While it is empty, the
                    // join uses the dimension's own schema and table name.
                    var dwhTableName = string.Empty;
                    // A standard global dimension without a matching global cube dimension joins
                    // to a help table named by data source version; -1 is used when that version
                    // cannot be reached.
                    if (cubeDimension.DimensionObject != null && cubeDimension.DimensionObject.CustomizationType == CustomizationType.StandardGlobalDim)
                    {
                        var exist = measureGroupObject.GlobalCubeDimensions.GetCubeDimGlobalDimByParentDimensionId(cubeDimension.CubeDimension.DimensionID);
                        if (exist == null)
                        {
                            var dataSourceVersion = measureGroupObject.ParentCubeObject == null || measureGroupObject.ParentCubeObject.Parent == null ||
                                measureGroupObject.ParentCubeObject.Parent.CustomizationDataSource == null || measureGroupObject.ParentCubeObject.Parent.CustomizationDataSource.MetadataDataSource == null
                                ? -1D : measureGroupObject.ParentCubeObject.Parent.CustomizationDataSource.MetadataDataSource.DataSorceVersionDouble;
                            exist = new CubeDimensionObjectGlobalDim(dataSourceVersion);
                            dwhTableName = measureGroupObject.GlobalCubeDimensions.GetHelpTableName(dataSourceVersion);
                        }
                    }

                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    var dwhAlias = cubeDimension.GenerateDimTableAliasQ();

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.CustomFactDimensionRelation.JoinType.GetEnumDescription() + " ";

                    // A help table name, when set, replaces the dimension's own schema and table.
                    if (!string.IsNullOrEmpty(dwhTableName))
                        insertBI4Placeholder += dwhTableName + " " + dwhAlias;
                    else
                        insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    if (cubeDimension.CustomFactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";
                        int i = 0;
                        // CustomFactDimensionRelation is null-checked here after JoinType was
                        // already read from it above.
                        if (cubeDimension.CustomFactDimensionRelation != null && cubeDimension.CustomFactDimensionRelation.Conditions != null)
                        {
                            // Each condition string is joined by AND, e.g. conditions P and Q give
                            // "P AND Q". The DataSourceID and CompanyID conditions below continue
                            // the same counter, so they also get AND when any condition came
                            // before them.
                            foreach (var condition in cubeDimension.CustomFactDimensionRelation.Conditions)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                // Custom conditions are inserted verbatim.
                                insertBI4Placeholder += condition;
                                i++;
                            }
                        }
                        if (cubeDimension.CustomFactDimensionRelation != null && cubeDimension.CustomFactDimensionRelation.AddDataSourceIdCondition == true)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";
                            // Custom dimensions pass the fact view alias first and the dimension
                            // alias second, which is the same order the global dimension joins
                            // use.
                            insertBI4Placeholder += AddDataSourceIdCondition(ViewNameQ, dwhAlias);
                            i++;
                        }
                        if (cubeDimension.CustomFactDimensionRelation != null && cubeDimension.CustomFactDimensionRelation.AddCompanyIdCondition == true)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";
                            insertBI4Placeholder += AddCompanyIdCondition(ViewNameQ, dwhAlias);
                            i++;
                        }
                    }
                }
                #endregion
            }
            else
            {
                // Tabular models. Parent must be a Tabular.FactObject and its Parent a
                // Tabular.TabularMeasureGroupObject; either cast throws for any other type.
                // Tabular dimensions all use the bracketed BI4Name as their alias.
                var factObject = (Tabular.FactObject)Parent;
                var measureGroupObject = (Tabular.TabularMeasureGroupObject)factObject.Parent;

                #region Dimensions from field
                foreach (Tabular.CubeDimensionFromField cubeDimension in measureGroupObject.CubeDimensionsFromField.Where(x => x.Deploy == true))
                {
                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    var dwhAlias = "[" + cubeDimension.BI4Name + "]";

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.FactDimensionRelation.JoinType.GetEnumDescription() + " ";
                    insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    if (cubeDimension.FactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";
                        // The tabular Date test compares DimensionObject.BI4Name, whereas the
                        // multidimensional branch tests AnalyticalObjectId. The Time exclusion
                        // below follows the same rule.
                        if (cubeDimension.DimensionObject.BI4Name == "Date")
                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(cubeDimension.StageColumn) + "] = " + dwhAlias + ".[Date]";
                        else
                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(cubeDimension.StageColumn) + "] = " + dwhAlias + "." + cubeDimension.StageColumn.NameQ().Replace(" ", "");

                        if (cubeDimension.DimensionObject.BI4Name != "Date" && cubeDimension.DimensionObject.BI4Name != "Time")
                            insertBI4Placeholder += AddDataSourceCompanyRelations(factObject, cubeDimension, ViewNameQ);
                    }
                }
                #endregion

                #region Dimensions from other column
                // Only dimensions that are deployed, have a DimensionObject and are not
                // BI4DimFromOtherColumn are joined. Unlike the multidimensional branch, the
                // collection itself is read without a null check.
                foreach (Tabular.CubeDimensionFromOtherColumn cubeDimension in measureGroupObject.CubeDimensionsFromOtherColumn
                        .Where(x => x.Deploy == true && x.DimensionObject != null && x.DimensionObject.CustomizationType != Tabular.CustObjType.BI4DimFromOtherColumn))
                {
                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    var dwhAlias = "[" + cubeDimension.BI4Name + "]";

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.FactDimensionRelation.JoinType.GetEnumDescription() + " ";
                    insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    if (cubeDimension.FactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";
                        if (cubeDimension.DimensionObject.BI4Name == "Date")
                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(cubeDimension.StageColumn) + "] = " + dwhAlias + ".[Date]";
                        else
                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(cubeDimension.StageColumn) + "] = " + dwhAlias + "." + cubeDimension.StageColumn.NameQ().Replace(" ", "");

                        if (cubeDimension.DimensionObject.BI4Name != "Date" && cubeDimension.DimensionObject.BI4Name != "Time")
                            insertBI4Placeholder += AddDataSourceCompanyRelations(factObject, cubeDimension, ViewNameQ);
                    }
                }
                #endregion

                #region Dimensions from option field
                // Tabular option field dimensions use related-field relationships only. Every
                // condition puts the dimension's StageColumn on the fact side rather than
                // colRel.Column, so only RelationColumnName changes from one condition to the
                // next.
                foreach (Tabular.CubeDimensionFromOptionField cubeDimension in measureGroupObject.CubeDimensionsFromOptionField.Where(x => x.Deploy == true))
                {
                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    var dwhAlias = "[" + cubeDimension.BI4Name + "]";

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.FactDimensionRelation.JoinType.GetEnumDescription() + " ";
                    insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    if (cubeDimension.FactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";
                        int i = 0;
                        if (cubeDimension.FactDimensionRelation.RelatedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.RelatedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(cubeDimension.StageColumn) + "] = " + dwhAlias + ".[" + colRel.RelationColumnName + "]";
                                i++;
                            }
                        }
                    }
                }
                #endregion

                #region Dimensions from tables union
                // Same condition lists and order as the multidimensional union dimensions. Each
                // non-cross join ends with AddDataSourceCompanyRelations.
                foreach (Tabular.CubeDimensionFromTablesUnion cubeDimension in measureGroupObject.CubeDimensionsFromTablesUnion.Where(x => x.Deploy == true))
                {
                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    var dwhAlias = "[" + cubeDimension.BI4Name + "]";

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.FactDimensionRelation.JoinType.GetEnumDescription() + " ";

                    insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    if (cubeDimension.FactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";

                        int i = 0;
                        if (cubeDimension.FactDimensionRelation.RelatedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.RelatedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + dwhAlias + ".[" + colRel.RelationColumnName + "]";
                                i++;
                            }
                        }
                        if (cubeDimension.FactDimensionRelation.RelatedFixedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.RelatedFixedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += colRel.ColumnName + " = " + dwhAlias + ".[" + colRel.RelationColumnName + "]";
                                i++;
                            }
                        }
                        if (cubeDimension.FactDimensionRelation.FixedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.FixedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + colRel.RelationColumnName;
                                i++;
                            }
                        }
                        insertBI4Placeholder += AddDataSourceCompanyRelations(factObject, cubeDimension, ViewNameQ);
                    }
                }
                #endregion

                #region Dimensions from table
                // Table dimensions have five relationship kinds, written in the order
                // related-field, related-fixed, fixed-field, related-string, fixed-string.
                // Example: a related-field entry with ConditionOperator >= gives
                // [<ViewName>].[<col>] >= <alias>.[<RelationColumnName>].
                foreach (Tabular.CubeDimensionFromTable cubeDimension in measureGroupObject.CubeDimensionsFromTable.Where(x => x.Deploy == true))
                {
                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    var dwhAlias = "[" + cubeDimension.BI4Name + "]";

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.FactDimensionRelation.JoinType.GetEnumDescription() + " ";

                    insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    if (cubeDimension.FactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";

                        int i = 0;
                        if (cubeDimension.FactDimensionRelation.RelatedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.RelatedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                // Tabular table dimensions use each relationship's
                                // ConditionOperator instead of always =.
                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] " + colRel.ConditionOperator + " " + dwhAlias + ".[" + colRel.RelationColumnName + "]";
                                i++;
                            }
                        }
                        if (cubeDimension.FactDimensionRelation.RelatedFixedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.RelatedFixedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += colRel.ColumnName + " " + colRel.ConditionOperator + " " + dwhAlias + ".[" + colRel.RelationColumnName + "]";
                                i++;
                            }
                        }
                        if (cubeDimension.FactDimensionRelation.FixedFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.FixedFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] " + colRel.ConditionOperator + " " + colRel.RelationColumnName;
                                i++;
                            }
                        }
                        if (cubeDimension.FactDimensionRelation.RelatedStringFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.RelatedStringFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += colRel.ColumnName + " " + colRel.ConditionOperator + " " + dwhAlias + ".[" + colRel.RelationColumnName + "]";
                                i++;
                            }
                        }
                        if (cubeDimension.FactDimensionRelation.FixedStringFieldRelationships != null)
                        {
                            foreach (var colRel in cubeDimension.FactDimensionRelation.FixedStringFieldRelationships)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] " + colRel.ConditionOperator + " " + colRel.RelationColumnName;
                                i++;
                            }
                        }
                        insertBI4Placeholder += AddDataSourceCompanyRelations(factObject, cubeDimension, ViewNameQ);
                    }
                }
                #endregion

                #region Dimensions custom
                // Tabular custom dimensions work like the multidimensional ones, except that there
                // is no help table substitution: the dimension's schema and table name are always
                // used.
                foreach (Tabular.CubeDimensionCustom cubeDimension in measureGroupObject.CubeDimensionsCustom.Where(x => x.Deploy == true))
                {
                    var dwhDimension = cubeDimension.DimensionObject.DwhDimensionObject;
                    var dwhAlias = "[" + cubeDimension.BI4Name + "]";

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        cubeDimension.CustomFactDimensionRelation.JoinType.GetEnumDescription() + " ";

                    insertBI4Placeholder += dwhDimension.Schema + ".[" + dwhDimension.DWHTableName + "] " + dwhAlias;
                    if (cubeDimension.CustomFactDimensionRelation.JoinType == JoinType.Cross) { }
                    else
                    {
                        insertBI4Placeholder += " ON ";
                        int i = 0;
                        if (cubeDimension.CustomFactDimensionRelation != null && cubeDimension.CustomFactDimensionRelation.Conditions != null)
                        {
                            foreach (var condition in cubeDimension.CustomFactDimensionRelation.Conditions)
                            {
                                if (i > 0)
                                    insertBI4Placeholder += " AND ";

                                insertBI4Placeholder += condition;
                                i++;
                            }
                        }
                        if (cubeDimension.CustomFactDimensionRelation != null && cubeDimension.CustomFactDimensionRelation.AddDataSourceIdCondition == true)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";
                            insertBI4Placeholder += AddDataSourceIdCondition(ViewNameQ, dwhAlias);
                            i++;
                        }
                        if (cubeDimension.CustomFactDimensionRelation != null && cubeDimension.CustomFactDimensionRelation.AddCompanyIdCondition == true)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";
                            insertBI4Placeholder += AddCompanyIdCondition(ViewNameQ, dwhAlias);
                            i++;
                        }
                    }
                }
                #endregion
            }

            // Opens the global dimension section. Whatever the loops above wrote, this marker and
            // the end marker are always emitted.
            insertBI4Placeholder += Environment.NewLine + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                    _globalDimBegin;

            // Global dimensions are joined even when the dimension loops above added nothing,
            // always with a DataSourceID condition and with CompanyID only when the fact uses it.
            if (Fact.Parent.GlobalCubeDimensions != null)
            {
                // Upper relations are written first and lower relations after them. In each
                // relation the conditions come in the order related-field, related-fixed,
                // related-string, fixed-field, fixed-string, then DataSourceID and the optional
                // CompanyID.
                MeasureGroupGlobalCubeDimensionsCore cubeDims = Fact.Parent.GlobalCubeDimensions;

                foreach (GlobalDimRelation rel in cubeDims.FactDimensionRelationsUpper)
                {
                    // The AND counter restarts for each relation, so each ON clause gets its own
                    // separators.
                    int i = 0;

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        rel.JoinType.GetEnumDescription() + " ";

                    // Global relations always write ON, so a cross join type here would still get
                    // an ON clause.
                    insertBI4Placeholder += rel.RelationSchema + ".[" + rel.RelationTable + "] [" + rel.RelationAlias + "] ON ";

                    if (rel.RelatedFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnItem, DwhColumnObject> colRel in rel.RelatedFieldRelationships)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";

                            // In conditions the relation alias is written exactly as stored, while
                            // on the join line it is wrapped in brackets. Both forms refer to the
                            // same alias only when RelationAlias needs no quoting.
                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + rel.RelationAlias + ".[" + colRel.RelationColumnName + "]";
                            i++;
                        }
                    }
                    if (rel.RelatedFixedFieldRelationships != null)
                    {
                        foreach (var colRel in rel.RelatedFixedFieldRelationships)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";

                            insertBI4Placeholder += colRel.ColumnName + " = " + rel.RelationAlias + ".[" + colRel.RelationColumnName + "]";
                            i++;
                        }
                    }
                    if (rel.RelatedStringFieldRelationships != null)
                    {
                        foreach (var colRel in rel.RelatedStringFieldRelationships)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";

                            insertBI4Placeholder += colRel.ColumnName + " = " + rel.RelationAlias + ".[" + colRel.RelationColumnName + "]";
                            i++;
                        }
                    }
                    if (rel.FixedFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnItem, double> colRel in rel.FixedFieldRelationships)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";

                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + colRel.RelationColumnName;
                            i++;
                        }
                    }
                    if (rel.FixedStringFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnItem, string> colRel in rel.FixedStringFieldRelationships)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";

                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + colRel.RelationColumnName;
                            i++;
                        }
                    }
                    // The DataSourceID condition is added to every global join. Because of this,
                    // an ON clause is never left empty, even when a relation has no relationship
                    // entries.
                    if (i > 0)
                        insertBI4Placeholder += " AND ";
                    insertBI4Placeholder += AddDataSourceIdCondition(ViewNameQ, rel.RelationAlias);
                    i++;

                    // CompanyID is added only when the fact is set to use it. It does not check
                    // whether either table has such a column, unlike GenerateTableRelations.
                    if (Fact.UseCompanyID)
                    {
                        if (i > 0)
                            insertBI4Placeholder += " AND ";
                        insertBI4Placeholder += AddCompanyIdCondition(ViewNameQ, rel.RelationAlias);
                        i++;
                    }
                }

                // A blank line separates the upper global joins from the lower ones.
                if (cubeDims.FactDimensionRelationsUpper.Count > 0)
                    insertBI4Placeholder += Environment.NewLine;

                // Lower relations are written exactly like the upper ones: the same condition
                // order and the same mandatory DataSourceID.
                foreach (GlobalDimRelation rel in cubeDims.FactDimensionRelationsLower)
                {
                    int i = 0;

                    insertBI4Placeholder += "\n" + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                        rel.JoinType.GetEnumDescription() + " ";

                    insertBI4Placeholder += rel.RelationSchema + ".[" + rel.RelationTable + "] [" + rel.RelationAlias + "] ON ";

                    if (rel.RelatedFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnItem, DwhColumnObject> colRel in rel.RelatedFieldRelationships)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";

                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + rel.RelationAlias + ".[" + colRel.RelationColumnName + "]";
                            i++;
                        }
                    }
                    if (rel.RelatedFixedFieldRelationships != null)
                    {
                        foreach (var colRel in rel.RelatedFixedFieldRelationships)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";

                            insertBI4Placeholder += colRel.ColumnName + " = " + rel.RelationAlias + ".[" + colRel.RelationColumnName + "]";
                            i++;
                        }
                    }
                    if (rel.RelatedStringFieldRelationships != null)
                    {
                        foreach (var colRel in rel.RelatedStringFieldRelationships)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";

                            insertBI4Placeholder += colRel.ColumnName + " = " + rel.RelationAlias + ".[" + colRel.RelationColumnName + "]";
                            i++;
                        }
                    }
                    if (rel.FixedFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnItem, double> colRel in rel.FixedFieldRelationships)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";

                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + colRel.RelationColumnName;
                            i++;
                        }
                    }
                    if (rel.FixedStringFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnItem, string> colRel in rel.FixedStringFieldRelationships)
                        {
                            if (i > 0)
                                insertBI4Placeholder += " AND ";

                            insertBI4Placeholder += ViewNameQ + ".[" + Utils.GenerateFactViewColumnName(colRel.Column.ValueMember) + "] = " + colRel.RelationColumnName;
                            i++;
                        }
                    }
                    if (i > 0)
                        insertBI4Placeholder += " AND ";
                    insertBI4Placeholder += AddDataSourceIdCondition(ViewNameQ, rel.RelationAlias);
                    i++;

                    if (Fact.UseCompanyID)
                    {
                        if (i > 0)
                            insertBI4Placeholder += " AND ";
                        insertBI4Placeholder += AddCompanyIdCondition(ViewNameQ, rel.RelationAlias);
                        i++;
                    }
                }
            }

            // Closes the global dimension section, which is the last text of the join region.
            insertBI4Placeholder += Environment.NewLine + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                    _globalDimEnd;


            return insertBI4Placeholder;
        }

        /// <summary>
        /// Returns the incremental filter on the stage StageTimestamp column, or an empty string
        /// when the fact has no such column, so the load then takes every row.
        /// </summary>
        private string GenerateTimeStampCondition(int numberOfTabs = 0)
        {
            string insertBI4Placeholder = string.Empty;

            // The column is found by name in Parent.DwhColumns. The filter qualifies the stage
            // column with its own stage table's alias, because it runs inside the staging SELECT,
            // where only the stage tables are in scope.
            DwhColumnObject col = Parent.DwhColumns.FirstOrDefault(x => x.ColumnName == "StageTimestamp");

            if (col != null)
            {
                // Example: a newline, the tabs, then " AND <stage alias>.<stage column> >
                // @MaxTimestamp". The space before AND is part of the literal. The strict >
                // excludes rows whose timestamp equals the stored mark.
                insertBI4Placeholder = Environment.NewLine + string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) +
                    " AND " + col.StageColumn.Parent.TableAliasQ() + "." + col.StageColumn.NameQ() + " > @MaxTimestamp";
            }

            return insertBI4Placeholder;
        }
        #endregion
    }
}
