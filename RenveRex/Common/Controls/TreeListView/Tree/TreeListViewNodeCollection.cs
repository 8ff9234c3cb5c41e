using System.Collections;
using RenveRex.Model.UI.TreeView;

namespace RenveRex.Common.Controls.TreeListView.Tree
{
    /// <summary>
    /// A tree of TreeListViewNode under an unnamed Root, as the model of a TreeList.
    /// </summary>
    public class TreeListViewNodeCollection : ITreeModel
    {
        public TreeListViewNodeCollection()
        {
            Root = new TreeListViewNode();
        }

        public TreeListViewNode Root { get; private set; }

        public IEnumerable GetChildren(object parent)
        {
            return ((parent as TreeListViewNode) ?? Root).Children;
        }

        public bool HasChildren(object parent)
        {
            return ((parent as TreeListViewNode) ?? Root).Children.Count > 0;
        }
    }
}
