/*
 * Flattens a dictionary that maps files to table lists into one list holding every table,
 * concatenated in the dictionary's enumeration order.
 */
#region using

using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenveRex.Model;

#endregion

namespace RenveRex.Data
{
    public static class FileHelperExtensions
    {
        public static List<MergedTable> FileAndTACListToTACListOnly(
            this Dictionary<FileInfo, List<MergedTable>> dict)
        {
            List<MergedTable> globalList = new List<MergedTable>();
            List<List<MergedTable>> listList = dict.Select(d => d.Value).ToList();
            // Duplicate tables are kept, and a null list value would make AddRange throw.
            listList.ForEach(t => globalList.AddRange(t));
            return globalList;
        }
    }
}
