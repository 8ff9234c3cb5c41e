/*
 * Edits three fact-table flags through a window, copying them from a measure group's fact object
 * into bindable properties and writing them back only on request. The constructor finds the fact
 * object inside either the multidimensional or the tabular measure group type, then copies the
 * flags in. Changes made in the window stay in this view model until ApplyFactProperties copies
 * them back to the fact object.
 */
using RenveRex.Utility;
using RenveRex.Common.View.CubeWizard;
using System.Windows;

using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class FactPropertiesWindowViewModel : ViewModelBase<FactPropertiesWindowViewModel>
    {
        private bool _isTabular;
        /// <summary>
        /// Nothing in this class sets IsTabular, so it stays false unless a caller assigns it.
        /// </summary>
        public bool IsTabular
        {
            get => _isTabular; set
            {
                _isTabular = value;
                OnPropertyChanged("IsTabular");
            }
        }
        public IMeasureGroupObject MgObject { get; set; }

        public FactObjectCore FactObject { get; set; }

        private bool _useIncremental = false;
        private bool _useCompanyID = false;
        private bool _useColumnStoreIndexOnTempTable = false;
        public bool UseIncremental { get { return _useIncremental; } set { _useIncremental = value; OnPropertyChanged("UseIncremental"); } }
        public bool UseCompanyID { get { return _useCompanyID; } set { _useCompanyID = value; OnPropertyChanged("UseCompanyID"); } }
        public bool UseColumnStoreIndexOnTempTable { get { return _useColumnStoreIndexOnTempTable; } set { _useColumnStoreIndexOnTempTable = value; OnPropertyChanged("UseColumnStoreIndexOnTempTable"); } }
        /// <summary>
        /// Only the two concrete measure group types yield a FactObject. With any other
        /// implementation, or a null argument, FactObject stays null, so loading and applying both
        /// do nothing.
        /// </summary>
        public FactPropertiesWindowViewModel(IMeasureGroupObject factObject)
        {
            MgObject = factObject;
            if (MgObject is MeasureGroupObject)
                FactObject = ((MgObject) as MeasureGroupObject).FactObject;
            else if (MgObject is TabularMeasureGroupObject)
                FactObject = ((MgObject) as TabularMeasureGroupObject).FactObject;
            // Loads the fact object's current flags, so the window opens showing the stored values
            // rather than false.
            InitViewModelProperties(); 
        }
        protected virtual void InitViewModelProperties()
        {
            if (FactObject != null)
            {
                UseIncremental = FactObject.UseIncremental;
                UseCompanyID = FactObject.UseCompanyID;
                UseColumnStoreIndexOnTempTable = FactObject.UseColumnStoreIndexOnTempTable;
            }
        }
        /// <summary>
        /// Copies the edited flags back. Until this is called, the fact object keeps its original
        /// values.
        /// </summary>
        public virtual void ApplyFactProperties()
        {
            if (FactObject != null)
            {
                FactObject.UseIncremental = UseIncremental;
                FactObject.UseCompanyID = UseCompanyID;
                FactObject.UseColumnStoreIndexOnTempTable = UseColumnStoreIndexOnTempTable;
            }
        }
    }


    /// <summary>
    /// Adds no members and passes the measure group straight to the base constructor.
    /// </summary>
    public class FactPropertiesWindowViewModelMultiDim : FactPropertiesWindowViewModel
    {
        public FactPropertiesWindowViewModelMultiDim(IMeasureGroupObject mgObject)
            : base(mgObject)
        {
        }
    }
}
