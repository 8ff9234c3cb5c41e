using System;
using System.ComponentModel.Composition;
using RenveRex.Utility;

namespace RenveRex.Model.UI
{
    /// <summary>
    /// Base of the view models shown as a tab or workspace of the main window. It raises the
    /// save-state, save-instance and ribbon events that the main window view model listens to.
    /// </summary>
    public abstract class WorkspaceViewModel : ViewModelBase<WorkspaceViewModel>, IViewModel, IPartImportsSatisfiedNotification
    {
        public delegate void SaveInstanceHandler();
        public delegate void EnableDisableRibbonHandler(bool enable);

        public event ChangeSaveStateEventHandler ChangeSaveStateEvent;
        public event SaveInstanceHandler SaveInstanceEvent;
        public event EnableDisableRibbonHandler EnableDisableRibbonEvent;
        /// <summary>
        /// Raised when the workspace asks to be closed, e.g. when its wizard is cancelled.
        /// </summary>
        public event EventHandler RequestClose;

        public string TabCaption { get; set; }

        private bool isActive;
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        /// <summary>
        /// Set when the tab's content changed while it may not be in view (the log's new messages).
        /// </summary>
        private bool isUpdated;
        public bool IsUpdated
        {
            get { return isUpdated; }
            set
            {
                isUpdated = value;
                OnPropertyChanged("IsUpdated");
            }
        }

        public virtual void Refresh(string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }

        public virtual void OnImportsSatisfied()
        {
        }

        public void ChangeSaveState(bool isDirty = true)
        {
            ChangeSaveStateEvent?.Invoke(isDirty);
        }

        public void SaveInstance()
        {
            SaveInstanceEvent?.Invoke();
        }

        public void EnableDisableRibbon(bool enable)
        {
            EnableDisableRibbonEvent?.Invoke(enable);
        }

        protected void OnRequestClose()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
