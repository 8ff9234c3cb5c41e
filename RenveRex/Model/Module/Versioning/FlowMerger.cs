/*
 * Provides the list-merging logic shared by the flow mergers. MergeList copies the first list,
 * then inserts each missing item of the second list next to its former neighbours. It places each
 * item using ancestors and decendants of that item in the second list, with findAncestor and
 * findIndex. Items are matched through List.IndexOf and Contains, so ScriptType equality decides
 * what counts as already present.
 */
using RenveRex.Model.Modules.Base;
using RenveRex.Module.Classes.ProcessFlow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.Module.Versioning
{
    public abstract class FlowMerger
    {

        public abstract ObjectXml GetMergedFlow();
        /// <summary>
        /// Walks the ancestors from nearest to farthest and returns the position in list of the
        /// first one found, or 0 if none is there.
        /// </summary>
        protected int findAncestor(List<ScriptType> ancestors, List<ScriptType> list)
        {
            //find the nearest of 'ancestors' that is present in 'list'
            int index = -1;
            foreach (ScriptType ancestor in ancestors.Reverse<ScriptType>())
            {
                if ((index = list.IndexOf(ancestor)) != -1)
                    break;
            }
            if (index == -1)
                index = 0;
            return index;
        }
        /// <summary>
        /// Searches list for each decendant, starting at the nearest ancestor's position, and
        /// returns the first hit, or list.Count to append. Example: list [A, C], decendants [C],
        /// ancestors [A] gives start 0, C found at 1.
        /// </summary>
        protected int findIndex(List<ScriptType> decendants, List<ScriptType> ancestors, List<ScriptType> list)
        {
            //insert the first decendant of 'ancestors' or otherwise the last element of 'list'
            int index = -1;
            foreach (ScriptType decendant in decendants)
            {
                if ((index = list.IndexOf(decendant, findAncestor(ancestors, list))) != -1)
                    break;
            }
            if (index == -1)
                index = list.Count;
            return index;
        }
        /// <summary>
        /// Returns the items before the first occurrence of li; empty when li is first or absent.
        /// </summary>
        protected List<ScriptType> ancestors(ScriptType li, List<ScriptType> list)
        {
            List<ScriptType> ancestors = new List<ScriptType>();
            int index = list.IndexOf(li);
            if (index != -1 && index != 0)
                ancestors.AddRange(list.GetRange(0, index));
            return ancestors;
        }
        /// <summary>
        /// Returns the items after the first occurrence of li; empty when li is last or absent.
        /// </summary>
        protected List<ScriptType> decendants(ScriptType li, List<ScriptType> list)
        {
            //from li to list.count
            List<ScriptType> decendants = new List<ScriptType>();
            int index = list.IndexOf(li);
            if (index != -1 && index != (list.Count - 1))
                decendants.AddRange(list.GetRange(index + 1, list.Count - index - 1));
            return decendants;
        }
        /// <summary>
        /// Example: list1 [A, C], list2 [A, B, C]: B is missing, its neighbours are ancestors [A]
        /// and decendants [C], so it is inserted at index 1, giving [A, B, C].
        /// </summary>
        protected List<ScriptType> MergeList(List<ScriptType> list1, List<ScriptType> list2)
        {
            List<ScriptType> MergedList = new List<ScriptType>(list1);
            foreach (ScriptType li in list2)
            {
                if (!MergedList.Contains(li))
                {
                    int index = findIndex(decendants(li, list2), ancestors(li, list2), MergedList);
                    MergedList.Insert(index, li);
                }
            }
            return MergedList;
        }
    }
}
