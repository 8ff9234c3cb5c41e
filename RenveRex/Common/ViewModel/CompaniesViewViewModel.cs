/*
 * Backs the "Companies" tab: it lists the companies of the current instance, lets the user select
 * them, edit their country and currency fields, and assign, remove or drag-reorder their
 * dimensions. Companies is rebuilt on every read from App.Instance, so it always reflects the
 * current instance, and a null instance yields null lists. Dimension edits on one company are
 * checked against the other companies by CheckSelectedDimensionsIndexes. When more than one
 * company is selected, SelectNextDimension carries a selected company's dimensions over to the
 * others. After a change, most handlers call ChangeSaveState(true). Drag and drop runs as click,
 * move, drop, with a CompaniesDragDrop object that lives only for one drag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RenveRex.Common.Controls;
using RenveRex.Common.HelpClasses;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.UI;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// Exported through MEF, and its imports (LoggerService, LicenseProvider, App) are filled by
    /// composition, so they are null on an instance built directly with new.
    /// </summary>
    [InheritedExport]
    [ViewExport(typeof(CompaniesViewViewModel))]
    public class CompaniesViewViewModel : WorkspaceViewModel, ITabViewModel
    {
        #region Constructor

        public CompaniesViewViewModel()
        {
            TabCaption = "Companies";
        }

        #endregion // Constructor

        #region Fields

        /// <summary>
        /// Filled by Refresh with the companies that were selected at that moment.
        /// </summary>
        protected List<Company> _selectedCompaniesSnapshot;

        #endregion // Fields

        #region LoggerService

        [Import("LoggerService", AllowRecomposition = true)]
        public LoggerService LoggerService { get; set; }

        #endregion // LoggerService

        #region LicenseProvider

        [Import(typeof(ILicenseProvider))]
        public ILicenseProvider LicenseProvider { get; set; }

        #endregion

        #region Instance

        /// <summary>
        /// Proxies the shared App.Instance, so every view model that imports the same AppInstance
        /// sees the same value.
        /// </summary>
        public RalreTo Instance
        {
            get
            {
                return App.Instance;
            }
            set
            {
                // Clears the stale dimension selections of the incoming instance before it becomes
                // current; a null value skips this and is stored as is.
                if (value != null)
                {
                    value.RemoveSelectedDimensions();
                }

                App.Instance = value;
                // Companies is computed from Instance, so it is raised too, letting bindings
                // re-read the company list for the new instance.
                OnPropertyChanged("Companies");
                OnPropertyChanged("Instance");
            }
        }

        #endregion // Instance

        #region Companies

        /// <summary>
        /// Returns a new list on every read, built from DataSourcesMultiTenant, with one entry per
        /// company in each of those data sources in order. Code that calls this several times in a
        /// row, such as CompanySelected, relies on the data sources staying unchanged so that the
        /// positions match between reads.
        /// </summary>
        public List<Company> Companies
        {
            get 
            {
                if (Instance != null)
                {
                    return DataSourcesMultiTenant.SelectMany(i => i.Companies).ToList();
                }
                else
                    return null;
            }
        }

        #endregion // Companies

        #region DataSources

        public List<DatabaseDataSource> DataSources
        {
            get
            {
                if (Instance != null)
                    return Instance.DataSources.ToList();
                else
                    return null;
            }
        }

        #endregion //DataSources

        #region DataSourcesMultiTenant

        /// <summary>
        /// Keeps only the data sources whose IsTenantMode is false; Companies is built from these
        /// alone, while DataSources returns all of them.
        /// </summary>
        public List<DatabaseDataSource> DataSourcesMultiTenant
        {
            get
            {
                if (Instance != null)
                    return Instance.DataSources.Where(o => o.IsTenantMode == false).ToList();
                else
                    return null;
            }
        }

        #endregion //DataSourcesMultiTenant

        #region AppInstance

        [Import("AppInstance")]
        protected AppInstance App { get; set; }

        #endregion // AppInstance

        private string SelectedDimensionCode { get; set; }

        #region Public Properties

        /// <summary>
        /// Passed into each CompaniesDragDrop so that drag handling can differ for an instance of
        /// BI4AXInstance type.
        /// </summary>
        public bool IsAX
        {
            get
            {
                if (Instance != null)
                    return Instance is BI4AXInstance;
                else
                    return false;
            }
        }

        public bool IsNav
        {
            get
            {
                if (Instance != null)
                    return Instance is Model.Nav.BI4NavInstance;
                else
                    return false;
            }
        }

        private DelegateCommand<CompanyObject> _addDimensionCommand;
        /// <summary>
        /// Each command here is created on first read and then cached, so bindings always get the
        /// same command object for the life of the view model.
        /// </summary>
        public DelegateCommand<CompanyObject> AddDimensionCommand
        {
            get
            {
                if (_addDimensionCommand == null)
                    _addDimensionCommand = new DelegateCommand<CompanyObject>(OnAddDimensionCommand);

                return _addDimensionCommand;
            }
        }

        protected void OnAddDimensionCommand(CompanyObject currentCompDimInfo)
        {
            AddDimension(currentCompDimInfo);
        }

        private DelegateCommand<CompanyObject> _removeDimensionCommand;
        public DelegateCommand<CompanyObject> RemoveDimensionCommand
        {
            get
            {
                if (_removeDimensionCommand == null)
                    _removeDimensionCommand = new DelegateCommand<CompanyObject>(OnRemoveDimensionCommand);

                return _removeDimensionCommand;
            }
        }

        protected void OnRemoveDimensionCommand(CompanyObject currentCompDimInfo)
        {
            RemoveDimension(currentCompDimInfo);
        }

        private DelegateCommand _localCurrencyChangedCommand;
        public DelegateCommand LocalCurrencyChangedCommand
        {
            get 
            {
                if (_localCurrencyChangedCommand == null)
                    _localCurrencyChangedCommand = new DelegateCommand(OnLocalCurrencyChangedCommand);

                return _localCurrencyChangedCommand;
            }
        }

        /// <summary>
        /// Only calls ChangeSaveState(true), as the other edit handlers do after a change.
        /// </summary>
        protected void OnLocalCurrencyChangedCommand()
        {
            base.ChangeSaveState(true);
        }

        private DelegateCommand<TextChangedEventArgs> _textChangedCompanyDimensionsCommand;
        public DelegateCommand<TextChangedEventArgs> TextChangedCompanyDimensionsCommand
        {
            get
            {
                if (_textChangedCompanyDimensionsCommand == null)
                    _textChangedCompanyDimensionsCommand = new DelegateCommand<TextChangedEventArgs>(OnTextChangedCompanyDimensionsCommand);

                return _textChangedCompanyDimensionsCommand;
            }
        }

        protected void OnTextChangedCompanyDimensionsCommand(TextChangedEventArgs dpo)
        {
            TextChangedCompanyDimensions(dpo);
        }

        private DelegateCommand<TextChangedEventArgs> _textChangedAXItems;
        public DelegateCommand<TextChangedEventArgs> TextChangedAXItemsCommand
        {
            get
            {
                if (_textChangedAXItems == null)
                    _textChangedAXItems = new DelegateCommand<TextChangedEventArgs>(OnTextChangedAXItems);

                return _textChangedAXItems;
            }
        }

        /// <summary>
        /// Handles edits of an item dimension text box. A blank text removes the dimension. Text
        /// equal to the default label sets Type "-1", which the count and conflict checks skip. Any
        /// other text sets Type "1" and is checked against the other companies.
        /// </summary>
        protected void OnTextChangedAXItems(TextChangedEventArgs dpo)
        {
            // The edited CompanyObject comes from the text box Tag, unlike
            // TextChangedCompanyDimensions, which reads DataContext.
            CompanyObject changedObj = (dpo.Source as TextBox).Tag as CompanyObject;

            if (changedObj == null)
                return;

            if ((dpo.Source as TextBox).Text.Trim() != "")
            {
                // Matches, ignoring case, the label built from the object's Index, e.g. Index "2"
                // gives "Item Dimension 2"; it returns here before ChangeSaveState.
                if ((dpo.Source as TextBox).Text.Equals("Item Dimension " + changedObj.Index, StringComparison.InvariantCultureIgnoreCase))
                {
                    changedObj.Type = "-1";
                    return;
                }
                else
                {
                    changedObj.Type = "1";

                    // Any value other than "-1" is the position of a same-named dimension in
                    // another company, so the new entry is warned about and removed.
                    string message = CheckSelectedDimensionsIndexes(changedObj);

                    if (message != "-1" && message != "Same")
                    {
                        LoggerService.ShowWarning("WARNING_11");
                        OnRemoveDimensionCommand(changedObj);
                    }
                    else if (message == "Same")
                    {
                        LoggerService.ShowWarning("WARNING_10");
                        OnRemoveDimensionCommand(changedObj);
                    }
                    else
                    {
                        // Index is 1-based, so Index "3" sets Type on element 2 of
                        // SelectedItemDimensions of the company matched by name and data source
                        // ID.
                        Companies.FirstOrDefault(x => x.Name == changedObj.Company.Name && x.DataSourceID == changedObj.Company.DataSourceID).SelectedItemDimensions.ElementAt(int.Parse(changedObj.Index) - 1).Type = "1";
                    }
                }
            }
            else
            {
                OnRemoveDimensionCommand(changedObj);
            }

            // Instance is raised so bindings that go through the instance re-read the dimension
            // lists.
            base.ChangeSaveState(true);
            OnPropertyChanged("Instance");
        }

        private DelegateCommand<TextChangedEventArgs> _comboBoxCountryTextChanged;
        public DelegateCommand<TextChangedEventArgs> ComboBoxCountryTextChanged
        {
            get
            {
                if (_comboBoxCountryTextChanged == null)
                    _comboBoxCountryTextChanged = new DelegateCommand<TextChangedEventArgs>(OnComboBoxCountryTextChanged);

                return _comboBoxCountryTextChanged;
            }
        }

        /// <summary>
        /// Lets the country combo box take free text. The typed text is compared, after ToUpperTrim
        /// on both sides, with each item's Name. A match is selected. Otherwise the last item of
        /// the collection is used as a free-text slot that takes the typed text.
        /// </summary>
        protected void OnComboBoxCountryTextChanged(TextChangedEventArgs e)
        {
            var itemSource = (e.Source as ComboBoxWithCommand).ItemsSource as System.Collections.ObjectModel.ObservableCollection<CompanyObject>;

            if ((e.Source as ComboBoxWithCommand).SelectedItem == null)
                return;

            var selectedCountry = (e.Source as ComboBoxWithCommand).Text;

            // Example: items A, B and a last slot; typing " b" picks B, while typing "C" writes
            // "C" into the slot.
            CompanyObject find = itemSource.FirstOrDefault(c => c.Name.ToUpperTrim() == selectedCountry.ToUpperTrim());

            // With no match, the last item gets the text as both Name and Code, so the text works
            // as its own code.
            if (find == null)
            {
                itemSource[itemSource.Count - 1].Name = selectedCountry;
                itemSource[itemSource.Count - 1].Code = selectedCountry;

                // Moves the caret to the end of the text with nothing selected, so the next key
                // press adds to the text instead of replacing it.
                if (e.OriginalSource is TextBox)
                {
                    (e.OriginalSource as TextBox).SelectionLength = 0;
                    (e.OriginalSource as TextBox).SelectionStart = selectedCountry.Length;
                }

                (e.Source as ComboBoxWithCommand).SelectedIndex = itemSource.Count - 1;
            }
            else
            {
                (e.Source as ComboBoxWithCommand).SelectedItem = find;
            }

            base.ChangeSaveState(true);
        }

        /// <summary>
        /// Copies the chosen country code and name onto the company.
        /// </summary>
        protected void ChangeCountry(string companyCode, string companyName, Company company)
        {
            company.CountryCode = companyCode;
            company.CountryName = companyName;
        }        

        /// <summary>
        /// Item1 is a data source ID and Item2 the chosen country item, whose Company is the
        /// company to update; the data source lookup only checks that the ID exists.
        /// </summary>
        private void CountryChanged(Tuple<string, CompanyObject> comboBoxInfo)
        {
            DatabaseDataSource dataSource = Instance.DataSources.FirstOrDefault(ds => ds.ID == comboBoxInfo.Item1);
            if (dataSource != null && comboBoxInfo.Item2.Company != null)
            {
                ChangeCountry(comboBoxInfo.Item2.Code, comboBoxInfo.Item2.Name, comboBoxInfo.Item2.Company);
                base.ChangeSaveState(true);
            }
        }

        private DelegateCommand<TextChangedEventArgs> _additionalCurrencyTextChanged;
        public DelegateCommand<TextChangedEventArgs> AdditionalCurrencyTextChanged
        {
            get
            {
                if (_additionalCurrencyTextChanged == null)
                    _additionalCurrencyTextChanged = new DelegateCommand<TextChangedEventArgs>(OnAdditionalCurrencyTextChanged);

                return _additionalCurrencyTextChanged;
            }
        }

        /// <summary>
        /// Works like the country handler, on a collection of plain strings, with the last string
        /// used as the free-text slot.
        /// </summary>
        private void OnAdditionalCurrencyTextChanged(TextChangedEventArgs e)
        {
            if ((e.Source as ComboBoxWithCommand).SelectedItem == null)
                return;

            var itemSource = (e.Source as ComboBoxWithCommand).ItemsSource as System.Collections.ObjectModel.ObservableCollection<string>;
            var additionalCurrency = (e.Source as ComboBoxWithCommand).Text;

            string find = itemSource.FirstOrDefault(c => c.ToUpperTrim() == additionalCurrency.ToUpperTrim());

            // With no match, the selection is cleared before the last slot is overwritten and then
            // set to that slot, so the replaced string is not the current selection while it is
            // swapped; the caret is moved to the end afterwards.
            if (string.IsNullOrWhiteSpace(find))
            {
                (e.Source as ComboBoxWithCommand).SelectedIndex = -1;
                itemSource[itemSource.Count - 1] = additionalCurrency;
                (e.Source as ComboBoxWithCommand).SelectedIndex = itemSource.Count - 1;

                if (e.OriginalSource is TextBox)
                {
                    (e.OriginalSource as TextBox).SelectionLength = 0;
                    (e.OriginalSource as TextBox).SelectionStart = additionalCurrency.Length;
                }
            }
            else
            {
                (e.Source as ComboBoxWithCommand).SelectedItem = find;
            }

            base.ChangeSaveState(true);
        }

        private DelegateCommand _companyShortNameTextChanged;
        public DelegateCommand CompanyShortNameTextChanged
        {
            get
            {
                if (_companyShortNameTextChanged == null)
                    _companyShortNameTextChanged = new DelegateCommand(OnCompanyShortNameTextChanged);

                return _companyShortNameTextChanged;
            }
        }

        private void OnCompanyShortNameTextChanged()
        {
            base.ChangeSaveState(true);
        }

        private DelegateCommand<Tuple<string, CompanyObject>> _countryChangedCommand;
        public DelegateCommand<Tuple<string, CompanyObject>> CountryChangedCommand
        {
            get
            {
                if (_countryChangedCommand == null)
                    _countryChangedCommand = new DelegateCommand<Tuple<string, CompanyObject>>(OnCountryChangedCommand);

                return _countryChangedCommand;
            }
        }

        protected void OnCountryChangedCommand(Tuple<string, CompanyObject> comboBoxInfo)
        {
            CountryChanged(comboBoxInfo);
        }

        private DelegateCommand<Tuple<string, string, string>> _currencyChangedCommand;
        public DelegateCommand<Tuple<string, string, string>> CurrencyChangedCommand
        {
            get
            {
                if (_currencyChangedCommand == null)
                    _currencyChangedCommand = new DelegateCommand<Tuple<string, string, string>>(OnCurrencyChangedCommand);

                return _currencyChangedCommand;
            }
        }
        /// <summary>
        /// Item1 is a data source ID, Item2 a company name and Item3 the new additional currency;
        /// the currency is written only when it differs.
        /// </summary>
        protected void OnCurrencyChangedCommand(Tuple<string, string, string> comboBoxInfo)
        {
            // SingleOrDefault throws if two data sources share the ID or two companies in one data
            // source share the name, so both must be unique there.
            DatabaseDataSource dataSource = Instance.DataSources.SingleOrDefault(ds => ds.ID == comboBoxInfo.Item1);
            if (dataSource != null)
            {
                Company comp = dataSource.Companies.SingleOrDefault(c => c.Name == comboBoxInfo.Item2);
                if (comp != null)
                {
                    if (comp.AdditionalCurrency != comboBoxInfo.Item3)
                    {
                        comp.AdditionalCurrency = comboBoxInfo.Item3;
                    }
                }
            }
        }

        private DelegateCommand<string[]> _isSelectedCommand;
        public DelegateCommand<string[]> IsSelectedCommand
        {
            get
            {
                if (_isSelectedCommand == null)
                    _isSelectedCommand = new DelegateCommand<string[]>(OnIsSelectedCommand);

                return _isSelectedCommand;
            }
        }

        /// <summary>
        /// info[0] is the data source ID and info[1] the company name; the instance session
        /// properties are saved after the selection rules run.
        /// </summary>
        protected void OnIsSelectedCommand(string[] info)
        {
            CompanySelected(info);
            this.Instance.SaveInstanceSessionDateTimeProperties();
        }

        #endregion // Public Properties

        #region Drag and drop

        /// <summary>
        /// Set from the view and read only when a new CompaniesDragDrop is built.
        /// </summary>
        public Popup Popup
        {
            private get;
            set;
        }

        public CompaniesDragDrop dragDrop
        {
            get;
            set;
        }

        /// <summary>
        /// Set to false by Refresh.
        /// </summary>
        protected bool _isNewInstanceWizard = false;

        private DelegateCommand<MouseButtonEventArgs> _clickItemCommand;
        public DelegateCommand<MouseButtonEventArgs> ClickItemCommand
        {
            get
            {
                if (_clickItemCommand == null)
                    _clickItemCommand = new DelegateCommand<MouseButtonEventArgs>(OnClickItem);

                return _clickItemCommand;
            }
        }

        /// <summary>
        /// A fresh CompaniesDragDrop is made on each click, so no state from an earlier drag
        /// remains.
        /// </summary>
        protected void OnClickItem(MouseButtonEventArgs e)
        {
            dragDrop = new CompaniesDragDrop(Popup, IsAX);
            dragDrop.ClickItem(e);

            this.OnPropertyChanged("dragDrop");

            // If the click did not pick up an item, there is no drag, so move and drop events are
            // ignored until the next click.
            if (dragDrop.DraggedItem == null)
                ResetDragDrop();
        }

        /// <summary>
        /// Lets the helper undo its own state before it is dropped, so MoveItem and DropItem do
        /// nothing until the next click.
        /// </summary>
        private void ResetDragDrop()
        {
            if (dragDrop != null)
                dragDrop.ResetDragDrop();

            dragDrop = null;
        }

        private DelegateCommand<MouseEventArgs> _moveItemCommand;
        public DelegateCommand<MouseEventArgs> MoveItemCommand
        {
            get
            {
                if (_moveItemCommand == null)
                    _moveItemCommand = new DelegateCommand<MouseEventArgs>(OnMoveItem);

                return _moveItemCommand;
            }
        }

        /// <summary>
        /// Mouse moves only matter while a drag started by OnClickItem is active.
        /// </summary>
        protected void OnMoveItem(MouseEventArgs e)
        {
            if (dragDrop != null)
            {
                dragDrop.MoveItem(e);
            }
        }

        private DelegateCommand _dropItemCommand;
        public DelegateCommand DropItemCommand
        {
            get
            {
                if (_dropItemCommand == null)
                    _dropItemCommand = new DelegateCommand(OnDropItem);

                return _dropItemCommand;
            }
        }

        /// <summary>
        /// Ends a drag and marks the view changed. The reset and ChangeSaveState run even when no
        /// drag was active.
        /// </summary>
        protected void OnDropItem()
        {
            if (dragDrop != null)
            {
                // The conflict check is passed in so that the helper can test a drop against the
                // other companies' dimensions.
                dragDrop.DropItem(CheckSelectedDimensionsIndexes);

                if (dragDrop.DraggedItem.Company != null)
                {
                    dragDrop.DraggedItem.Company.SynchronizeSelectedDimensionIndexes();
                    dragDrop.DraggedItem.Company.Refresh("SelectedDimensions");
                }
            }

            // Runs after the dragged item has been read, since the reset sets dragDrop to null.
            ResetDragDrop();

            ChangeSaveState(true);
        }

        #endregion //Drag and drop

        #region Methods

        /// <summary>
        /// Adds a dimension to its owning company. It rejects a blank name and a company already at
        /// Company.MaxDimensions. The dimension is placed at the position that any other company
        /// uses for the same name. The selected dimensions are then propagated when more than one
        /// company is selected.
        /// </summary>
        protected void AddDimension(CompanyObject companyObject)
        {
            if (companyObject == null)
                return;

            if (companyObject.Name.Trim() == "")
            {
                LoggerService.ShowWarning("WARNING_12");
            }
            else
            {
                Company selectedCompany = companyObject.Company;
                if (selectedCompany != null)
                {
                    // Entries with Type "-1" do not count toward the limit.
                    if (selectedCompany.SelectedDimensions.Where(x => x.Type != "-1").Count() == Company.MaxDimensions)
                    {
                        LoggerService.ShowWarning("WARNING_13");
                        return;
                    }

                    // "-1" when no other company has this dimension; otherwise its zero-based
                    // position there, passed on to SelectDimension.
                    string index = CheckSelectedDimensionsIndexes(companyObject);

                    if (!selectedCompany.SelectDimension(companyObject, index))
                    {
                        // The warning shows the position as 1-based, e.g. index "2" is shown as
                        // "3".
                        LoggerService.ShowWarning("WARNING_14", new string[] { companyObject.Name, (int.Parse(index) + 1).ToString() });
                    }

                    // Calls SelectNextDimension without check, which sets the company's
                    // SelectedDimension to the next dimension another selected company has and
                    // this one lacks.
                    if (Companies.Where(c => c.IsSelected).Count() > 1)
                        SelectNextDimension(selectedCompany);
                }

                selectedCompany?.Refresh("SelectedDimensions");
                // Runs even when the object has no company, as does ChangeSaveState below.
                Instance.RemoveSelectedDimensions();

                base.ChangeSaveState(true);
            }
        }

        /// <summary>
        /// Deselects the dimension, clears the instance's selected dimensions, refreshes the
        /// company and the shared instance, and then proposes the next dimension as AddDimension
        /// does.
        /// </summary>
        protected void RemoveDimension(CompanyObject currentCompDimInfo)
        {
            Company e = currentCompDimInfo.Company;
            if (e != null)
            {
                e.DeselectDimension(currentCompDimInfo);
                Instance.RemoveSelectedDimensions();
                e.Refresh("SelectedDimensions");
                App.RefreshAll("Instance");
                base.ChangeSaveState(true);

                if (Companies.Where(c => c.IsSelected).Count() > 1)
                    SelectNextDimension(e);
            }
        }

        /// <summary>
        /// Handles edits of a dimension text box for non-item dimensions. It follows the same steps
        /// as OnTextChangedAXItems, but the object comes from DataContext and the entry goes into
        /// SelectedDimensions.
        /// </summary>
        private void TextChangedCompanyDimensions(TextChangedEventArgs dpo)
        {
            CompanyObject changedObj = (dpo.Source as TextBox).DataContext as CompanyObject;

            if (changedObj == null)
                return;

            if ((dpo.Source as TextBox).Text.Trim() != "")
            {
                // The Type written depends on the instance kind: "0" for a BI4NavInstance, "1"
                // otherwise.
                if (Instance is Model.Nav.BI4NavInstance)
                    changedObj.Type = "0";
                else
                    changedObj.Type = "1";

                string message = CheckSelectedDimensionsIndexes(changedObj);
                if (message != "-1" && message != "Same")
                {
                    LoggerService.ShowWarning("WARNING_11");
                    OnRemoveDimensionCommand(changedObj);
                }
                else if (message == "Same")
                {
                    LoggerService.ShowWarning("WARNING_10");
                    OnRemoveDimensionCommand(changedObj);
                }
                else
                {
                    if (Instance is Model.Nav.BI4NavInstance)
                        Companies.FirstOrDefault(x => x.Name == changedObj.Company.Name && x.DataSourceID == changedObj.Company.DataSourceID).SelectedDimensions.ElementAt(int.Parse(changedObj.Index) - 1).Type = "0";
                    else
                        Companies.FirstOrDefault(x => x.Name == changedObj.Company.Name && x.DataSourceID == changedObj.Company.DataSourceID).SelectedDimensions.ElementAt(int.Parse(changedObj.Index) - 1).Type = "1";

                }
            }
            else
            {
                // When the text is cleared, the name is set back to the code before the dimension
                // is removed.
                changedObj.Name = changedObj.Code;
                OnRemoveDimensionCommand(changedObj);
            }

            base.ChangeSaveState(true);

            OnPropertyChanged("Instance");
        }

        /// <summary>
        /// Uses the first selected company other than selectedCompany as the reference. Normally it
        /// finds the first reference dimension that selectedCompany lacks and can take, sets it as
        /// SelectedDimension and stops. With check set and no counted dimensions on
        /// selectedCompany, it adds every reference dimension it can instead.
        /// </summary>
        public void SelectNextDimension(Company selectedCompany, bool check = false)
        {
            bool addAll = false;

            // Returns with no change when no other company is selected.
            Company companyWithDimensions = Companies.Where(x => x.IsSelected && !x.Equals(selectedCompany)).FirstOrDefault();
            if (companyWithDimensions == null)
                return;
            // Example: a newly checked company with only Type "-1" entries gets addAll, so all the
            // reference's dimensions are copied.
            if (check && selectedCompany.SelectedDimensions.Count(d => d.Type != "-1") == 0)
                addAll = true;

            foreach (var dim in companyWithDimensions.SelectedDimensions)
            {
                if (!addAll)
                {
                    // Outside addAll, dimensions already present (names compared after trimming)
                    // are skipped.
                    var found = selectedCompany.SelectedDimensions.Where(x => x.Name.Trim() == dim.Name.Trim()).FirstOrDefault();
                    if (found != null)
                    {
                        continue;
                    }
                }

                // Only names found exactly in selectedCompany.AllDimensions can be taken. In
                // addAll mode each one goes through AddDimension, so the limit and conflict rules
                // still apply.
                var match = selectedCompany.AllDimensions.Where(x => x.Name == dim.Name).FirstOrDefault();
                if (match != null)
                {
                    if (!addAll)
                    {
                        selectedCompany.SelectedDimension = match;
                        break;
                    }
                    else
                    {
                        AddDimension(match);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the per-data-source selection limit to a company just toggled, then copies
        /// dimensions onto it if others are selected.
        /// </summary>
        protected void CompanySelected(string[] info)
        {
            int index = 0;

            // Finds the company's position in Companies by data source ID and name; later lines
            // reach it through Companies[index].
            foreach (var x in Companies)
            {
                if (x.DataSourceID == info[0] && x.Name == info[1])
                {
                    break;
                }
                index++;
            }

            // The limit comes from the last data source with the company's ID; -1 means no limit.
            int max = Instance.DataSources.LastOrDefault(ds => ds.ID == Companies[index].DataSourceID).MaxSelectedCompanyCount;
            var countOfSelected = Companies.Count(c => c.IsSelected && c.DataSourceID == Companies[index].DataSourceID);

            if (max != -1)
            {
                // The count includes the toggled company, e.g. a limit of 2 with three selected in
                // that data source gives 3 > 2, so this company is unchecked and a warning shows
                // the limit and ID.
                if (countOfSelected > max)
                {
                    Companies[index].IsSelected = false;
                    LoggerService.ShowWarning("WARNING_15", new string[] { max.ToString(), Companies[index].DataSourceID });
                }
            }

            // Only a company that is still selected gets dimensions copied, with check set so that
            // an empty company receives all of them.
            if (Companies[index].IsSelected)
            {
                if (Companies.Where(c => c.IsSelected).Count() > 1)
                    SelectNextDimension(Companies[index], true);
            }

            // The step view model re-reads CanGoNext, since the selection changed.
            App.RefreshView<CompaniesStepViewModel>("CanGoNext");
            base.ChangeSaveState(true);
        }

        /// <summary>
        /// Scans every company except the owner of currentCompDimInfo, in Companies order. It
        /// returns the zero-based position, as a string, of the first counted dimension with the
        /// same trimmed name, or "-1" if none is found. Example: another company with dimensions A
        /// and B, checked for " B", gives "1".
        /// </summary>
        public string CheckSelectedDimensionsIndexes(CompanyObject currentCompDimInfo)
        {
            // All other companies are scanned, whether or not they are selected.
            List<Company> selectedCompanies = Companies.Where(x => x.Equals(currentCompDimInfo.Company) == false).ToList();
            for (int i = 0; i < selectedCompanies.Count; i++)
            {
                // Type "-1" entries never count as a match.
                CompanyObject obj = selectedCompanies[i].SelectedDimensions.FirstOrDefault(x => x.Name.Trim() == currentCompDimInfo.Name.Trim() && x.Type != "-1");
                if (obj != null)
                {
                    return selectedCompanies[i].SelectedDimensions.IndexOf(obj).ToString();
                }
            }

            return "-1";
        }

        /// <summary>
        /// Captures the current selection and raises a change for the given property name.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            // The null-conditional gives a null snapshot when there is no instance.
            _selectedCompaniesSnapshot = Companies?.Where(x => x.IsSelected)?.ToList();
            _isNewInstanceWizard = false;
            this.OnPropertyChanged(propertyName);
        }

        #endregion

    }
}
