/*
 * Flattens a tree model into one observable list of rows for the list view. Setting Model clears
 * the rows and refills them with the model's top-level items. Each TreeNode calls
 * OnExpandedChanged when its IsExpanded changes, which inserts the node's children right below it
 * or removes them again. Indentation comes from each row's Level.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RenveRex.Model.UI.TreeView;

namespace RenveRex.Common.Controls.TreeListView.Tree
{
    /// <summary>
    /// List view that shows a tree model as rows: each row is a TreeNode, and expanding a row
    /// inserts the rows of its children under it.
    /// </summary>
    public class TreeList : ListView
    {
        /// <summary>
        /// Any change of Model, including to null, rebuilds the rows through this callback.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(ITreeModel), typeof(TreeList),
            new PropertyMetadata(null, (d, e) => ((TreeList)d).Rebuild()));

        private readonly ObservableCollection<TreeNode> rows = new ObservableCollection<TreeNode>();

        public TreeList()
        {
            ItemsSource = rows;
            DisplayMemberPath = "Tag.Name";
        }

        public ITreeModel Model
        {
            get { return (ITreeModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public ObservableCollection<TreeNode> Rows { get { return rows; } }

        /// <summary>
        /// Rows are indented by their depth.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            TreeNode node = item as TreeNode;
            // Padding grows by 14 per level: a row at level 2 gets a left padding of 4 + 28 = 32.
            if (node != null)
                ((ListViewItem)element).Padding = new Thickness(4 + 14 * node.Level, 1, 4, 1);
        }

        /// <summary>
        /// A double click opens or closes the selected row.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            TreeNode node = SelectedItem as TreeNode;
            if (node != null && node.HasChildren)
                node.IsExpanded = !node.IsExpanded;
        }

        private void Rebuild()
        {
            rows.Clear();
            if (Model == null)
                return;
            foreach (object item in Model.GetChildren(null))
                rows.Add(new TreeNode(this, item, 0));
        }

        internal void OnExpandedChanged(TreeNode node)
        {
            int index = rows.IndexOf(node);
            if (index < 0)
                return;
            if (node.IsExpanded)
            {
                node.Children.Clear();
                foreach (object item in Model.GetChildren(node.Tag))
                {
                    TreeNode child = new TreeNode(this, item, node.Level + 1);
                    node.Children.Add(child);
                    // Incrementing before inserting puts the first child just after its parent and
                    // each later child after the one before, so children keep the model's order.
                    rows.Insert(++index, child);
                }
            }
            else
            {
                foreach (TreeNode child in node.Children.ToList())
                {
                    // Collapsing the child while it is still in the rows lets it remove its own
                    // shown children; removing it first would make IndexOf return -1 and leave its
                    // descendants in the list.
                    child.IsExpanded = false;
                    rows.Remove(child);
                }
            }
        }
    }
}
