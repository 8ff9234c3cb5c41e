/*
 * Reads the object kind and the one- or two-part name from a SQL script with a regular expression,
 * then splits the name into schema and name.
 */
using RenveRex.Model.Interface.Services;
using RenveRex.Utility;
using gudusoft.gsqlparser;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenveRex.Service.Deployment
{
    internal class SqlScriptHelper
    {
        private static TGSqlParser parser;

        /// <summary>
        /// The kind, schema and name of the procedure, function or view a script creates (or
        /// alters); Other for any other script, Error for an empty one.
        /// </summary>
        internal static SqlScriptInfo GetScriptInfo(string script)
        {
            SqlScriptInfo info = new SqlScriptInfo { Type = SqlScriptType.Other };
            if (string.IsNullOrWhiteSpace(script))
            {
                info.Type = SqlScriptType.Error;
                return info;
            }
            // Takes the first CREATE, ALTER or CREATE OR ALTER of a procedure, function or view
            // anywhere in the text, ignoring case, whose name parts are either bracketed or plain.
            Match match = Regex.Match(script, @"\b(?:CREATE|ALTER)\s+(?:OR\s+ALTER\s+)?(PROCEDURE|PROC|FUNCTION|VIEW)\s+((?:\[[^\]]+\]|[\w@#$]+)(?:\s*\.\s*(?:\[[^\]]+\]|[\w@#$]+))?)", RegexOptions.IgnoreCase);
            if (!match.Success)
                return info;
            string kind = match.Groups[1].Value.ToUpperInvariant();
            // PROC and PROCEDURE both give Procedure; for example, "create or alter proc [dbo] .
            // [Load]" gives Procedure and "[dbo].[Load]" once whitespace is stripped.
            info.Type = kind == "VIEW" ? SqlScriptType.View : kind == "FUNCTION" ? SqlScriptType.Function : SqlScriptType.Procedure;
            GetSchemaNameAndName(info, Regex.Replace(match.Groups[2].Value, @"\s", ""));
            return info;
        }

        private static void GetSchemaNameAndName(SqlScriptInfo info, string fullName) 
        {
            // A one-part name is stored exactly as matched, brackets included, and Schema stays
            // null. For two parts, the first part is the schema.
            if(fullName.Contains("."))
            {
                var parts = fullName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                if (parts.Count() < 2)
                    return;

                info.Name = parts[1].RemoveBrackets();
                info.Schema = parts[0].RemoveBrackets(); 
            }
            else
                info.Name= fullName;
                
        }
    }
}
