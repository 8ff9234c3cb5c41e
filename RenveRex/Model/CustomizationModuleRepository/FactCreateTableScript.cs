/*
 * Produces a SQL script that drops and recreates a stored procedure, which in turn rebuilds the
 * fact table, fills it and is then executed. When a script file already exists, the generated
 * column list and init call are rewritten between their BEGIN/END marker comments, so text outside
 * the markers stays as it is. Otherwise GenerateScriptFromBI4Template builds the template and
 * replaces each angle-bracket token with the result of its mapped method.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Linq;
using System;
using System.Collections.Generic;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class FactCreateTableScript : FactScriptBase
    {
        private readonly string _initDwTablePlaceholderBegin = "/*RENVEREX Automatically generated code on INIT - DW - TABLE - BEGIN*/";
        private readonly string _initDwTablePlaceholderEnd = "/*RENVEREX Automatically generated code on INIT - DW - TABLE - END*/";

        public FactCreateTableScript(FactObjectCore fact)
            : base(fact) { }

        internal override void GenerateTemplate()
        {
            base.GenerateTemplate();

            Script =
@"EXEC dbo.DropObject '<BI4ProcedureName>', 'P'
GO 
CREATE PROCEDURE <BI4ProcedureName> AS
EXEC dbo.DropObject '<BI4TableFullName>', 'T'
	CREATE TABLE <BI4TableFullName>
	(
<BI4Columns>
	)

	<BI4Init>
	GO
EXEC <BI4ProcedureName>
GO
";
            // Keys are regex patterns for Regex.Replace, so the angle brackets are escaped.
            ScriptTemplateParametersMap.Add("\\<BI4ProcedureName\\>", GetProcedureNameQ);
            ScriptTemplateParametersMap.Add("\\<BI4TableFullName\\>", GetTableFullNameQ);
            ScriptTemplateParametersMap.Add("\\<BI4Columns\\>", GenerateTableColumnsWithPlaceHolders);
            ScriptTemplateParametersMap.Add("\\<BI4Init\\>", GenerateInitWithPlaceholders);
        }

        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            try
            {
                //COLUMNS
                var section = FindPlaceholdedSection(_columnsPlaceholderBegin, _columnsPlaceHolderEnd);
                if (section != null)
                {
                    // Indentation follows the marker: with a marker two tabs deep, the columns get
                    // two tabs and the trailing two tabs realign the end marker.
                    var text = "\n" + GenerateTableColumns(section[1]) + "\n" + string.Concat(Enumerable.Repeat("\t", section[1]).ToArray());
                    
                    // Removing and then inserting at the same index swaps out only the text
                    // between the markers.
                    Script = Script.Remove(section[0], section[2]);
                    Script = Script.Insert((section[0]), text);
                }
                else return false;

                //INIT
                section = FindPlaceholdedSection(_initDwTablePlaceholderBegin, _initDwTablePlaceholderEnd);
                if (section != null)
                {
                    string text = Environment.NewLine + GenerateInit(section[1]) + Environment.NewLine + string.Concat(Enumerable.Repeat("\t", section[1]).ToArray());

                    Script = Script.Remove(section[0], section[2]);
                    Script = Script.Insert((section[0]), text);
                }
                else
                {
                    // Older scripts without init markers have their whole InitializeDWTable call,
                    // up to the next newline, replaced by a marked block. If no newline follows,
                    // Remove throws and the method returns false.
                    int i = Script.IndexOf("EXEC setup.InitializeDWTable");
                    if (i == -1) return false;
                    int j = Script.IndexOf("\n", i);
                    string text = GenerateInitWithPlaceholders();
                    Script = Script.Remove(i, j - i);
                    Script = Script.Insert((i), text);
                    return true;
                }
            }
            catch(System.UnauthorizedAccessException)
            {
                return false;
            }
            catch(System.IO.IOException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        internal override void GenerateScriptFromBI4Template()
        {
            // Must run first, because it sets Script and fills the map that the base replacement
            // loop walks.
            GenerateTemplate();
            base.GenerateScriptFromBI4Template();
        }

        private string GenerateTableColumns(int numberOfTabs = 0)
        {
            return GenerateColumns(numberOfTabs, true, false);
        }

        private string GenerateTableColumnsWithPlaceHolders()
        {
            string body = string.Empty;
            // Two tabs match the indentation of the <BI4Columns> line inside the CREATE TABLE.
            body += "\t\t" + _columnsPlaceholderBegin + "\n";
            body += GenerateTableColumns(2) + "\n";
            body += "\t\t" + _columnsPlaceHolderEnd;
            return body;
        }

        private string GenerateInitWithPlaceholders()
        {
            string body = string.Empty;
            body += _initDwTablePlaceholderBegin + "\n";
            body += GenerateInit(1) + "\n";
            body += "\t" + _initDwTablePlaceholderEnd;
            return body;
        }

        private string GenerateInit(int numberOfTabs = 0)
        {
            var text = string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());
            
            // The init call is emitted only for a source table of exactly type SourceTable, not of
            // type Framework_Other, that has a MergedTable. Otherwise only the indentation is
            // returned.
            if (Fact?.Stage?.MainTable as StageTableObject is StageTableObject mainStageTable && mainStageTable.SourceTable != null)
            {
                if (mainStageTable.SourceTable.SourceType != Enums.SourceType.Framework_Other)
                {
                    if (mainStageTable.SourceTable.GetType() == typeof(SourceTable) && (mainStageTable.SourceTable as SourceTable).MergedTable != null)
                        text += "EXEC setup.InitializeDWTable '" + Schema + "', '" + TableName + "', '" + (mainStageTable.SourceTable as SourceTable).MergedTable.TableNameStage + "'";
                }
            }
            return text;
        }
    }
}
