using RenveRex.Common.HelpClasses;

namespace RenveRex.ViewModel
{
    // The ribbon's selected tab: selecting a workspace selects the ribbon tab that TabHelper maps it to.
    public partial class MainWindowViewModel
    {
        private int currentRibbonTabIndex;
        public int CurrentRibbonTabIndex
        {
            get { return currentRibbonTabIndex; }
            set
            {
                currentRibbonTabIndex = value;
                OnPropertyChanged("CurrentRibbonTabIndex");
                // The Process tab (TabHelper's index 1) syncs its full/incremental flags when selected.
                if (value == 1 && Ribbons.TryGetValue(nameof(ProcessTabViewModel), out RenveRex.Model.UI.IRibbonViewModel process))
                    ((ProcessTabViewModel)process).OnSelected();
            }
        }

        private void OnTabSelectionChanged()
        {
            int index = TabHelper.GetRibbonTabIndex();
            if (index != -1 && TabHelper.CanChangeIndex)
                CurrentRibbonTabIndex = index;
        }
    }
}
