using RenveRex.Common.HelpClasses;

namespace RenveRex.ViewModel
{
    // The ribbon tab of the selected item.
    public partial class MainWindowViewModel
    {
        public int CurrentRibbonTabIndex => TabHelper.GetRibbonTabIndex();
    }
}
