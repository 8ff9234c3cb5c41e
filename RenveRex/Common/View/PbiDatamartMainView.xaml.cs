/*
 * Hosts the MEF-composed PbiDatamartMainWindowViewModel in a user control and lets it drive the
 * view's progress control and info, error, warning and success panels through references handed
 * over in the import setter. A logger grid is shown while any of those five controls is Visible
 * and hidden when none is, and its own visibility sets column 2 of PbiDmMainGrid to 1.3 star or 0
 * pixels. Visibility watchers are attached in the constructor, dropped on Unloaded and re-added on
 * Loaded. On Loaded the view model also gets its content grids and, when a DockPanel ancestor
 * exists, runs SetStartup and ShowWizard.
 */
using RenveRex.Common.ViewModel.Wizard;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using RenveRex.Mef;
using RenveRex.Utility.Helpers;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for PbiDatamartMainView.xaml
    /// </summary>
    public partial class PbiDatamartMainView : UserControl
    {
        /// <summary>
        /// Set by ReComposePart in the constructor; before then, or in the designer, it reads null
        /// because the getter just casts DataContext.
        /// </summary>
        [Import(typeof(PbiDatamartMainWindowViewModel))]
        public PbiDatamartMainWindowViewModel ViewModel
        {
            get => DataContext as PbiDatamartMainWindowViewModel;
            // Replacing DataContext switches the XAML bindings to this view model; value must not
            // be null, as its members are used straight away.
            set
            {
                DataContext = value;
                value.Progress = Progress;
                Progress.SetLogger(value.LoggerService);

                value.WarningPanel = WarningPanel;
                value.ErrorPanel = ErrorPanel;
                value.InfoPanel = InfoPanel;
                value.SuccessPanel = SuccessPanel;
                // Close buttons on these three panels invoke the view model's commands.
                ErrorPanel.CloseCommand = value.CloseErrorCommand;
                WarningPanel.CloseCommand = value.CloseWarningCommand;
                InfoPanel.CloseCommand = value.CloseInfoCommand;
            }
        }

        /// <summary>
        /// Six descriptors for the one Visibility property; only the target control and handler
        /// passed in SetVisibilityHandlers differ.
        /// </summary>
        DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor infoPanelDescriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor errorPanelDescriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor warningPanelDescriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor succesPanelDescriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor progressDescriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));

        public PbiDatamartMainView()
        {
            InitializeComponent();
            // Composition must follow InitializeComponent because the import setter uses named
            // controls such as Progress and WarningPanel.
            if (!DesignerProperties.GetIsInDesignMode(this)) MefLibrary.ReComposePart(this, true);

            // Registered before the lambda below, so view model setup precedes the handler
            // re-attach on each Loaded.
            this.Loaded += PbiDatamartMainView_Loaded;

            // Attaching now lets changes before the first Loaded be tracked; the duplicate attach
            // on that Loaded is absorbed by the remove-first logic.
            SetVisibilityHandlers(true);
            // The descriptors keep this view alive while subscribed, so Unloaded removes the
            // handlers and a later Loaded adds them again.
            Unloaded += (s, e) => SetVisibilityHandlers(false);
            // Re-attaches after an unload and recomputes the grid state, since changes made while
            // detached were not seen.
            Loaded += (s, e) => { SetVisibilityHandlers(true); SetLoggerPanelVisibility(); };
            // Initial sync against the visibilities set in XAML.
            SetLoggerPanelVisibility();

        }

        /// <summary>
        /// Remove-then-add keeps at most one subscription per control even though the constructor
        /// and the first Loaded both pass true; false leaves everything detached.
        /// </summary>
        private void SetVisibilityHandlers(bool attach)
        {
            descriptor.RemoveValueChanged(LoggerGrid, LoggerGrid_VisibilityChanged);
            infoPanelDescriptor.RemoveValueChanged(InfoPanel, InfoPanel_VisibilityChanged);
            errorPanelDescriptor.RemoveValueChanged(ErrorPanel, ErrorPanel_VisibilityChanged);
            warningPanelDescriptor.RemoveValueChanged(WarningPanel, WarningPanel_VisibilityChanged);
            succesPanelDescriptor.RemoveValueChanged(SuccessPanel, SuccesPanel_VisibilityChanged);
            progressDescriptor.RemoveValueChanged(Progress, Progress_VisibilityChanged);
            if (!attach) return;
            descriptor.AddValueChanged(LoggerGrid, LoggerGrid_VisibilityChanged);
            infoPanelDescriptor.AddValueChanged(InfoPanel, InfoPanel_VisibilityChanged);
            errorPanelDescriptor.AddValueChanged(ErrorPanel, ErrorPanel_VisibilityChanged);
            warningPanelDescriptor.AddValueChanged(WarningPanel, WarningPanel_VisibilityChanged);
            succesPanelDescriptor.AddValueChanged(SuccessPanel, SuccesPanel_VisibilityChanged);
            progressDescriptor.AddValueChanged(Progress, Progress_VisibilityChanged);
        }

        /// <summary>
        /// Fires on every Loaded, so a view that is unloaded and reloaded re-runs SetStartup and
        /// ShowWizard.
        /// </summary>
        private void PbiDatamartMainView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Handed over before the DockPanel check, so the view model has the grids even if
                // startup is skipped.
                ViewModel.ContentGrid1 = DimensionsContentGrid;
                ViewModel.InfoGridContent = InfoColumnContentGrid;

                // Without a DockPanel ancestor the method returns and the wizard is not started.
                var control = UIHelpers.TryFindParent<DockPanel>(this);
                if (control == null) return;

                ViewModel.SetStartup();
                ViewModel.ShowWizard();
            }
        }

        /// <summary>
        /// Hidden and Collapsed both count as not Visible, so either one zeroes the column instead
        /// of keeping Hidden's reserved space.
        /// </summary>
        void LoggerGrid_VisibilityChanged(object sender, EventArgs eventArgs)
        {
            if (LoggerGrid.Visibility == Visibility.Visible)
                PbiDmMainGrid.ColumnDefinitions[2].Width = new GridLength(1.3, GridUnitType.Star);
            else
                PbiDmMainGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Pixel);
        }

        #region MessagePanels
        /// <summary>
        /// Each watcher just re-evaluates the combined state, regardless of which control changed.
        /// </summary>
        private void InfoPanel_VisibilityChanged(object sender, EventArgs eventArgs) => SetLoggerPanelVisibility();
        private void ErrorPanel_VisibilityChanged(object sender, EventArgs eventArgs) => SetLoggerPanelVisibility();
        private void WarningPanel_VisibilityChanged(object sender, EventArgs eventArgs) => SetLoggerPanelVisibility();
        private void SuccesPanel_VisibilityChanged(object sender, EventArgs eventArgs) => SetLoggerPanelVisibility();
        private void Progress_VisibilityChanged(object sender, EventArgs eventArgs) => SetLoggerPanelVisibility();
        /// <summary>
        /// Example: only Progress is Visible, so the condition fails, LoggerGrid becomes Visible
        /// and the column widens; once Progress hides as well, all five are non-visible, LoggerGrid
        /// turns Hidden and the column drops to 0. A null control also keeps the grid shown.
        /// </summary>
        private void SetLoggerPanelVisibility()
        {
            if (InfoPanel != null && InfoPanel.Visibility != Visibility.Visible && ErrorPanel != null && ErrorPanel.Visibility != Visibility.Visible && WarningPanel != null && WarningPanel.Visibility != Visibility.Visible && SuccessPanel != null && SuccessPanel.Visibility != Visibility.Visible && Progress != null && Progress.Visibility != Visibility.Visible)
            {
                // Compared before writing so the property is assigned only on an actual change,
                // which is what triggers the column resize.
                if (LoggerGrid.Visibility == Visibility.Visible) LoggerGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                if (LoggerGrid.Visibility != Visibility.Visible) LoggerGrid.Visibility = Visibility.Visible;
            }
        }
        #endregion

    }
}
