/*
 * Keeps one row's model object, depth and expanded flag, and hands every change of the flag to the
 * owning TreeList, which adds or removes the rows below it.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RenveRex.Common.Controls.TreeListView.Tree
{
    /// <summary>
    /// A row of a TreeList: Tag holds the model object, Level its depth; expanding it shows its
    /// children below it.
    /// </summary>
    public class TreeNode : INotifyPropertyChanged
    {
        private readonly TreeList tree;
        private bool isExpanded;

        internal TreeNode(TreeList tree, object tag, int level)
        {
            this.tree = tree;
            Tag = tag;
            Level = level;
            Children = new List<TreeNode>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Tag { get; private set; }

        public int Level { get; private set; }

        public List<TreeNode> Children { get; private set; }

        public bool HasChildren
        {
            // The model is asked on each read, so this holds even before Children has been filled
            // by an expansion.
            get { return tree.Model != null && tree.Model.HasChildren(Tag); }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // Setting the same value again returns here, so expanding twice does not insert
                // the children a second time.
                if (isExpanded == value)
                    return;
                isExpanded = value;
                tree.OnExpandedChanged(this);
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsExpanded"));
            }
        }
    }
}
