/*
 * Behaves like the standard WPF DataGrid, except that a selection change skips the base handling
 * when UI Automation listens for selection events and nothing is selected.
 */
using RenveRex.Model.Enums;
using RenveRex.Utility;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace RenveRex.Common.Controls
{
    public class DataGrid : System.Windows.Controls.DataGrid
    {
        // must override in order to prevent post processing
        protected override
        void OnSelectionChanged(
            SelectionChangedEventArgs e
        )
        {
            if (
                AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementSelected) ||
                AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementAddedToSelection) ||
                AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementRemovedFromSelection)
            )
            {
                // E.g. clearing the selection while an automation client listens leaves
                // SelectedItem null, and the method returns before the base call.
                if (SelectedItem == null)
                    return;
            }

            base.OnSelectionChanged(e);
        }
    }
}
