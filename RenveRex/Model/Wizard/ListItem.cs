/*
 * Represents one named list entry that also carries an ID, an image and an arbitrary attached
 * object. Name, IsEditable and IsInEditMode raise change notifications through OnPropertyChanged,
 * while ID, Image and Item raise none. Edit mode depends on editability: IsInEditMode can only
 * hold true while IsEditable is true.
 */
using RenveRex.Utility;

namespace RenveRex.Model.Wizard
{
    public class ListItem : ViewModelBase<ListItem>
    {

        private string name;
        private bool isEditable = false;
        private bool isInEditMode;


        private int id;
        public int ID { get { return id; } set { id = value; } }
        private object image;
        public object Image { get { return image; } set { image = value; } }
        private object item;
        public object Item { get { return item; } set { item = value; } }

        /// <summary>
        /// The field is assigned directly, so building an item raises no Name change notification.
        /// </summary>
        public ListItem(string name)
          : base()
        {
            this.name = name;
        }


        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        public bool IsEditable
        {
            get
            {
                return isEditable;
            }
            set
            {
                isEditable = value;
                OnPropertyChanged("IsEditable");
                // IsInEditMode is announced too because its allowed value depends on IsEditable,
                // though its stored field is left unchanged here.
                OnPropertyChanged("IsInEditMode");
            }
        }
        public bool IsInEditMode
        {
            get
            {
                return isInEditMode;
            }
            set
            {
                // For example, with IsEditable false, setting IsInEditMode to true stores false,
                // and the change is still announced.
                if (isEditable == false)
                    isInEditMode = false;
                else
                    isInEditMode = value;

                OnPropertyChanged("IsInEditMode");
            }
        }
        public override string ToString()
        {
            // The display text of the item is its Name.
            return Name;
        }
    }
}
