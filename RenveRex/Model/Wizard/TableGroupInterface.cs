/*
 * Wraps a SqlObject as a selectable entry whose description starts as the object's name. Setting
 * IsSelected maps null to null when InitialState is true, and to false otherwise. It then calls
 * the Selected or UnSelected callback to match the stored value. Visibility turns CanSelect into a
 * visibility name as text.
 */
using System;
using RenveRex.Model.SqlObjects;
using System.ComponentModel;

namespace RenveRex.Model.Wizard
{
    public class TableGroupInterface
    {
        private Action<TableGroupInterface> selected;
        private Action<TableGroupInterface> unSelected;

        public Action<TableGroupInterface> Selected { get { return selected; } set { selected = value; } }
        public Action<TableGroupInterface> UnSelected { get { return unSelected; } set { unSelected = value; } }
        private bool initialState;
        public bool InitialState { get { return initialState; } set { initialState = value; } }

        /// <summary>
        /// Writing this public field directly skips the setter, so no callback runs.
        /// </summary>
        public bool? isSelected = null;
        public bool? IsSelected
        {
            get => isSelected;
            set
            {
                // For example, with InitialState false, null is stored as false and UnSelected
                // runs; with InitialState true, null is kept and no callback runs.
                if (value == null)
                {
                    if (InitialState)
                        isSelected = value;
                    else
                        isSelected = false;
                }
                else
                    isSelected = value;

                // Both callbacks must be assigned before a true or false value is stored, because
                // Invoke on a null delegate throws NullReferenceException.
                if (isSelected == true)
                    Selected.Invoke(this);
                if (isSelected == false)
                    UnSelected.Invoke(this);
            }
        }
        private string description;
        public string Description { get { return description; } set { description = value; } }
        private SqlObject sqlObject;
        public SqlObject Object { get { return sqlObject; } set { sqlObject = value; } }
        private bool canSelect;
        public bool CanSelect { get { return canSelect; } set { canSelect = value; } }

        /// <summary>
        /// obj must not be null, since its Name is read.
        /// </summary>
        public TableGroupInterface(SqlObject obj)
        {
            Object = obj;
            Description = obj.Name;
        }

        /// <summary>
        /// Returns "Collapsed" when CanSelect is false and "Visible" otherwise.
        /// </summary>
        public string Visibility
        {
            get
            {
                if (!CanSelect)
                    return "Collapsed";
                return "Visible";
            }
        }
    }
}
