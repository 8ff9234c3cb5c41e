/*
 * Hosts a wizard user control whose view model arrives through MEF composition in the constructor;
 * the import setter hands the view's progress control and message panels to the view model and
 * binds their close commands. Visibility watchers on the info, error, warning and success panels
 * and the progress control keep a logger panel in step: it shows while any of them is Visible and
 * hides when none is. The logger panel's own visibility then sizes grid column 2 to 1.3 star or 0
 * pixels. On Loaded inside a DockPanel host, the view model receives its content grids, runs
 * startup and selects step 1.
 */
using RenveRex.Common.ViewModel;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using RenveRex.Utility.Helpers;
using RenveRex.Mef;

using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Common.View.Controls;
using RenveRex.Common.View.ModalView;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for PartitionsWizardMainView.xaml
    /// </summary>
    public partial class PartitionsWizardMainView : UserControl
    {
        /// <summary>
        /// Filled by the MEF recomposition in the constructor; the getter only casts DataContext,
        /// so it returns null before the setter has run or in the designer.
        /// </summary>
        [Import(typeof(PartitionsWizardMainViewModel))]
        public PartitionsWizardMainViewModel PartitionsWizardMainViewModel
        {
            get
            {
                return DataContext as PartitionsWizardMainViewModel;
            }
            // Uses named XAML controls, so it works only after InitializeComponent, which the
            // constructor ensures by composing afterwards; value must be non-null because its
            // members are used at once.
            set
            {
                DataContext = value;
                // The view model drives the view's own progress control directly, and the progress
                // control logs through the view model's logger service.
                value.Progress = progress;
                progress.SetLogger(value.LoggerService);

                value.WarningPanel = WarningPanel;
                value.ErrorPanel = ErrorPanel;
                value.InfoPanel = InfoPanel;
                value.SuccessPanel = SuccessPanel;

                ErrorPanel.CloseCommand = value.CloseErrorCommand;
                WarningPanel.CloseCommand = value.CloseWarningCommand;
                InfoPanel.CloseCommand = value.CloseInfoCommand;
            }
        }

        /// <summary>
        /// All six descriptors describe the same UIElement.Visibility property; keeping one per
        /// watched control pairs it with its handler in SetVisibilityHandlers.
        /// </summary>
        DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor infoPanelDescriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor errorPanelDescriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor warningPanelDescriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor succesPanelDescriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor progressDescriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));

        public PartitionsWizardMainView()
        {
            InitializeComponent();
            // Composition runs only outside the designer, so in the designer the import setter
            // never runs and the view model stays null.
            if (!DesignerProperties.GetIsInDesignMode(this)) MefLibrary.ReComposePart(this, true);

            // Subscribed before the re-attaching lambda below, so on each Loaded the view model
            // setup runs first.
            this.Loaded += PartitionsWizardMainView_Loaded;

            // Attached during construction so visibility changes before the first Loaded are
            // tracked; the first Loaded attaches again, which SetVisibilityHandlers handles by
            // removing first.
            SetVisibilityHandlers(true);
            // The descriptors keep this view alive while subscribed, so Unloaded removes the
            // handlers and a later Loaded adds them again.
            Unloaded += (s, e) => SetVisibilityHandlers(false);
            Loaded += (s, e) => { SetVisibilityHandlers(true); SetLoggerPanelVisibility(); };

            // Syncs the logger panel with the panels' initial XAML visibility.
            SetLoggerPanelVisibility();
            
        }

        /// <summary>
        /// Removes every handler before optionally adding it, so passing true twice (constructor,
        /// then first Loaded) leaves one subscription per control, not two; false only detaches.
        /// </summary>
        private void SetVisibilityHandlers(bool attach)
        {
            descriptor.RemoveValueChanged(LoggerPanel, LoggerPanel_VisibilityChanged);
            infoPanelDescriptor.RemoveValueChanged(InfoPanel, InfoPanel_VisibilityChanged);
            errorPanelDescriptor.RemoveValueChanged(ErrorPanel, ErrorPanel_VisibilityChanged);
            warningPanelDescriptor.RemoveValueChanged(WarningPanel, WarningPanel_VisibilityChanged);
            succesPanelDescriptor.RemoveValueChanged(SuccessPanel, SuccesPanel_VisibilityChanged);
            progressDescriptor.RemoveValueChanged(progress, Progress_VisibilityChanged);
            if (!attach) return;
            descriptor.AddValueChanged(LoggerPanel, LoggerPanel_VisibilityChanged);
            infoPanelDescriptor.AddValueChanged(InfoPanel, InfoPanel_VisibilityChanged);
            errorPanelDescriptor.AddValueChanged(ErrorPanel, ErrorPanel_VisibilityChanged);
            warningPanelDescriptor.AddValueChanged(WarningPanel, WarningPanel_VisibilityChanged);
            succesPanelDescriptor.AddValueChanged(SuccessPanel, SuccesPanel_VisibilityChanged);
            progressDescriptor.AddValueChanged(progress, Progress_VisibilityChanged);
        }

        /// <summary>
        /// Column 2 of mainGrid holds the logger; Hidden and Collapsed both count as not Visible,
        /// so either one shrinks the column to 0 pixels instead of leaving Hidden's reserved space.
        /// </summary>
        void LoggerPanel_VisibilityChanged(object sender, EventArgs eventargs)

        {
            if (LoggerPanel.Visibility == Visibility.Visible)
            {
                mainGrid.ColumnDefinitions[2].Width = new GridLength(1.3, GridUnitType.Star);
            }
            else
            {
                mainGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Never unsubscribed, so startup and step selection run again each time the view is
        /// unloaded and loaded again.
        /// </summary>
        private void PartitionsWizardMainView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The grids are handed over before the DockPanel check, so the view model has them
                // even when startup is skipped.
                PartitionsWizardMainViewModel.ContentGrid1 = ContentGrid;
                PartitionsWizardMainViewModel.InfoGridContent = infoColumnContentGrid;

                // Startup runs only when an ancestor DockPanel exists; without one the method
                // stops here.
                var control = UIHelpers.TryFindParent<DockPanel>(this);
                if (control == null) return;

                PartitionsWizardMainViewModel.SetStartup();
                // Opens the wizard at step 1, after SetStartup has run.
                PartitionsWizardMainViewModel.OnStepSelectedCommand(1);
            }
        }

        #region MessagePanels
        /// <summary>
        /// Each of the five handlers below re-runs the same check, whichever control changed.
        /// </summary>
        private void InfoPanel_VisibilityChanged(object sender, EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }
        private void ErrorPanel_VisibilityChanged(object sender, EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }
        private void WarningPanel_VisibilityChanged(object sender, EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }
        private void SuccesPanel_VisibilityChanged(object sender, EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }

        private void Progress_VisibilityChanged(object sender, EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }

        /// <summary>
        /// Hides the logger only when all five controls exist and none is Visible; a Visible one or
        /// a null control shows it. Example: ErrorPanel Visible, the rest Collapsed, so the logger
        /// turns Visible and column 2 becomes 1.3 star.
        /// </summary>
        private void SetLoggerPanelVisibility()
        {
            if (InfoPanel != null && InfoPanel.Visibility != Visibility.Visible && ErrorPanel != null && ErrorPanel.Visibility != Visibility.Visible && WarningPanel != null && WarningPanel.Visibility != Visibility.Visible && SuccessPanel != null && SuccessPanel.Visibility != Visibility.Visible && progress != null && progress.Visibility != Visibility.Visible)
            {
                // Sets Hidden rather than Collapsed; the column handler still zeroes the width
                // because it tests only for Visible.
                if (LoggerPanel.Visibility == Visibility.Visible) LoggerPanel.Visibility = Visibility.Hidden;
            }
            else
            {
                // Compared first so the property is written only when its state actually changes.
                if (LoggerPanel.Visibility != Visibility.Visible) LoggerPanel.Visibility = Visibility.Visible;
            }
        }
        #endregion




    }
}
