/*
 * Lets the user reorder module types by dragging rows in a data grid. Pressing the mouse records
 * the row under the pointer. Each move with the left button held shows a popup at the pointer and
 * selects and blue-borders the row beneath it. Dropping hands the dragged and target items to the
 * execution plan's ExchangeModuleTypeName. All three methods share the inherited drag state, so
 * ClickItem must start a drag and MoveItem must set IsMoving before DropItem acts.
 */
using RenveRex.Model;
using RenveRex.Module.Classes.Base;
using RenveRex.Utility.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace RenveRex.Common.HelpClasses.DragDrop
{
    public class ModuleTypeDragDrop : DragDrop<ModuleTypeModel>
    {
        private ProcessExecutionPlan procPlan;
        private ModuleTypeModel moduleName;

        public ModuleTypeDragDrop(Popup popup, ModuleTypeModel _moduleName, ProcessExecutionPlan _procPlan)
        {
            if (popup != null)
            {
                this.popup = popup;
            }

            moduleName = _moduleName;
            procPlan = _procPlan;
            tmpGrid = null;
        }

        public override void ClickItem(MouseButtonEventArgs e)
        {
            // A press outside a grid, or on grid space with no row, clears the drag state, so
            // later moves and drops are ignored.
            if (!(e.Source is DataGrid))
            {
                ResetDragDrop();
            }
            else
            {
                tmpGrid = e.Source as DataGrid;

                curr_row = UIHelpers.TryFindFromPoint<DataGridRow>(tmpGrid, e.GetPosition(tmpGrid));

                if (curr_row == null)
                    ResetDragDrop();
                else
                {
                    IsDragging = true;
                    DraggedItem = (ModuleTypeModel)curr_row.Item;
                }
            }
        }

        public override void MoveItem(MouseEventArgs e)
        {
            // Moves count only while a pressed row is being dragged with the left button still
            // held.
            if (!(IsDragging && e.LeftButton == MouseButtonState.Pressed) || tmpGrid == null)
                return;

            IsMoving = true;

            if (curr_row != null)
            {
                prev_row = curr_row;
            }

            if (!popup.IsOpen)
            {
                popup.IsOpen = true;
            }

            Size popupSize = new Size(popup.ActualWidth, popup.ActualHeight);
            popup.PlacementRectangle = new Rect(e.GetPosition(tmpGrid), popupSize);
            Point position = e.GetPosition(tmpGrid);
            curr_row = UIHelpers.TryFindFromPoint<DataGridRow>(tmpGrid, position);

            // The row left behind loses its highlight, while a row the pointer is still over keeps
            // its border.
            if (prev_row != null)
            {
                if (curr_row != prev_row)
                {
                    prev_row.BorderThickness = new Thickness(0);
                }
            }

            if (curr_row != null)
            {
                tmpGrid.SelectedItem = curr_row.Item;
                curr_row.BorderBrush = new SolidColorBrush(Colors.Blue);
                curr_row.BorderThickness = new Thickness(0, 2, 0, 0);
            }
        }

        public override bool DropItem(Func<ModuleTypeModel, object> methodParam)
        {
            if (!(IsDragging && tmpGrid != null) || !IsMoving)
            {
                return false;
            }

            // The target is the row MoveItem last selected, not the row under the release point.
            ModuleTypeModel target = (ModuleTypeModel)tmpGrid.SelectedItem;

            // Dropping a row onto itself makes no exchange, but a null target is still passed on.
            if ((target == null || DraggedItem != target))
            {
                procPlan.ExchangeModuleTypeName(DraggedItem, target); 
            }

            // With no earlier row recorded, this returns false before the reset, so the drag state
            // stays in place.
            if (prev_row != null)
            {
                prev_row = curr_row;
            }
            else
            {
                return false;
            }

            if (curr_row != null)
                curr_row.BorderThickness = new Thickness(0);

            ResetDragDrop();
            return true;
        }
    }
}
