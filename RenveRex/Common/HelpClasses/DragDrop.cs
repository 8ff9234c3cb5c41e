using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Controls;

namespace RenveRex.Common.HelpClasses
{
    /// <summary>
    /// Shared state for dragging grid rows: ClickItem starts a drag, MoveItem tracks and highlights
    /// the hovered row, and DropItem commits the drop.
    /// </summary>
    public abstract class DragDrop<T> where T:class
    {
        protected Popup popup;

        protected bool isAx;

        // Keeps track of the previous row the mouse has "hovered" over
        protected DataGridRow prev_row = null;

        // Keeps track of the current row the mouse is hovering over
        protected DataGridRow curr_row = null;

        // Keeps track of the most recently selected/active data grid
        protected DataGrid tmpGrid = null;

        // Keeps track of whether the mouse button is being held down
        protected bool IsDragging { get; set; }
        protected bool IsMoving { get; set; }

        public T DraggedItem { get; set; }

        public abstract void ClickItem(MouseButtonEventArgs e);

        public abstract void MoveItem(MouseEventArgs e);

        public abstract bool DropItem(Func<T,object> methodParam);

        // Resets the row selector to its default state
        public void ResetDragDrop()
        {
            IsDragging = false;
            popup.IsOpen = false;

            if (prev_row != null) prev_row.BorderThickness = new Thickness(0);
            if (curr_row != null) curr_row.BorderThickness = new Thickness(0);
        }
    }
}
