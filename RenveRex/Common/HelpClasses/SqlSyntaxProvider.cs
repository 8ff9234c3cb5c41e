/*
 * Answers SQL reserved-word queries from a keyword list that is loaded once, at construction, from
 * resource text holding one keyword per line.
 */
using RenveRex.Data.Properties;
using RenveRex.Model.Interface.Providers;
using RenveRex.Utility;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.HelpClasses
{
    internal class SqlSyntaxProvider : ISyntaxProvider
    {
        private List<string> sqlKeywords;

        public SqlSyntaxProvider()
        {
            sqlKeywords = new List<string>();
            var text = Resources.SqlKeywords;
            // Entries are trimmed, so stray spaces in the resource do not block matches.
            sqlKeywords = new List<string>(text.GetSplitStrings("\r\n").Select(x => x.Trim()));
        }

        public bool IsReservedWord(string word)
        {
            // This is a linear scan that ignores case, so "select" matches a listed "SELECT".
            return sqlKeywords.Exists(x => x.Equals(word, System.StringComparison.InvariantCultureIgnoreCase));
        }

        public IEnumerable<string> GetReservedWords()
        {
            return sqlKeywords;
        }

        public IEnumerable<char> GetSpecialCharacters()
        {
            return "".ToCharArray().AsEnumerable();
        }
    }
}
