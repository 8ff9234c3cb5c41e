/*
 * Produces a T-SQL script that creates a stored procedure which drops and recreates a help table,
 * then runs that procedure. GenerateScriptFromBI4Template rebuilds the template and lets the base
 * class fill its tokens from ScriptTemplateParametersMap. The column token expands to the column
 * list framed by begin and end markers, and InsertWizardContentToPlaceholdedSections can later
 * regenerate only the text between those markers in an existing Script, keeping everything outside
 * them.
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
    public class HelpCreateTable : FwScriptBase
    {
        public HelpCreateTable(FrameworkTableObject helpTableObject) : base(helpTableObject)
        {
        }

        internal override void GenerateTemplate()
        {
            base.GenerateTemplate();

            // The tab-indented GO closes the procedure batch, so the procedure body is the table
            // drop and CREATE TABLE, and the final EXEC runs it once.
            Script =
                    "EXEC dbo.DropObject '<BI4ProcedureName>', 'P'\n" + 
                    "GO \n" + 
                    "CREATE PROCEDURE <BI4ProcedureName> AS\n" +
                    "EXEC dbo.DropObject '<BI4TableFullName>', 'T'\n" +
                    "\tCREATE TABLE <BI4TableFullName>\n\t(\n" +
                    "<BI4Columns>\n" +
                    "\t)\n" +
                    "\tGO\n" +
                    "EXEC <BI4ProcedureName>\n" +
                    "GO\n";

            // Keys are regex patterns with escaped angle brackets; values are stored as delegates,
            // not as computed strings.
            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureName\>", GetProcedureNameQ);
            ScriptTemplateParametersMap.Add(@"\<BI4TableFullName\>", GetTableFullNameQ);
            ScriptTemplateParametersMap.Add(@"\<BI4Columns\>", GenerateTableColumnsWithPlaceHolders);
        }

        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            try
            {
                //------------------
                //BI4INSERTCOLUMNS
                //------------------
                int[] placeholderBound = FindPlaceholdedSection(_columnsPlaceholderBegin, _columnsPlaceHolderEnd);

                // The bound holds start index, indent tab count and length of the marked section;
                // null means the markers are missing, so Script is left untouched and false is
                // returned.
                if (placeholderBound != null)
                {
                    var startingIndex = placeholderBound[0];
                    var lenRemove = placeholderBound[2];

                    // Columns are regenerated at the section's own indent and that many tabs are
                    // re-added so the end marker keeps its place; for indent 2 the text is
                    // newline, columns, newline, two tabs.
                    string sqlScript = "\n" + GenerateTableColumns(placeholderBound[1]) + "\n" + String.Concat(Enumerable.Repeat("\t", placeholderBound[1]));

                    Script = Script.Remove(startingIndex, lenRemove);
                    Script = Script.Insert(startingIndex, sqlScript);
                }
                else return false;
            }
            catch(Exception ex)
            {
                // Only the message is carried over; the inner exception is not attached.
                throw new WizardException("Error creating help table script: " + ex.Message);
            }

            return true;
        }

        internal override void GenerateScriptFromBI4Template()
        {
            GenerateTemplate();
            base.GenerateScriptFromBI4Template();
        }

        private string GenerateTableColumns(int numberOfTabs = 0) => GenerateColumns(numberOfTabs, true);

        private string GenerateTableColumnsWithPlaceHolders()
        {
            string sqlScript = String.Empty;

            sqlScript += "\t\t" + _columnsPlaceholderBegin + "\n";
            sqlScript += GenerateTableColumns(2) + "\n";
            sqlScript += "\t\t" + _columnsPlaceHolderEnd;

            return sqlScript;
        }
    }
}
