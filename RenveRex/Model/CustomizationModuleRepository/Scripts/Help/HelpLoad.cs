/*
 * Produces a T-SQL stored procedure that truncates a help table, refills it with one INSERT ...
 * SELECT, and records the row count and timing through setup.LogExecution.
 * GenerateScriptFromBI4Template rebuilds the template and lets the base class fill its tokens; the
 * declaration block, insert column list, select list and FROM relations are each emitted between
 * their own begin and end markers. InsertWizardContentToPlaceholdedSections regenerates those four
 * marked sections, in that order, inside an existing Script, and returns false at the first one it
 * cannot find.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Framework;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Model.CustomizationModuleRepository.Scripts.Help
{
    public class HelpLoad : FwScriptBase
    {
        /// <summary>
        /// FindPlaceholdedSection looks these markers up as text, so the strings here and the ones
        /// written into Script must match exactly.
        /// </summary>
        internal readonly string _loadProcedureDeclarationsPlaceholderBegin = @"/*RENVEREX Automatically generated code on LOAD - DECLARATIONS - BEGIN*/";
        internal readonly string _loadProcedureDeclarationsPlaceholderEnd = @"/*RENVEREX Automatically generated code on LOAD - DECLARATIONS - END*/";

        public HelpLoad(FrameworkTableObject helpTableObject) : base(helpTableObject)
        {
        }

        internal override void GenerateTemplate()
        {
            base.GenerateTemplate();

            // Both parameters have defaults, so callers may omit them; @@ROWCOUNT is read in the
            // statement right after the INSERT token, so it reports the inserted rows only if
            // nothing else runs between them.
            Script = 
                    "EXEC dbo.DropObject '<BI4ProcedureName>', 'P' \n" +
                    "GO \n" +
                    "CREATE PROCEDURE <BI4ProcedureName>\n" +
                    "\t@InsertedRowCount int = 0 OUTPUT, \n" +
                    "\t@Output nvarchar(max) = NULL OUTPUT \n\n" +
                    "AS \n" +
                    "<BI4ProcedureDeclarations>\n\n" +
                    "\tSET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED \n\n" +
                    "\tDECLARE @ExecutionStart datetime\n" +
                    "\tDECLARE @ExecutionEnd datetime\n" +
                    "\tDECLARE @ProcName nvarchar(255)\n" +
                    "\tSET @ExecutionStart = GETDATE()\n\n" +
                    "\tTRUNCATE TABLE <BI4TableFullName>\n\n" +
                    "<BI4INSERT> \n\n" +
                    "\tSET @InsertedRowCount = @@ROWCOUNT\n\n" +
                    "\tSET @Output = N'Inserted ' + CAST(@InsertedRowCount AS nvarchar(255)) + ' rows' \n\n" +
                    "\tSET @ExecutionEnd = GETDATE()\n" +
                    "\tSET @ProcName = OBJECT_SCHEMA_NAME(@@PROCID)+'.'+OBJECT_NAME(@@PROCID)\n\n" +
                    "\tEXEC setup.LogExecution @ProcName, 'INSERT', @ExecutionStart, @ExecutionEnd, @InsertedRowCount\n" +
                    "GO\n";

            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureName\>", GetProcedureNameQ);
            // The declarations token expands to the marked declaration block, not the bare
            // declarations.
            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureDeclarations\>", GetProcedureDeclarationsWithPlaceholders);
            ScriptTemplateParametersMap.Add(@"\<BI4TableFullName\>", GetTableFullNameQ);
            // Expands to the whole INSERT ... SELECT ... FROM statement, which carries three more
            // marked sections inside it.
            ScriptTemplateParametersMap.Add(@"\<BI4INSERT\>", GenerateInsert);
            
            
        }

        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            try
            {
                //------------------
                    //DECLARED VARIABLES
                //------------------
                int[] placeholderBound = FindPlaceholdedSection(_loadProcedureDeclarationsPlaceholderBegin, _loadProcedureDeclarationsPlaceholderEnd);

                if (placeholderBound != null)
                {
                    var startingIndex = placeholderBound[0];
                    var lenRemove = placeholderBound[2];

                    // With an indent of 2 and an empty declaration list from
                    // GetProcedureDeclarations, the section between the markers becomes
                    // "\n\n\t\t".
                    string sqlScript = "\n" + GetProcedureDeclarations(placeholderBound[1]) + "\n" + String.Concat(Enumerable.Repeat("\t", placeholderBound[1]));

                    Script = Script.Remove(startingIndex, lenRemove);
                    Script = Script.Insert(startingIndex, sqlScript);
                }
                else return false;

                //------------------
                //INSERT INTO
                //------------------
                placeholderBound = FindPlaceholdedSection(_loadInsertIntoPlaceholderBegin, _loadInsertIntoPlaceholderEnd);

                // A false return here leaves the declaration section already replaced in Script.
                if (placeholderBound != null)
                {
                    var startingIndex = placeholderBound[0];
                    var lenRemove = placeholderBound[2];

                    string sqlScript = "\n" + GenerateInsertIntoColumns(placeholderBound[1]) + "\n" + String.Concat(Enumerable.Repeat("\t", placeholderBound[1]));
                        
                    Script = Script.Remove(startingIndex, lenRemove);
                    Script = Script.Insert(startingIndex, sqlScript);
                }
                else return false;

                //------------------
                //INSERT SELECT
                //------------------
                placeholderBound = FindPlaceholdedSection(_loadInsertSelectPlaceholderBegin, _loadInsertSelectPlaceholderEnd);

                if (placeholderBound != null)
                {
                    var startingIndex = placeholderBound[0];
                    var lenRemove = placeholderBound[2];

                    string sqlScript = "\n" + GenerateInsertSelectAttributes(placeholderBound[1]) + "\n" + String.Concat(Enumerable.Repeat("\t", placeholderBound[1]));

                    Script = Script.Remove(startingIndex, lenRemove);
                    Script = Script.Insert(startingIndex, sqlScript);
                }
                else return false;

                //------------------
                //TABLE RELATIONS
                //------------------
                placeholderBound = FindPlaceholdedSection(_viewJoinPlaceholderBegin, _viewJoinPlaceholderEnd);

                if (placeholderBound != null)
                {
                    var startingIndex = placeholderBound[0];
                    var lenRemove = placeholderBound[2];

                    // The FROM relations use the join markers, and unlike the other sections no
                    // leading newline is added, so the generated relations follow the begin marker
                    // directly.
                    string sqlScript = GenerateTableRelations(placeholderBound[1]) + "\n" + String.Concat(Enumerable.Repeat("\t", placeholderBound[1]));

                    Script = Script.Remove(startingIndex, lenRemove);
                    Script = Script.Insert(startingIndex, sqlScript);
                }
                else return false;
            }
            catch(Exception ex)
            {
                // Only the message is carried over; the inner exception is not attached.
                throw new WizardException("Error creating help load script: " + ex.Message);
            }

            return true;

        }

        internal override void GenerateScriptFromBI4Template()
        {
            // The template is rebuilt on every call, so the base filler always starts from the
            // unfilled text.
            GenerateTemplate();
            base.GenerateScriptFromBI4Template();
        }

        private string GetProcedureDeclarationsWithPlaceholders()
        {
            // Two tabs matches the indent that GenerateInsert uses for its three marked sections.
            int numberOfTabs = 2;
            string sqlScript = String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _loadProcedureDeclarationsPlaceholderBegin + "\n";
            sqlScript += GetProcedureDeclarations(numberOfTabs) + "\n";
            sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _loadProcedureDeclarationsPlaceholderEnd + "\n";
            return sqlScript;
        }

        private string GetProcedureDeclarations(int numberOfTabs = 0)
        {
            string sqlScript = String.Empty;

            return sqlScript;
        }

        private string GenerateInsert()
        {
            string sqlScript = string.Empty;

            // TABLOCK requests a table-level lock for the insert; the opening parenthesis of the
            // column list sits on its own line.
            sqlScript += "\tINSERT INTO " + GetTableFullNameQ() + " WITH (TABLOCK)\n\t(\n";
            // The wrapper ends with a newline after its end marker, so the closing parenthesis
            // lands at the start of the next line.
            sqlScript += GenerateInsertIntoColumnsWithPlaceholders(2) + ")\n";
            sqlScript += "\n\tSELECT\n";
            sqlScript += GenerateInsertSelectAttributesWithPlaceholders(2) + "\n\tFROM\n";
            sqlScript += GenerateTableRelationsWithPlaceholders(2);

            return sqlScript;
        }

        private string GenerateInsertIntoColumnsWithPlaceholders(int numberOfTabs = 0)
        {
            string sqlScript = String.Empty;

            sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _loadInsertIntoPlaceholderBegin + "\n";
            sqlScript += GenerateInsertIntoColumns(numberOfTabs) + "\n";
            sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _loadInsertIntoPlaceholderEnd + "\n";

            return sqlScript;
        }

        /// <summary>
        /// Calls GenerateColumns with its default second argument, whereas HelpCreateTable passes
        /// true for its column list.
        /// </summary>
        private string GenerateInsertIntoColumns(int numberOfTabs = 0) => GenerateColumns(numberOfTabs);

        private string GenerateInsertSelectAttributesWithPlaceholders(int numberOfTabs = 0)
        {
            string sqlScript = String.Empty;

            sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _loadInsertSelectPlaceholderBegin + "\n";
            sqlScript += GenerateInsertSelectAttributes(numberOfTabs) + "\n";
            sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _loadInsertSelectPlaceholderEnd + "\n";

            return sqlScript;
        }

        private string GenerateInsertSelectAttributes(int numberOfTabs = 0)
        {
            string sqlScript = string.Empty;

            //iterating thru dwh insert select columns
            foreach (ViewColumn c in FwTableObject.DwhInsertSelectColumns)
            {
                // The separator depends on whether anything has been written yet, not on the loop
                // index; for expressions A and B at two tabs the result is "\t\tA\n\t\t, B", and
                // an empty column list gives an empty string.
                if (!string.IsNullOrEmpty(sqlScript)) sqlScript += "\n" + String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + ", ";
                else sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs));

                sqlScript += c.Expression;
            }

            return sqlScript;
        }

    }
}
