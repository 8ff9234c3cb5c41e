using System;
using System.Linq;

namespace RenveRex.Model.General.DevelopmentWizard
{
    /// <summary>
    /// One script of a custom dimension (view, temporary view, table or load), parsed into SqlTree;
    /// its rebuilt script carries the changes made to the tree.
    /// </summary>
    public class CustomDimStatement : SQLParser
    {
        /// <summary>
        /// False when the script is empty or does not parse; SqlTree is then null.
        /// </summary>
        public bool Load(string script)
        {
            SqlTree = null;
            return ParseSql(script) != null;
        }

        /// <summary>
        /// Statements in script order, one per line; batch separators come back as GO.
        /// </summary>
        public string GetRebuiltScript()
        {
            if (SqlTree == null) return string.Empty;
            return string.Join(Environment.NewLine, SqlTree.Select(x => x.ActualStatement.AsText));
        }

        /// <summary>
        /// Takes the rebuilt script as the loaded one, parsing it again.
        /// </summary>
        public bool Save()
        {
            return Load(GetRebuiltScript());
        }
    }
}
