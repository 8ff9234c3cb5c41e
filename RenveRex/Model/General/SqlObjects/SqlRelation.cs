/*
 * Bindable view model that pairs two SqlTables with a join type and a check state, and holds
 * nested relations as children for display in a tree. Each setter raises a change notification.
 * Setting either table also notifies Name, because Name is derived from both tables.
 */
using RenveRex.Model.SqlObjects;
using RenveRex.Utility;
using System.Collections.Generic;
using System.Windows.Data;

namespace RenveRex.Model.General.SqlObjects
{
    public class SqlRelation : ViewModelBase<SqlRelation>
    {
        private SqlTable table1;
        private SqlTable table2;
        private List<SqlRelation> childItems;
        private bool isChecked = false;
        /// <summary>
        /// Stays None until a join type is assigned.
        /// </summary>
        private SqlJoinType joinType = SqlJoinType.None;

        public SqlRelation(SqlTable table1, SqlTable table2)
        {
            Table1 = table1;
            Table2 = table2;
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }


        public string Name
        {
            // Tables named Orders and Customers give "Orders+Customers".
            get { return Table1.Name + "+" + Table2.Name; }

        }
        public SqlTable Table1
        {
            get { return table1; }
            private set { table1 = value; OnPropertyChanged(nameof(Table1)); OnPropertyChanged(nameof(Name)); }
        }
        public SqlTable Table2
        {
            get { return table2; }
            private set { table2 = value; OnPropertyChanged(nameof(Table2)); OnPropertyChanged(nameof(Name)); }
        }
        /// <summary>
        /// Each read returns a new CollectionViewSource over the same list, so sorting or filtering
        /// set on an earlier view is not carried over.
        /// </summary>
        public CollectionViewSource ChildItemsView
        {
            get
            {
                var itemssource = new CollectionViewSource();
                itemssource.Source = ChildItems;

                return itemssource;


            }

        }
        /// <summary>
        /// Created on first read, so it is never null unless null is assigned. Adding items to the
        /// list raises no notification; only replacing the list does.
        /// </summary>
        public List<SqlRelation> ChildItems
        {
            get
            {
                if (childItems == null) childItems = new List<SqlRelation>();
                return childItems;
            }
            set
            {
                childItems = value;
                OnPropertyChanged(nameof(ChildItems));
            }
        }

        public SqlJoinType JoinType
        {
            get
            {
                return joinType;
            }
            set
            {
                joinType = value;
                OnPropertyChanged(nameof(JoinType));
            }
        }
    }
}
