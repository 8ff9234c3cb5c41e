/*
 * Keeps the selected tab item in static, process-wide state and maps its view-model type to a
 * ribbon tab index. Setting SelectedItem raises SelectionChanged every time, even when the same
 * item is assigned again.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Common.ViewModel.Wizard;

namespace RenveRex.Common.HelpClasses
{
    public class TabHelper
    {
        public delegate void TabChangedHandler();
        public static event TabChangedHandler SelectionChanged;

        public static bool CanChangeIndex = true;

        private static object _selectedItem = null;
        public static object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                // The null check is needed because invoking an event that has no subscribers would
                // throw.
                if (SelectionChanged != null)
                    SelectionChanged();
            }
        }

        public static int GetRibbonTabIndex()
        {
            if (SelectedItem == null)
                return -1;

            // Types are compared exactly, so a subclass of a listed view model falls through to
            // -1, and indexes 4 and 5 are never returned.
            if(SelectedItem.GetType() == typeof(DeployViewViewModel) || SelectedItem.GetType() == typeof(CompaniesViewViewModel))
            {
                return 0;
            }
            if(SelectedItem.GetType() == typeof(ProcessFlowViewModel) || SelectedItem.GetType() == typeof(ProcessFlowSSISViewModel))
            {
                return 1;
            }
            if(SelectedItem.GetType() == typeof(CubeWizardMainWindowViewModel))
            {
                return 2;
            }
            if(SelectedItem.GetType() == typeof(TableColumnsViewViewModel))
            {
                return 3;
            }
            if(SelectedItem.GetType() == typeof(PbiDatamartMainWindowViewModel) || SelectedItem.GetType() == typeof(PbiProcessFlowMainWindowViewModel))
            {
                return 6;
            }

            return -1;
        }
    }
}
