/*
 * Holds the bindable state of one wizard navigation button: the step's name and sequence number,
 * plus active, finished and enabled flags. The flags and the sequence number raise change
 * notifications through OnPropertyChanged when set, and activating a button also marks it
 * unfinished.
 */
using System.Runtime.CompilerServices;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.Wizard
{
    public class WizardButton : ViewModelBase<WizardButton>
    {
        public WizardButton() { }
        /// <summary>
        /// ViewIsActive is assigned last so that passing true runs its setter and sets IsFinished
        /// to false; passing false leaves IsFinished null.
        /// </summary>
        public WizardButton(string ViewName, bool ViewIsActive, int ViewSquenceNumber)
        {
            this.ViewName = ViewName;
            this.ViewSquenceNumber = ViewSquenceNumber;
            this.ViewIsActive = ViewIsActive;
        }
        public string ViewName { get; set; }
        private bool viewIsActive;
        public bool ViewIsActive
        {
            get { return viewIsActive; }
            set
            {
                viewIsActive = value;
                // Only activation changes IsFinished; setting the flag to false keeps the existing
                // finished state.
                if (value) IsFinished = false;
                OnPropertyChanged("ViewIsActive");
            }
        }

        public string ViewStepNumberString
        {
            get { return ViewSquenceNumber.ToString(); }
        }
        /// <summary>
        /// Starts as null, meaning neither finished nor unfinished until code sets it; the virtual
        /// cube wizard treats only true as finished.
        /// </summary>
        private bool? isFinished = null;
        public bool? IsFinished
        {
            get { return isFinished; }
            set
            {
                isFinished = value;
                OnPropertyChanged("IsFinished");
            }
        }
        private int viewSquenceNumber = 0;
        public int ViewSquenceNumber
        {
            get { return viewSquenceNumber; }
            set
            {
                viewSquenceNumber = value;
                OnPropertyChanged("ViewSquenceNumber");
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set { _isEnabled = value; OnPropertyChanged(nameof(IsEnabled)); }
        }
        /// <summary>
        /// Buttons start enabled.
        /// </summary>
        private bool _isEnabled = true;
    }
}
