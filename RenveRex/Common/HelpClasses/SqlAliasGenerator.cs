/*
 * Picks a one-letter SQL table alias that is not already in use, trying letters in the fixed order
 * of abeceda.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.HelpClasses
{
    public class SqlAliasGenerator
    {
        private List<char> abeceda;

        public SqlAliasGenerator()
        {
            abeceda = new List<char> { 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p', 'r', 's', 't', 'u', 'v', 'z', 'y', 'x', 'q' };
        }

        /// <summary>
        /// Vraca prvo slovo koje nije sadrzano u listi exceptions 
        /// </summary>
        /// <returns></returns>
        public string GetAlias(IEnumerable<string> exceptions)
        {
            foreach (char alias in abeceda)
            {
                // The comparison is exact and case-sensitive: with exceptions {"a", "b"} the
                // result is "c", and "A" does not block "a". If all 25 letters are taken, the
                // result is an empty string.
                if (!exceptions.Any(x => x==alias.ToString()))
                    return alias.ToString();
            }

            return string.Empty;
        }
    }
}
