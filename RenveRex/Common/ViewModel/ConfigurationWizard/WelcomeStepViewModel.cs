using RenveRex.Model.UI;
using System.Windows;

namespace RenveRex.Common.ViewModel.ConfigurationWizard
{
    /// <summary>
    /// First page of the instance wizard: the welcome screen where the licence key is typed.
    /// </summary>
    [ViewExport(typeof(WelcomeStepViewModel))]
    public class WelcomeStepViewModel : StepViewModelBase, IWizardViewModel
    {
        private bool canGoNext = true;
        private bool canGoBack = false;
        private bool showInfoColumn = false;
        private Visibility wizardButtonsVisible = Visibility.Visible;

        public string ViewName { get { return "Welcome"; } }
        public int ViewSquenceNumber { get { return 1; } }
        public bool ViewIsActive { get; set; }
        public bool CanBeSkipped { get { return false; } }
        public bool CanGoNext { get { return canGoNext; } set { canGoNext = value; OnPropertyChanged("CanGoNext"); } }
        public bool CanGoBack { get { return canGoBack; } set { canGoBack = value; OnPropertyChanged("CanGoBack"); } }
        public bool ShowInfoColumn { get { return showInfoColumn; } set { showInfoColumn = value; OnPropertyChanged("ShowInfoColumn"); } }
        public Visibility WizardButtonsVisible { get { return wizardButtonsVisible; } set { wizardButtonsVisible = value; OnPropertyChanged("WizardButtonsVisible"); } }

        /// <summary>
        /// The welcome page has no work of its own; Next moves on.
        /// </summary>
        public bool? Execute()
        {
            return true;
        }

        public void OnSelected()
        {
        }

        /// <summary>
        /// Scrolls the element that got the focus into the visible part of the page.
        /// </summary>
        public void GotFocus(UIElement element)
        {
            if (element is FrameworkElement)
                (element as FrameworkElement).BringIntoView();
        }
    }
}
