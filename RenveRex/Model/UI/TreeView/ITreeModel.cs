/*
 * Tree model contract that returns a node's children as a non-generic IEnumerable and reports
 * whether it has any.
 */
using System.Collections;

namespace RenveRex.Model.UI.TreeView
{
    public interface ITreeModel
    {
        IEnumerable GetChildren(object parent);
        bool HasChildren(object parent);
    }
}
