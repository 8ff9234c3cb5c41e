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
