/*
 * Lets the user pick columns from the tables a CustomDimension uses and turn them into its
 * attributes. Init stores the dimension, takes its used columns and builds the selection tree; the
 * tree's nodes call Selected and UnSelected, which keep AddedColumns in step. OKCommand hands the
 * chosen SqlColumns to the dimension, FireAddedEvent reports the outcome, and Clear resets the
 * state so the instance can be reused.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Model;
using RenveRex.Model.General.DevelopmentWizard;
using RenveRex.Model.UI.TreeView;
using RenveRex.Model.Wizard;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RenveRex.Mef;
using RenveRex.Model.SqlObjects;
using RenveRex.Common.Controls.TreeListView.Tree;

namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
    public class AddColumnViewModel : ViewModelBase<AddColumnViewModel>
    {
        public event AttributeAddedEventArgs AttributeAddedEvent;

        /// <summary>
        /// Builds the node tree from the dimension's tables, the used columns, the search text and
        /// the two selection callbacks.
        /// </summary>
        private ModelMenuBuilder modelMenu;
        
        #region Constructors
        public AddColumnViewModel()
        {
            MefLibrary.ReComposePart(this, true);
            AddedColumns = new List<TableGroupInterface>();
            AddedAttributes = new List<SqlColumn>();
            UsedColumns = new List<SqlColumn>();
            modelMenu = new ModelMenuBuilder();
           

           

    
           
        }

        #endregion

        #region Commands
        private DelegateCommand _searchCommand = null;
        public DelegateCommand SearchCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                if (_searchCommand == null) _searchCommand = new DelegateCommand(OnSearchCommand);
                return _searchCommand;
            }
        }
        #endregion

        #region Parameters

        private TreeListViewNodeCollection tGNodes = null;
        public TreeListViewNodeCollection TGNodes
        {
            get
            {
                return tGNodes;
            }
            set
            {
                tGNodes = value;
                // Only TGNodes raises a change event; assigning the other properties is not
                // announced to the view.
                OnPropertyChanged("TGNodes");
            }
        }

        private CustomDimension customDimension;

        public CustomDimension CustomDimension
        {
            get { return customDimension; }
            set { customDimension = value; }
        }
        
        private List<TableGroupInterface> addedColumns;

        public List<TableGroupInterface> AddedColumns
        {
            get { return addedColumns; }
            set { addedColumns = value; }
        }
        private List<SqlColumn> addedAtts;

        public List<SqlColumn> AddedAttributes
        {
            get { return addedAtts; }
            set { addedAtts = value; }
        }
	
        private List<SqlColumn> usedColumns;

        public List<SqlColumn> UsedColumns
        {
            get { return usedColumns; }
            set { usedColumns = value; }
        }
        private string searchText;

        public string SearchText
        {
            get { return searchText; }
            set { searchText = value; }
        }
       
        
        #endregion

        #region Methods
        /// <summary>
        /// Performs the search command and builds the list of Source Columns
        /// which will be used in the tree templates in the View.
        /// </summary>
        public void OnSearchCommand()
        {
          
            // CustomDimension must already be set, as Init does; each search replaces the whole
            // tree, while AddedColumns keeps earlier selections.
            SqlStatement s = CustomDimension.MainView.SubQuery;
            //Build the source column tree template
           
                TGNodes = modelMenu.BuildTGTree(CustomDimension.UsedTables, UsedColumns, SearchText, Selected, UnSelected);
           
            
            
        }
        /// <summary>
        /// Adds the column to the AddedColumns list.
        /// </summary>
        /// <param name="col"></param>
        public void Selected(TableGroupInterface col)
        {
            // Duplicates are not checked, so a column reported twice is listed twice.
            AddedColumns.Add(col);    
        }

        /// <summary>
        /// Removes the column from the Added Columns list.
        /// </summary>
        /// <param name="col"></param>
        public void UnSelected(TableGroupInterface col)
        {
            // Removes only the first matching entry and does nothing if the column is absent.
            AddedColumns.Remove(col);
           
        }
        public bool OKCommand()
        {
            // Entries whose Object is not a SqlColumn are skipped, and AddedAttributes is replaced
            // by what the dimension returns.
            var dimCols = AddedColumns.Where(y => y.Object is SqlColumn).Select(x => x.Object as SqlColumn).ToList();
            AddedAttributes = CustomDimension.AddAttributes(dimCols);
            
            // True means something was selected, not that attributes were added: two selected
            // non-column entries give an empty dimCols yet still return true.
            if (AddedColumns.Count > 0)
                return true;
            else
                return false;
        }
        public void FireAddedEvent(bool isAdd)
        {
            // The event is invoked directly, so a handler must be subscribed first.
            AttributeAddedEvent(isAdd);

        }
        /// <summary>
        /// Sets the reference for the current Custom Dimension instance.
        /// </summary>
        /// <param name="custDim"></param>
        public void Init(CustomDimension custDim)
        {
            CustomDimension = custDim;
            UsedColumns = CustomDimension.GetUsedColumns();
            OnSearchCommand();
        }
        public void Clear()
        {
            // The lists are emptied in place, so anything else holding the same list instances,
            // such as the one GetUsedColumns returned, sees them emptied too.
            AddedColumns.Clear();
            AddedAttributes.Clear();
            UsedColumns.Clear();
            CustomDimension = null;
            TGNodes = null;
            SearchText = "";
        }
        #endregion
    }
}
