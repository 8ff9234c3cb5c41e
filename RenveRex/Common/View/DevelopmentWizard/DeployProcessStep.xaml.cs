/*
 * Deploy step of the development wizard that, while loaded, takes over the wizard's shared Next,
 * Back and Cancel buttons, which it finds by name in the surrounding visual tree. On Loaded it
 * finds the grids and buttons, relabels Next as Run bound to DeployCommand and Cancel as Close,
 * and keeps the original Next command. TaskStarted from the view model turns Next into a Cancel
 * button. TaskExecuted either shows Finish on success or returns Next to Run on failure. Unloaded
 * puts back the labels, command and visibility when a command was kept, and drops its handlers.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using RenveRex.Common.ViewModel;
using RenveRex.Common.ViewModel.DevelopmentWizard;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using RenveRex.Utility.Helpers;

namespace RenveRex.Common.View.DevelopmentWizard
{
    /// <summary>
    /// Interaction logic for DeployProcessStep.xaml
    /// </summary>
    [Export(typeof(IDevelopmentWizardView))]
    public partial class DeployProcessStep : UserControl, IDevelopmentWizardView
    {
        /// <summary>
        /// MEF hands in the view model locator when it composes the step, which gives the step its view model.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DevelopmentWizard.DeployProcessStepViewModel>(); } }


        /// <summary>
        /// Cached references into the wizard shell around this step, filled by SetVisualProperties;
        /// button changes happen only when all six were found.
        /// </summary>
        private Button nextBtn;
        private Button backBtn;
        private Button cancelBtn;
        private FrameworkElement centerGrid;
        private FrameworkElement actionsGrid;
        private FrameworkElement contentGrid;

        public DeployProcessStep()
        {
            InitializeComponent();
            // Loaded subscribes to the view model's task events and Unloaded removes them, so
            // those events reach this view only while it is in the tree.
            this.Loaded += new RoutedEventHandler(Step5View_Loaded);
            this.Unloaded += new RoutedEventHandler(Step5View_Unloaded);
        }



        private void Step5View_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes the Visibility watcher that SetVisualProperties adds on each Loaded.
            if (actionsGrid != null)
                descriptor.RemoveValueChanged(actionsGrid, LoggerPanel_VisibilityChanged);
            // oldNextCommand is assigned only in a Loaded that found all six elements, so a
            // non-null value means the shell buttons were relabelled and need restoring.
            if (oldNextCommand != null)
            {
                if (IsNoVisualNull())
                {
                    actionsGrid.IsEnabled = true;
                    nextBtn.Content = "Next";
                    nextBtn.Command = oldNextCommand;
                    cancelBtn.Content = "Cancel";
                    cancelBtn.Visibility = Visibility.Visible;
                    centerGrid.IsEnabled = true;
                    nextBtn.Visibility = Visibility.Visible;
                    backBtn.Visibility = Visibility.Visible;
                    
                }
                // Clearing the cache makes the next Loaded look the elements up again instead of
                // reusing these references.
                nextBtn = null;
                backBtn = null;
                cancelBtn = null;
                centerGrid = null;
                actionsGrid = null;
                contentGrid = null;   
            }

            (ViewModel as DeployProcessStepViewModel).ShowLog = false;
            // Removing a freshly created delegate works because delegate equality compares target
            // and method.
            this.ViewModel.TaskExecuted -= new TaskExecutedEventHandler(ViewModel_TaskExecuted);
            this.ViewModel.TaskStarted -= new TaskStartedEventHandler(ViewModel_TaskStarted);
        }



        private void Step5View_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.TaskExecuted += new TaskExecutedEventHandler(ViewModel_TaskExecuted);
            this.ViewModel.TaskStarted += new TaskStartedEventHandler(ViewModel_TaskStarted);
            // Looks up only the elements still null, so references kept from an earlier load are
            // reused.
            SetVisualProperties();
            if (IsNoVisualNull())
            {
                actionsGrid.IsEnabled = true;
                nextBtn.IsEnabled = true;
                nextBtn.Content = "Run";
                // Kept so Unloaded can give the shell its own Next command back; a command that is
                // not a DelegateCommand is stored as null, and Unloaded then skips the restore.
                oldNextCommand = nextBtn.Command as DelegateCommand;
                nextBtn.Command = (ViewModel as DeployProcessStepViewModel).DeployCommand;
                cancelBtn.Content = "Close";
            }
            
        }

        /// <summary>
        /// True only when every cached element was found; each button update below checks it, so a
        /// partial lookup leaves the shell untouched.
        /// </summary>
        private bool IsNoVisualNull()
        {
            if (nextBtn != null && backBtn != null && cancelBtn != null && centerGrid != null && actionsGrid != null && contentGrid != null)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Gets CenterGrid through FindParent from uc, ContentGrid under CenterGrid, ActionsGrid
        /// under CenterGrid's parent, and the three buttons under ActionsGrid. Each is searched
        /// only while its field is null, and a missing grid stops the lookups that depend on it.
        /// </summary>
        private void SetVisualProperties()
        {
            if (centerGrid == null)
                centerGrid = uc.FindParent<FrameworkElement>("CenterGrid");
            if (centerGrid != null)
            {
                if (contentGrid == null)
                    contentGrid = centerGrid.FindChild<FrameworkElement>("ContentGrid");
                if (actionsGrid == null)
                    actionsGrid = centerGrid.Parent.FindChild<FrameworkElement>("ActionsGrid");
                if (actionsGrid != null)
                {
                    // Adds a handler on each Loaded; Unloaded removes it again.
                    descriptor.AddValueChanged(actionsGrid, LoggerPanel_VisibilityChanged);
                    if (backBtn == null)
                        backBtn = actionsGrid.FindChild<Button>("backBtn");
                    if (cancelBtn == null)
                        cancelBtn = actionsGrid.FindChild<Button>("cancelBtn");
                    if (nextBtn == null)
                        nextBtn = actionsGrid.FindChild<Button>("nextBtn");
                }

            }
        }

        /// <summary>
        /// Any Visibility change of ActionsGrid re-enables it.
        /// </summary>
        private void LoggerPanel_VisibilityChanged(object sender, EventArgs eventargs)
        {
            actionsGrid.IsEnabled = true;                
        }

        /// <summary>
        /// goNext is not read here. During a task, Next is rebound to CancelCommand so it stops the
        /// task, while Back and the Close button are disabled.
        /// </summary>
        void ViewModel_TaskStarted(bool goNext)
        {
            if (IsNoVisualNull())
            {
                backBtn.IsEnabled = false;
                cancelBtn.IsEnabled = false;
                nextBtn.IsEnabled = true;
                nextBtn.Content = "Cancel";
                nextBtn.Command = (ViewModel as DeployProcessStepViewModel).CancelCommand;
                contentGrid.IsEnabled = true;
                centerGrid.IsEnabled = true;
                actionsGrid.IsEnabled = true;
            }
        }

        void ViewModel_TaskExecuted(bool isSuccesful)
        {
            EnableActionsGrid(isSuccesful);
        }       

        /// <summary>
        /// On success Cancel reads Finish and Next is hidden though still enabled. On failure Next
        /// returns to Run with DeployCommand so the deploy can be started again, and the cancel
        /// button keeps its Close label.
        /// </summary>
        private void EnableActionsGrid(bool isSuccesful)
        {
            if (IsNoVisualNull() && isSuccesful)
            {
                actionsGrid.IsEnabled = true;
                backBtn.IsEnabled = true;
                cancelBtn.IsEnabled = true;
                cancelBtn.Content = "Finish";
                nextBtn.IsEnabled = true;
                nextBtn.Visibility = Visibility.Hidden;

            }
            else if (IsNoVisualNull() && !isSuccesful)
            {
                actionsGrid.IsEnabled = true;
                backBtn.IsEnabled = true;
                cancelBtn.IsEnabled = true;
                nextBtn.Content = "Run";
                nextBtn.Command = (ViewModel as DeployProcessStepViewModel).DeployCommand;
                nextBtn.IsEnabled = true;
            }
        }

        #region IDevelopmentWizardView Members
        /// <summary>
        /// Descriptor for UIElement.Visibility, used to watch ActionsGrid for value changes.
        /// </summary>
        private DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        private DelegateCommand oldNextCommand = null;

        public IWizardViewModel ViewModel
        {
            get { return this.DataContext as IDevelopmentWizardViewModel; }
        }

        #endregion

        private void deployCheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }
        

    }
}
