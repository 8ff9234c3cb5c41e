/*
 * Lets a view run an ICommand whenever a DataGrid cell edit ends, through an attached property.
 * Setting it hooks the grid's CellEditEnding event to one static handler, and clearing it unhooks
 * that handler; on elements that are not DataGrids nothing is hooked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenveRex.Common.Controls.Behaviours
{
    public class DataGridBehaviour
    {
        public static DependencyProperty CellEditEndingCommand = DependencyProperty.RegisterAttached("CellEditEndingCommand", typeof(ICommand), typeof(DataGridBehaviour), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(CellEditEnding)));
        public static void SetCellEditEndingCommand(DependencyObject target, ICommand value)
        {
            target.SetValue(CellEditEndingCommand, value);
        }

        public static ICommand GetCellEditEndingCommand(DependencyObject target)
        {
            return target.GetValue(CellEditEndingCommand) as ICommand;
        }

        private static void CellEditEnding(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var element = target as DataGrid;
            if (element != null)
            {
                // Only a null-to-command change subscribes, so swapping one command for another
                // keeps a single subscription; the handler still runs the new command because it
                // reads the property on each event.
                if (e.NewValue != null && e.OldValue == null)
                {
                    element.CellEditEnding += element_CellEditEnding;
                }
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.CellEditEnding -= element_CellEditEnding;
                }
            }
        }

        private static void element_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var element = sender as DataGrid;
            if (element != null)
            {
                var command = (ICommand)element.GetValue(CellEditEndingCommand);
                // The command receives null; the edit's event data is not passed on.
                command.Execute(null);
            }
        }
    }
}
