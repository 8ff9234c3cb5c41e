/*
 * Builds the SQL script for a stored procedure that empties one fact table, returns the deleted
 * row count in @DeletedRowCount and a text summary in @Output, and logs the run through
 * setup.LogExecution. GenerateTemplate sets the procedure text with two tokens and registers
 * delegates that supply the procedure name and the truncate body; the body is wrapped in begin and
 * end marker comments. InsertWizardContentToPlaceholdedSections later finds that marked section in
 * Script and rewrites only its content. The body either truncates the table directly or, for
 * incremental facts, calls setup.TruncateDWTable.
 */
using System;
using System.Linq;
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Truncate for fact
    /// </summary>
    public class FactTruncateScript : DwhScriptBase
    {
        /// <summary>
        /// Both markers are written into the generated script and later searched for by
        /// FindPlaceholdedSection, so their text must stay identical for the section to be found
        /// again.
        /// </summary>
        internal readonly string _truncatePlaceholderBegin = "/*RENVEREX Automatically generated code on TRUNCATE - BEGIN*/";
        internal readonly string _truncatePlaceholderEnd = "/*RENVEREX Automatically generated code on TRUNCATE - END*/";

        public FactTruncateScript(FactObjectCore fact, string schema = "fact") : base(fact, schema) { }

        internal override void GenerateTemplate()
        {
            // The base call runs first, and then Script is overwritten, so this text replaces
            // whatever template the base set.
            base.GenerateTemplate();

            Script =
                "EXEC dbo.DropObject '<BI4ProcedureName>', 'P'" + Environment.NewLine + "GO" + Environment.NewLine + Environment.NewLine +

                "CREATE PROCEDURE <BI4ProcedureName>" + Environment.NewLine +
                "	@DeletedRowCount int = 0 OUTPUT," + Environment.NewLine +
                "	@Output nvarchar(max) = NULL OUTPUT" + Environment.NewLine +
                "AS" + Environment.NewLine +
                Environment.NewLine +
                "	DECLARE @ExecutionStart datetime" + Environment.NewLine +
                "	DECLARE @ExecutionEnd datetime" + Environment.NewLine +
                "	DECLARE @ProcName nvarchar(255)" + Environment.NewLine +
                "	SET @ExecutionStart = GETDATE()" + Environment.NewLine +
                Environment.NewLine +
                "<BI4TruncateTable>" + Environment.NewLine +
                Environment.NewLine +
                "	SET @Output = N'Deleted ' + CAST(@DeletedRowCount AS nvarchar(255)) + ' rows' " + Environment.NewLine +
                "	SET @ExecutionEnd = GETDATE()" + Environment.NewLine +
                "	SET @ProcName = OBJECT_SCHEMA_NAME(@@PROCID)+'.'+OBJECT_NAME(@@PROCID)" + Environment.NewLine +
                "	EXEC setup.LogExecution @ProcName, NULL, @ExecutionStart, @ExecutionEnd, 0, @DeletedRowCount, 0" + Environment.NewLine +
                "GO";

            // parameters
            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureName\>",
                delegate () { return GetProcedureNameQ(); });
            // Values are given as delegates keyed by escaped token patterns, so the body is
            // generated from the fact object's state when the map is applied rather than at
            // registration.
            ScriptTemplateParametersMap.Add(@"\<BI4TruncateTable\>",
                delegate () { return GenerateTruncateTableWithPlaceholders(); });
        }

        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            try
            {
                // From its use here, the array holds the section's start index, its tab depth and
                // the length to cut. Null means the markers were not found, and the method returns
                // false without changing Script.
                int[] placeholderStrurctures = FindPlaceholdedSection(_truncatePlaceholderBegin, _truncatePlaceholderEnd);

                if (placeholderStrurctures != null)
                {
                    // The new content starts on a new line at the section's tab depth and ends
                    // with a newline plus the same tabs, so the end marker keeps its indentation.
                    string newContent = "\n" + GenerateTruncateTable(placeholderStrurctures[1]) + "\n" +
                        string.Concat(Enumerable.Repeat("\t", placeholderStrurctures[1]));

                    // Remove, then Insert at the same index, swaps the old section content for the
                    // new; any exception along the way becomes false.
                    Script = Script.Remove(placeholderStrurctures[0], placeholderStrurctures[2]);
                    Script = Script.Insert(placeholderStrurctures[0], newContent);
                }
                else return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        internal override void GenerateScriptFromBI4Template()
        {
            // GenerateTemplate must run first so the template and its parameter map exist before
            // the base method runs.
            GenerateTemplate();
            base.GenerateScriptFromBI4Template();
        }

        private string GenerateTruncateTableWithPlaceholders()
        {
            int tabNo = 1;
            string truncateContent = string.Empty;

            // With tabNo 1 the result is one tab plus the begin marker, the body indented by one
            // tab, then one tab plus the end marker, each followed by a newline.
            truncateContent += string.Concat(Enumerable.Repeat("\t", tabNo)) + _truncatePlaceholderBegin + Environment.NewLine;
            truncateContent += GenerateTruncateTable(tabNo) + Environment.NewLine;
            truncateContent += string.Concat(Enumerable.Repeat("\t", tabNo)) + _truncatePlaceholderEnd + Environment.NewLine;

            return truncateContent;
        }
        private string GenerateTruncateTable(int numberOfTabs = 0)
        {
            string truncateContent = string.Empty;

            // Non-incremental facts first read the row count from sys.dm_db_partition_stats, where
            // index_id below 2 limits it to the heap or clustered index so each row counts once.
            // The table is then truncated and its entries in setup.DWDeletedRecord are deleted.
            // Parent must be a FactObjectCore, else the cast gives null and this line throws.
            if (!(Parent as FactObjectCore).UseIncremental)
            {
                truncateContent +=
                    string.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "SELECT" + Environment.NewLine +
                    string.Concat(Enumerable.Repeat("\t", numberOfTabs + 1)) + "@DeletedRowCount = SUM(st.row_count)" + Environment.NewLine +
                    string.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "FROM" + Environment.NewLine +
                    string.Concat(Enumerable.Repeat("\t", numberOfTabs + 1)) + "sys.dm_db_partition_stats st WITH (NOLOCK)" + Environment.NewLine +
                    string.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "WHERE" + Environment.NewLine +
                    string.Concat(Enumerable.Repeat("\t", numberOfTabs + 1)) + "OBJECT_NAME(object_id) = '" + TableName + "' AND OBJECT_SCHEMA_NAME(object_id)='" + Schema + "' AND (index_id<2)" + Environment.NewLine + Environment.NewLine +
                    string.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "TRUNCATE TABLE " + FullTableName + Environment.NewLine + Environment.NewLine +
                    "DELETE FROM setup.DWDeletedRecord WHERE DWTableID = (select DWTableID from setup.DWTable where TableSchema = '" + Schema + "' and TableName = '" + TableName + "')";
            }
            else
            {
                // Incremental facts hand the work and the deleted-row count to
                // setup.TruncateDWTable, with 0 as its third argument.
                truncateContent +=
                    string.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "EXEC setup.TruncateDWTable '" + Schema + "', '" + TableName + "', 0, @DeletedRowCount OUTPUT ";
            }

            return truncateContent;
        }
    }
}
