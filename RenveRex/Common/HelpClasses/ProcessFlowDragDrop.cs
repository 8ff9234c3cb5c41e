/*
 * Reorders the steps of a ProcessExecutionPlan by dragging rows in a WPF DataGrid. ClickItem picks
 * the dragged step from the row under the mouse. MoveItem sets IsMoving, keeps the popup at the
 * cursor, and selects and highlights the hovered row. DropItem moves the dragged step to just
 * above the selected one in executionPlan.Steps and renumbers the plan. A drop counts only after
 * at least one move with the left button held.
 */
using RenveRex.Model;
using RenveRex.Utility.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RenveRex.Common.HelpClasses
{
    public class ProcessFlowDragDrop : DragDrop<ProcessExecutionStep>
    {
        private ProcessExecutionPlan executionPlan;

        public ProcessFlowDragDrop(Popup popup, ProcessExecutionPlan executionPlan)
        {
            if (popup != null)
            {
                base.popup = popup;
            }

            this.executionPlan = executionPlan;

            tmpGrid = null;
        }

        /// <summary>
        /// Drag Drop za Combobox Selektiranje
        /// </summary>
        /// <param name="e"></param>
        public override void ClickItem(MouseButtonEventArgs e)
        {
            // A press that does not come from a grid, or that hits no row, ends a drag rather than
            // starting one.
            if (!(e.Source is DataGrid))
            {
                ResetDragDrop();
                return;
            }
            else
            {
                tmpGrid = e.Source as DataGrid;
                curr_row = UIHelpers.TryFindFromPoint<DataGridRow>((UIElement)tmpGrid, e.GetPosition(tmpGrid));
            }

            if (curr_row == null)
            {
                ResetDragDrop();
            }
            else
            {
                IsDragging = true;
                base.DraggedItem = (ProcessExecutionStep)curr_row.Item;
            }
        }

        /// <summary>
        /// Event koji se pali na MouseMove, Prebacuje se samo u slucaju selektiranja, 
        /// kada ljeva tipka nije stisnuta onda se iskljucuje
        /// </summary>
        /// <param name="e"></param>
        public override void MoveItem(MouseEventArgs e)
        {
            // Unlike the companies version, moves made without a drag are ignored here rather than
            // resetting the popup and highlights.
            if (!IsDragging || e.LeftButton != MouseButtonState.Pressed || tmpGrid == null) return; // pali se u slucaju mouseMove event-a
            else IsMoving = true;

            if (curr_row != null)
            {
                prev_row = curr_row;
            }

            if (!popup.IsOpen)
            {
                popup.IsOpen = true;
            }

            Size popupSize = new Size(popup.ActualWidth, popup.ActualHeight);
            // The popup is positioned relative to the grid itself.
            popup.PlacementRectangle = new Rect(e.GetPosition(tmpGrid), popupSize);

            Point pos = e.GetPosition(tmpGrid);
            curr_row = UIHelpers.TryFindFromPoint<DataGridRow>(tmpGrid, pos);

            if (prev_row != null && curr_row != prev_row)
                prev_row.BorderThickness = new Thickness(0);

            if (curr_row != null)
            {
                tmpGrid.SelectedItem = curr_row.Item;

                curr_row.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue);

                curr_row.BorderThickness = new Thickness(0, 2, 0, 0);
            }
        }

        public override bool DropItem(Func<ProcessExecutionStep, object> methodParam)
        {
            if (!IsDragging || tmpGrid == null || !IsMoving)
            {
                return false;
            }

            ProcessExecutionStep selectedItem = (ProcessExecutionStep)tmpGrid.SelectedItem;

            // Example: with steps [A, B, C, D], dragging A onto C removes A to get [B, C, D],
            // finds C at index 1 and inserts there, giving [B, A, C, D]. Dragging D onto B gives
            // [A, D, B, C].
            if (selectedItem == null || DraggedItem != selectedItem)
            {
                // A target that is not one of the plan's steps cancels the drop without changing
                // the list.
                if (selectedItem == null || !executionPlan.Steps.Contains(selectedItem))
                    return false;

                // Removing the step before looking up the target's index is what places the
                // dragged step directly above the target in both directions.
                executionPlan.Steps.Remove(DraggedItem);

                int index = executionPlan.Steps.IndexOf(selectedItem);
                if (index == -1)
                    return false;

                // All steps are renumbered 1..n in list order after the insert, as the plan
                // numbers them elsewhere.
                executionPlan.Steps.Insert(index, DraggedItem);
                executionPlan.RefreshIndexes();
                
                tmpGrid.SelectedItem = DraggedItem;
            }

            // Dropping on the starting row leaves the list unchanged but still returns true once a
            // move has happened.
            if (prev_row != null) prev_row = curr_row;
            else
                return false;

            if (curr_row != null)
                curr_row.BorderThickness = new Thickness(0);

            ResetDragDrop();

            return true;
        }
    }
}
