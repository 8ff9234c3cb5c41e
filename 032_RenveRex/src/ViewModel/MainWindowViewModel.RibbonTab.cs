using RenveRex.Common.HelpClasses;

namespace RenveRex.ViewModel
{
    // The ribbon tab of the selected item, apart from MainWindowViewModel.cs so that the main window builds
    // while TabHelper does not compile yet (KeptOut.props keeps this file out until it does).
    public partial class MainWindowViewModel
    {
        public int CurrentRibbonTabIndex => TabHelper.GetRibbonTabIndex();
    }
}
