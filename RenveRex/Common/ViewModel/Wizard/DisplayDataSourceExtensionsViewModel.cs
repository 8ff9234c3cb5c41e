using RenveRex.Data;
using RenveRex.Utility;
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.Wizard
{
    /// <summary>
    /// A module that data source extensions add tables to; the details read "extension details,data
    /// source ID".
    /// </summary>
    public class ModuleNameExternal : ViewModelBase<ModuleNameExternal>
    {
        public string ModuleName { get; set; }
        public string ModuleNameDetails { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }

    /// <summary>
    /// Lists the extension modules of the data sources. Opened from a wizard (IsCWVM) the ticked
    /// modules filter the source tables; opened from the tables and columns view it only shows
    /// them.
    /// </summary>
    public class DisplayDataSourceExtensionsViewModel : ViewModelBase<DisplayDataSourceExtensionsViewModel>
    {
        public List<ModuleNameExternal> DSModuleNamesFiltered { get; private set; }

        public bool IsCWVM { get; set; }
        public bool IsTablesColumnsVM { get; set; }

        public DisplayDataSourceExtensionsViewModel(List<ModuleNameExternal> moduleNames, AppInstance app)
        {
            DSModuleNamesFiltered = moduleNames;
        }
    }
}
