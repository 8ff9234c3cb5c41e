/*
 * Holds a SQL script together with its name and statement type, and compares custom script files
 * by their path alone.
 */
using System;
using System.Collections.Generic;

namespace RenveRex.Utility.Sql
{
    public class SqlStatement
    {
        private SqlStatementType type;
        private string name;
        private  string script;

        public SqlStatementType Type { get => type; set => type = value; }
        public string Name { get => name; set => name = value; }
        public string Script { get => script; set => script = value; }
    }

    /// <summary>
    /// Two SqlCustomScriptFile objects are equal when their ScriptFilePath strings match ordinally
    /// and case-sensitively, so "a.sql" and "A.sql" stay distinct. The hash uses the same string,
    /// so equal files fall in the same bucket in hash sets or Distinct.
    /// </summary>
    public class SqlProcedureFilePathComparer : IEqualityComparer<SqlCustomScriptFile>
    {
        public bool Equals(SqlCustomScriptFile x, SqlCustomScriptFile y)
        {
            return string.Equals(x.ScriptFilePath, y.ScriptFilePath);
        }

        public int GetHashCode(SqlCustomScriptFile obj)
        {
            return obj.ScriptFilePath.GetHashCode();
        }
    }
}
