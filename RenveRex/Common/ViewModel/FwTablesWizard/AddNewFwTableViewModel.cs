/*
 * Holds the dialog state for naming a new help-type framework table, enabling the add button only
 * for a name that is not blank and is not used by any framework table of the data source.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Framework;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using System.Linq;

namespace RenveRex.Common.ViewModel.FwTablesWizard
{
    /// <summary>
    /// Names a new framework (help) table; the name must be one no framework table of the data
    /// source has yet.
    /// </summary>
    public class AddNewFwTableViewModel : ViewModelBase<AddNewFwTableViewModel>
    {
        public DataSource4Customization DataSource { get; private set; }

        public FrameworkTableObject NewTableObject { get; private set; }

        public AddNewFwTableViewModel(DataSource4Customization dataSource)
        {
            DataSource = dataSource;
            // The table object exists from the start as a help table, and the typed name is
            // written straight into it.
            NewTableObject = new FrameworkTableObject(DwhObjectType.Help);
        }

        public string TableName
        {
            get { return NewTableObject.DWHTableName; }
            set
            {
                NewTableObject.SetDwhTableName(value);
                OnPropertyChanged("TableName");
                // IsAddButtonEnabled depends on the name, so it is renotified on every change.
                OnPropertyChanged("IsAddButtonEnabled");
            }
        }

        /// <summary>
        /// Names are compared exactly, so ones differing only in case count as different; a null
        /// data source skips the duplicate check.
        /// </summary>
        public bool IsAddButtonEnabled => !string.IsNullOrWhiteSpace(TableName)
                                          && (DataSource == null || !DataSource.FrameworkTableObjects.Any(x => x.DWHTableName == TableName));
    }
}
