/*
 * Lets a setup wizard step edit two shared lists of global dimensions, financial and item, which
 * live on App.Instance rather than in this class. Commands add or remove entries, and each list is
 * renumbered after a removal. Financial adds and removes also call IFinancialDimensionsService to
 * create or delete that dimension's folders and files. OnSelected seeds four entries into each
 * empty list when the step is shown, and Execute then rejects blank or duplicate names before the
 * wizard moves on.
 */
using RenveRex.Model;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.UI;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Common.ViewModel
{
    [ViewExport(typeof(GlobalDimensionConfigurationStepViewModel))]
    public class GlobalDimensionConfigurationStepViewModel: ConfigurationWizard.StepViewModelBase, Model.Interface.Wizard.IInstanceWizardViewModel
    {
        /// <summary>
        /// The dimension lists are read and written through App.Instance, so every user of that
        /// instance sees the same collections.
        /// </summary>
        private IGlobal App;

        [ImportingConstructor]
        public GlobalDimensionConfigurationStepViewModel(IGlobal App, IFinancialDimensionsService financialDimensionsService)
        {
            TabCaption = "Global Dimensions";
            this.App = App;
            this.financialDimensionsService = financialDimensionsService;
        }

        /// <summary>
        /// Set by MEF property import after the constructor runs, so it is not yet available inside
        /// the constructor; CheckDimensions uses it to report errors.
        /// </summary>
        [Import("LoggerService", AllowRecomposition = true)]
        public LoggerService LoggerService { get; set; }

        private readonly IFinancialDimensionsService financialDimensionsService;

        public string ViewName
        {
            get { return "Global Dimensions"; }
        }
        private Visibility _wizardButtonsVisible = Visibility.Visible;
        private bool canGoNext = true;
        private bool canGoBack = true;

        /// <summary>
        /// The setter replaces the collection on App.Instance itself, not a local copy.
        /// </summary>
        public ObservableCollection<CompanyObject> GlobalFinancialDimensions
        {
            get { return App.Instance.GlobalFinancialDimensions; }
            set { App.Instance.GlobalFinancialDimensions = value; }
        }
        public ObservableCollection<CompanyObject> GlobalItemDimensions
        {
            get { return App.Instance.GlobalItemDimensions; }
            set { App.Instance.GlobalItemDimensions = value; }
        }

        private DelegateCommand addNewFinancialDimensionCommand;
        public DelegateCommand AddNewFinancialDimensionCommand
        {
            // The command is created on first access and the same instance is returned afterwards.
            get { return addNewFinancialDimensionCommand ?? (addNewFinancialDimensionCommand = new DelegateCommand(addNewFinancialDimension)); }
        }
        private void addNewFinancialDimension()
        {
            // The new number is Count + 1, which matches the codes because removals renumber
            // financial codes to 1..n; with four entries this inserts GlobalFinancialDimension5 at
            // position 4, the end of the list.
            var newIndex = GenerateName("Financial");
            var newDimension = new CompanyObject((newIndex + 1).ToString(), "GlobalFinancialDimension" + (newIndex + 1), "Global Financial Dimension " + (newIndex + 1), "1", null);
            GlobalFinancialDimensions.Insert(newIndex, newDimension);

            // Folders and files are keyed by the new dimension's code, e.g.
            // GlobalFinancialDimension5.
            financialDimensionsService.AddDimFoldersAndFiles(newDimension.Code);
            OnPropertyChanged(nameof(GlobalFinancialDimensions));
        }

        private DelegateCommand addNewItemDimensionCommand;
        public DelegateCommand AddNewItemDimensionCommand
        {
            get { return addNewItemDimensionCommand ?? (addNewItemDimensionCommand = new DelegateCommand(addNewItemDimension)); }
        }

        /// <summary>
        /// Returns the current count of the item list when Name is "Item" and of the financial list
        /// for any other value; callers use it as both the insert position and the base for the
        /// next number.
        /// </summary>
        public int GenerateName(string Name)
        {
            int indexCount = 0;
            if (Name == "Item")
                indexCount = GlobalItemDimensions.Count;
            else
                indexCount = GlobalFinancialDimensions.Count;

            return indexCount;
        }

        private void addNewItemDimension()
        {
            // Item dimensions stop at 15; further adds return without any message.
            if (GlobalItemDimensions.Count == 15)
                return;

            var newIndex = GenerateName("Item");
            var number = newIndex + 1;
            // Item codes are not renumbered on removal, so Count + 1 can already be taken. With
            // codes 1, 2 and 4 left after removing 3, number starts at 4, clashes, and becomes 5.
            while (GlobalItemDimensions.Any(x => x.Code == "GlobalItemDimension" + number || x.Name == "Global Item Dimension " + number))
                number++;

            // Index still uses Count + 1 ("4" in that example) even when the code and name use the
            // bumped number.
            var newDimension = new CompanyObject((newIndex + 1).ToString(), "GlobalItemDimension" + number, "Global Item Dimension " + number, "2", null);
            GlobalItemDimensions.Insert(newIndex, newDimension);
            OnPropertyChanged(nameof(GlobalItemDimensions));
        }
        private DelegateCommand<CompanyObject> removeDimensionCommand;
        public DelegateCommand<CompanyObject> RemoveDimensionCommand
        {
            get { return removeDimensionCommand ?? (removeDimensionCommand = new DelegateCommand<CompanyObject>(RemoveDimension)); }
        }
        /// <summary>
        /// A null argument or a Type other than "1" or "2" changes nothing.
        /// </summary>
        private void RemoveDimension(CompanyObject dimension)
        {
            if (dimension != null)
            {
                if (dimension.Type == "1")
                {
                    GlobalFinancialDimensions.Remove(dimension);
                    RefreshGlobalFinDimIndexes();
                    // After renumbering, the remaining entries hold 1..Count, so Count + 1 is the
                    // highest number the list had before removal. Removing any of five entries
                    // leaves 1..4 and removes the files for 5.
                    financialDimensionsService.RemoveDimFoldersAndFiles(GlobalFinancialDimensions.Count + 1);

                    OnPropertyChanged(nameof(GlobalFinancialDimensions));
                }
                else if (dimension.Type == "2")
                {
                    GlobalItemDimensions.Remove(dimension);
                    RefreshGlobalItemDimIndexes();

                    OnPropertyChanged(nameof(GlobalItemDimensions));
                }
            }
        }
        /// <summary>
        /// Only Index is renumbered; item codes and names keep their numbers, which is why
        /// addNewItemDimension checks for clashes.
        /// </summary>
        private void RefreshGlobalItemDimIndexes()
        {
            int index = 1;
            foreach (var item in GlobalItemDimensions)
            {
                item.Index = index.ToString();
                index++;
            }
        }
        /// <summary>
        /// Renumbers Index and Code from 1 in list order so they stay contiguous after a removal.
        /// </summary>
        private void RefreshGlobalFinDimIndexes()
        {
            int index = 1;
            foreach (var item in GlobalFinancialDimensions)
            {
                item.Index = index.ToString();
                item.Code = $"GlobalFinancialDimension{index}";
                // A name is renumbered only when, after RemoveWhiteSpaces, it starts with the
                // default prefix; names the user has changed keep their text.
                if (item.Name.RemoveWhiteSpaces().StartsWith("GlobalFinancialDimension"))
                    item.Name = $"Global Financial Dimension {index}";
                index++;
            }
        }
        private bool viewIsActive = false;
        public bool ViewIsActive
        {
            get { return viewIsActive; }
            set { viewIsActive = value; }
        }

        /// <summary>
        /// Fixed position of this step in the wizard.
        /// </summary>
        public int ViewSquenceNumber
        {
            get { return 4; }
        }

        public bool CanBeSkipped
        {
            get { return true; }
        }

        public Visibility WizardButtonsVisible
        {
            get { return _wizardButtonsVisible; }
            set { _wizardButtonsVisible = value; OnPropertyChanged(nameof(WizardButtonsVisible)); }
        }

        /// <summary>
        /// CanGoNext and CanGoBack raise no change notification, unlike WizardButtonsVisible.
        /// </summary>
        public bool CanGoNext
        {
            get { return canGoNext; }
            set { canGoNext = value; }
        }

        public bool CanGoBack
        {
            get { return canGoBack; }
            set { canGoBack = value; }
        }
        /// <summary>
        /// Stops at the first problem, shows its error and returns false. The duplicate test runs
        /// before the empty test, so two blank names report ERROR_264. Duplicates are found by
        /// comparing names against every other entry by reference, which takes quadratic time in
        /// the list size.
        /// </summary>
        public bool CheckDimensions(IEnumerable<CompanyObject> src)
        {
            foreach (var dim in src)
            {
                if (src.Any(x => (x.Name == dim.Name && x != dim)))
                {
                    LoggerService.ShowError("ERROR_264");
                    return false;
                }
                if (dim.Name == "")
                {
                    LoggerService.ShowError("ERROR_268");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The &amp;&amp; short-circuits, so the item list is checked only when the financial list
        /// passes and at most one error is shown; the result is never null.
        /// </summary>
        public bool? Execute()
        {
            return CheckDimensions(GlobalFinancialDimensions) && CheckDimensions(GlobalItemDimensions);
        }

        /// <summary>
        /// Each constructor call reads Count after the previous Add, so the seeded entries are
        /// numbered 1 through 4. Lists that already hold entries are left unchanged, and seeding
        /// does not call financialDimensionsService.
        /// </summary>
        public void OnSelected()
        {
            if (GlobalFinancialDimensions.Count == 0)
            {
                var newFinDimension = new CompanyObject((GlobalFinancialDimensions.Count + 1).ToString(), "GlobalFinancialDimension" + (GlobalFinancialDimensions.Count + 1), "Global Financial Dimension " + (GlobalFinancialDimensions.Count + 1), "1", null);
                GlobalFinancialDimensions.Add(newFinDimension);
                newFinDimension = new CompanyObject((GlobalFinancialDimensions.Count + 1).ToString(), "GlobalFinancialDimension" + (GlobalFinancialDimensions.Count + 1), "Global Financial Dimension " + (GlobalFinancialDimensions.Count + 1), "1", null);
                GlobalFinancialDimensions.Add(newFinDimension);
                newFinDimension = new CompanyObject((GlobalFinancialDimensions.Count + 1).ToString(), "GlobalFinancialDimension" + (GlobalFinancialDimensions.Count + 1), "Global Financial Dimension " + (GlobalFinancialDimensions.Count + 1), "1", null);
                GlobalFinancialDimensions.Add(newFinDimension);
                newFinDimension = new CompanyObject((GlobalFinancialDimensions.Count + 1).ToString(), "GlobalFinancialDimension" + (GlobalFinancialDimensions.Count + 1), "Global Financial Dimension " + (GlobalFinancialDimensions.Count + 1), "1", null);
                GlobalFinancialDimensions.Add(newFinDimension);
                
            }
            if (GlobalItemDimensions.Count == 0)
            {
                var newItemDimension = new CompanyObject((GlobalItemDimensions.Count + 1).ToString(), "GlobalItemDimension" + (GlobalItemDimensions.Count + 1), "Global Item Dimension " + (GlobalItemDimensions.Count + 1), "2", null);
                GlobalItemDimensions.Add(newItemDimension);
                newItemDimension = new CompanyObject((GlobalItemDimensions.Count + 1).ToString(), "GlobalItemDimension" + (GlobalItemDimensions.Count + 1), "Global Item Dimension " + (GlobalItemDimensions.Count + 1), "2", null);
                GlobalItemDimensions.Add(newItemDimension);
                newItemDimension = new CompanyObject((GlobalItemDimensions.Count + 1).ToString(), "GlobalItemDimension" + (GlobalItemDimensions.Count + 1), "Global Item Dimension " + (GlobalItemDimensions.Count + 1), "2", null);
                GlobalItemDimensions.Add(newItemDimension);
                newItemDimension = new CompanyObject((GlobalItemDimensions.Count + 1).ToString(), "GlobalItemDimension" + (GlobalItemDimensions.Count + 1), "Global Item Dimension " + (GlobalItemDimensions.Count + 1), "2", null);
                GlobalItemDimensions.Add(newItemDimension);
               
            }
            // Notifications are raised even when nothing was seeded.
            OnPropertyChanged(nameof(GlobalItemDimensions));
            OnPropertyChanged(nameof(GlobalFinancialDimensions));
        }
        private bool _showInfoColumn = true;
        public bool ShowInfoColumn
        {
            get { return _showInfoColumn; }
            set { _showInfoColumn = value; OnPropertyChanged(nameof(ShowInfoColumn)); }
        }
        /// <summary>
        /// Forwards the interface's event to the base class event, so handlers attached through
        /// IViewModel are stored on the base.
        /// </summary>
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent { add => base.ChangeSaveStateEvent += value; remove => base.ChangeSaveStateEvent -= value; }
    }
}
