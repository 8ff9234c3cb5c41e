using System.Windows;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.BaseClasses
{
    /// <summary>
    /// Behind a window that adds or edits a source. Built without one it makes a new one to add;
    /// built with one it edits that one. The window closes with true on Add or Save, and the
    /// caller takes Source.
    /// </summary>
    public abstract class AddOrEditSourceViewModel<T, TViewModel> : ViewModelBase<TViewModel> where T : new()
    {
        private readonly string what;

        protected AddOrEditSourceViewModel(T source, bool isEditing, string what)
        {
            Source = source;
            IsEditing = isEditing;
            this.what = what;
        }

        public T Source { get; private set; }

        public bool IsEditing { get; private set; }

        public string Title { get { return (IsEditing ? "Edit " : "Add ") + what; } }

        public Visibility AddVisibility { get { return IsEditing ? Visibility.Collapsed : Visibility.Visible; } }

        public Visibility SaveVisibility { get { return IsEditing ? Visibility.Visible : Visibility.Collapsed; } }
    }
}
