using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using RenveRex.Utility;

namespace RenveRex.Common.Controls.TreeListView.Tree
{
    /// <summary>
    /// One entry of a menu or model tree: a shown name and image, the object it stands for, an ID
    /// the owner gives it, and its children.
    /// </summary>
    public class TreeListViewNode : ViewModelBase<TreeListViewNode>
    {
        private string name;
        private ImageSource image;
        private FontWeight fontWeight = FontWeights.Normal;
        private bool isInEditMode;

        public TreeListViewNode()
        {
            Children = new ObservableCollection<TreeListViewNode>();
        }

        public TreeListViewNode(string name) : this()
        {
            this.name = name;
        }

        public TreeListViewNode(string name, object item) : this(name)
        {
            Item = item;
        }

        public TreeListViewNode(string name, object item, TreeListViewNode parent) : this(name, item)
        {
            Parent = parent;
        }

        public int ID { get; set; }

        public object Item { get; set; }

        public TreeListViewNode Parent { get; set; }

        public ObservableCollection<TreeListViewNode> Children { get; private set; }

        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }

        public ImageSource Image
        {
            get { return image; }
            set { image = value; OnPropertyChanged("Image"); }
        }

        public FontWeight FontWeight
        {
            get { return fontWeight; }
            set { fontWeight = value; OnPropertyChanged("FontWeight"); }
        }

        /// <summary>
        /// Set when the user double-clicks the name to rename the node.
        /// </summary>
        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set { isInEditMode = value; OnPropertyChanged("IsInEditMode"); }
        }

        /// <summary>
        /// Whether the user may rename the node.
        /// </summary>
        public bool IsEditable { get; set; }
    }
}
