/*
 * Contract for a query language's reserved words and special characters, with a check on a single
 * word.
 */
using System.Collections.Generic;

namespace RenveRex.Model.Interface.Providers
{
    public interface ISyntaxProvider
    {
        bool IsReservedWord(string word);
        IEnumerable<string> GetReservedWords();

        IEnumerable<char> GetSpecialCharacters();
    }
}
