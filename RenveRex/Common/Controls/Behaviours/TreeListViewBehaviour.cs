/*
 * Runs an ICommand with the selected item whenever a Selector's selection changes, configured
 * through the ItemSelected attached property. Setting a command hooks SelectionChanged to one
 * static handler and clearing it unhooks; elements that are not Selectors are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RenveRex.Common.Controls.Behaviours
{
    class TreeListViewBehaviour
    {
        public static DependencyProperty ItemSelectedProperty = DependencyProperty.RegisterAttached(
            "ItemSelected",
            typeof(ICommand),
            typeof(TreeListViewBehaviour),
            new FrameworkPropertyMetadata(null, ItemSelectedChanged));

        public static void SetItemSelected(DependencyObject target, ICommand value)
        {
            target.SetValue(ItemSelectedProperty, value);
        }

        private static void ItemSelectedChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var element = target as Selector;
            if (element != null)
            {
                // Replacing one non-null command with another leaves the single subscription in
                // place; the handler reads the current value on each event, so the new command
                // runs.
                if (e.NewValue != null && e.OldValue == null)
                {
                    element.SelectionChanged += element_SelectionChanged;
                }
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.SelectionChanged -= element_SelectionChanged;
                }
            }
        }

        private static void element_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var element = sender as Selector;
            if (element != null)
            {
                var command = (ICommand)element.GetValue(ItemSelectedProperty);
                // SelectedItem is null once the selection is cleared, so the command must accept a
                // null parameter.
                command.Execute(element.SelectedItem);
            }
        }
    }
}
