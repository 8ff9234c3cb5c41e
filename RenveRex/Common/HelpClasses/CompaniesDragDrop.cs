/*
 * Drags a company's dimension rows within a WPF DataGrid and drops them onto another row or onto
 * an empty slot. The host calls ClickItem on mouse down to pick the dragged row. It calls MoveItem
 * on each mouse move, which keeps a popup beside the cursor and highlights and selects the row
 * under it. On release it calls DropItem, which reads the grid's selected item and hands it to
 * DropMethod, and DropMethod rewrites Code, Name and Type on the two CompanyObject instances in
 * place. A Type of "-1" marks an empty slot throughout, and the caller's callback must return "-1"
 * for a placement to be accepted.
 */
using System;
using System.Windows.Controls;
using RenveRex.Model;
using System.Windows.Input;
using RenveRex.Utility.Helpers;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace RenveRex.Common.HelpClasses
{
    public class CompaniesDragDrop : DragDrop<CompanyObject>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public CompaniesDragDrop(Popup popup, bool isAx)
        {
            // ResetDragDrop and MoveItem both set popup.IsOpen, so the popup must not be null;
            // with isAx true, ClickItem never starts a drag.
            base.popup = popup;
            base.isAx = isAx;
        }
        /// <summary>
        /// Stavlja novi red u prvobitno mijesto selektiranog .
        /// </summary>
        /// <param name="targetItem"></param>
        public void DropMethod(CompanyObject targetItem, Func<CompanyObject, object> CheckSelectedDimensionsIndexes)
        {
            //stavlja u prazno polje
            if (targetItem.Type == "-1")
            {
                // Empty target slot: the dragged values move into it, and the source becomes an
                // empty slot by taking Type "-1"; the Index of either item is untouched.
                targetItem.Code = DraggedItem.Code;
                targetItem.Name = DraggedItem.Name;
                targetItem.Type = DraggedItem.Type;

                DraggedItem.Type = "-1";
            }
            else
            {
                // draggedAtTarget and targetAtDragged describe both items after a swap, each at the
                // other's index. The swap happens only when the callback returns "-1" for both, the
                // same value DropItem requires.
                CompanyObject draggedAtTarget = new CompanyObject(targetItem.Index, DraggedItem.Code, DraggedItem.Name, DraggedItem.Type, DraggedItem.Company);
                CompanyObject targetAtDragged = new CompanyObject(DraggedItem.Index, targetItem.Code, targetItem.Name, targetItem.Type, DraggedItem.Company);

                if (CheckSelectedDimensionsIndexes(draggedAtTarget).ToString() == "-1" && CheckSelectedDimensionsIndexes(targetAtDragged).ToString() == "-1")
                {
                    // Both placements accepted: only Name and Code trade places, while Type and
                    // Index stay on each item.
                    string tempName = targetItem.Name;
                    string tempCode = targetItem.Code;

                    targetItem.Name = DraggedItem.Name;
                    targetItem.Code = DraggedItem.Code;

                    DraggedItem.Code = tempCode;
                    DraggedItem.Name = tempName;
                }
                else
                {
                    // Otherwise the target's current values go to the company's AddDimension under
                    // the target's index. The target then takes the dragged Code and Name but
                    // keeps its own Type, and the source slot is marked empty.
                    DraggedItem.Company.AddDimension(
                        targetItem.Index,
                         targetItem.Code,
                            targetItem.Name,
                               targetItem.Type);

                    targetItem.Name = DraggedItem.Name;
                    targetItem.Code = DraggedItem.Code;

                    DraggedItem.Type = "-1";
                }
            }
            // Selecting the dragged object afterwards moves the grid selection to the row that now
            // holds the swapped or emptied values.
            tmpGrid.SelectedItem = DraggedItem;
        }

        /// <summary>
        /// Drag Drop za Combobox Selektiranje
        /// </summary>
        /// <param name="e"></param>
        public override void ClickItem(MouseButtonEventArgs e)
        {

            // A click whose device target is a text box view, or whose source is not the grid
            // itself, ends any drag instead of starting one.
            if (e.Device.Target.ToString() == "System.Windows.Controls.TextBoxView" || !(e.Source is DataGrid))
            {
                ResetDragDrop();
                return;
            }

            // Unless isAx stops it first, tmpGrid ends up as the clicked grid; with isAx set, no
            // drag ever starts.
            if (tmpGrid != null)
            {
                if (isAx)
                {
                    ResetDragDrop();
                    return;
                }

                if (tmpGrid != (e.Source as DataGrid))
                {
                    tmpGrid = e.Source as DataGrid;
                }
                else
                {
                    tmpGrid = e.Source as DataGrid;
                }
            }
            else
            {
                tmpGrid = e.Source as DataGrid;

                if (isAx)
                {
                    ResetDragDrop();
                    return;
                }
            }

            // The row is hit-tested at the mouse position; a click outside any row returns early
            // without touching the drag state.
            curr_row = UIHelpers.TryFindFromPoint<DataGridRow>((UIElement)e.Source, e.GetPosition(e.Source as DataGrid));

            if (curr_row == null)
            {
                return;
            }
            //onemogucava lijevi mouse na zadnjem red gdje je console combobox
            if ((curr_row.Item as CompanyObject).Type == "-1")
            {
                return;
            }

            // From here DraggedItem stays fixed until the next click, while curr_row follows the
            // mouse.
            IsDragging = true;
            DraggedItem = (CompanyObject)curr_row.Item;
        }

        /// <summary>
        /// Event koji se pali na MouseMove, Prebacuje se samo u slucaju selektiranja, 
        /// kada ljeva tipka nije stisnuta onda se iskljucuje
        /// </summary>
        /// <param name="e"></param>
        // pali se u slucaju mouseMove event-a
        public override void MoveItem(MouseEventArgs e)
        {
            // Moving without a drag in progress, or with the left button already released, closes
            // the popup and clears the row highlights.
            if (!IsDragging || e.LeftButton != MouseButtonState.Pressed)
            {
                ResetDragDrop();
                return;
            }

            if (curr_row != null)
            {
                prev_row = curr_row;
            }
            if (!popup.IsOpen)
            {
                popup.IsOpen = true;
            }

            // The popup is placed at the cursor relative to the enclosing UserControl, at its
            // current rendered size.
            Size popupSize = new Size(popup.ActualWidth, popup.ActualHeight);
            popup.PlacementRectangle = new Rect(e.GetPosition(UIHelpers.TryFindParent<UserControl>(tmpGrid)), popupSize);

            Point pos = e.GetPosition(tmpGrid);
            curr_row = UIHelpers.TryFindFromPoint<DataGridRow>(tmpGrid, pos);

            // Only the hovered row keeps the 2-pixel blue top border; the row the mouse left is
            // cleared.
            if (prev_row != null && curr_row != prev_row)
                prev_row.BorderThickness = new Thickness(0);

            if (curr_row != null)
            {
                // Selecting the hovered item is how DropItem later learns the drop target.
                tmpGrid.SelectedItem = curr_row.Item;

                curr_row.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue);

                curr_row.BorderThickness = new Thickness(0, 2, 0, 0);
            }
        }

        public override bool DropItem(Func<CompanyObject, object> methodParam)
        {
            if (!IsDragging)
            {
                return false;
            }

            CompanyObject selectedItem = (CompanyObject)tmpGrid.SelectedItem;

            // Dropping onto the row the drag started from only ends the drag.
            if (selectedItem == null | DraggedItem != selectedItem)
            {
                int index = DraggedItem.Company.SelectedDimensions.IndexOf(selectedItem);

                // The target's position in SelectedDimensions becomes a 1-based index string, so
                // position 2 gives "3". DropMethod runs only if the callback returns "-1" for the
                // dragged item placed there.
                CompanyObject draggedAtTarget = new CompanyObject((index + 1).ToString(), DraggedItem.Code, DraggedItem.Name, DraggedItem.Type, DraggedItem.Company);

                if ((string)methodParam(draggedAtTarget) == "-1")
                {
                    DropMethod(selectedItem, methodParam);
                }
            }
            else
                ResetDragDrop();

            // Only MoveItem sets prev_row, so a press released without any mouse movement returns
            // false.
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
