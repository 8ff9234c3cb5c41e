/*
 * Offers a searchable pick list over either source columns or source tables, chosen by the
 * constructor and recorded in isTable. Modules filters the stored list each time it is read. The
 * search command only raises a change notice for Modules, so a bound view reads the list again.
 * OKCommand turns the current selection's ID into text in ReturnID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RenveRex.Utility;
using RenveRex.Mef;
using RenveRex.Module.Classes;
using RenveRex.Model.CustomizationModuleRepository;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class FindWindowViewModel : ViewModelBase<FindWindowViewModel>
    {
        private string _searchtext;
        private DelegateCommand _searchCommand = null;
        /// <summary>
        /// Stays at the empty string until OKCommand succeeds.
        /// </summary>
        public string ReturnID = "";
        private bool isTable = false;

        private List<object> source = new List<object>();
                
        public FindWindowViewModel(List<SourceColumn> columns)
        {
            // Init leaves SearchText as the empty string, so the filter in Modules never starts on
            // a null search text.
            Init();
            source = new List<object>(columns);
            isTable = false;
        }
        public FindWindowViewModel(List<SourceTable> tables)
        {

            Init();
            source = new List<object>(tables);
            isTable = true;
        }
        public void Init()
        {
            MefLibrary.ReComposePart(this, true);
            this.SearchText="";
        }
        public DelegateCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new DelegateCommand(OnSearchCommand);
                return _searchCommand;
            }
        }
        public string SearchText
        {
            get { return _searchtext; }
            // Setting the text raises no change notice, so the filtered list only refreshes when
            // the search command fires.
            set { _searchtext = value; }
        }

        object selectedItem = null;
        public object SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                base.OnPropertyChanged("SelectedItem");
            }
        }

        public List<object> Modules
        {
            get 
            {
                // Case-insensitive substring match on Name or on the ID as text. An empty search
                // keeps every item, and a search for "2" keeps an item whose ID is 12. Every item
                // is cast to the type that isTable names.
                return new List<object>(from x in source where isTable ? ((SourceTable)x).Name.ToLowerInvariant().Contains(this.SearchText.ToLowerInvariant()) || ((SourceTable)x).ID.ToString().ToLowerInvariant().Contains(this.SearchText.ToLowerInvariant())
                                                            : ((SourceColumn)x).Name.ToLowerInvariant().Contains(this.SearchText.ToLowerInvariant()) || ((SourceColumn)x).ID.ToString().ToLowerInvariant().Contains(this.SearchText.ToLowerInvariant()) select x);
            }
        }

        public void OnSearchCommand()
        {
            OnPropertyChanged("Modules");
        }
        public bool OKCommand()
        {
            // With nothing selected, ReturnID keeps its earlier value and false is returned.
            if (SelectedItem != null)
            {
                if (isTable)
                    ReturnID = (SelectedItem as SourceTable).ID.ToString();
                else
                    ReturnID = (SelectedItem as SourceColumn).ID.ToString();
                return true;
            }
            else
                return false;
        }
    }
}
