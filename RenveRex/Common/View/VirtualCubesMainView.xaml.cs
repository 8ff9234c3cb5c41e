/*
 * Host view for the virtual cube wizard. The imported view model's setter makes it the DataContext
 * and hands it this view's progress indicator and message panels. On Loaded it also receives the
 * content grids and, when a DockPanel ancestor exists, starts the wizard at step 1. A watcher on
 * LoggerGrid's Visibility widens or collapses the third grid column to match.
 */
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Mef;
using RenveRex.Utility.Helpers;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for VirtualCubesMainView.xaml
    /// </summary>
    public partial class VirtualCubesMainView : UserControl
    {
        /// <summary>
        /// The getter reads DataContext, so anything that later replaces DataContext makes this
        /// property return that object or null, not the imported instance.
        /// </summary>
        [Import(typeof(VirtualCubeWizardMainWindowViewModel))]
        public VirtualCubeWizardMainWindowViewModel VirtualCubeWizardMainViewModel
        {
            get { return DataContext as VirtualCubeWizardMainWindowViewModel; }
            set
            {
                DataContext = value;

                value.Progress = Progress;
                Progress.SetLoggerService(value.LoggerService);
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
        /// UIElement has no dedicated Visibility-changed event, so this descriptor is used to
        /// observe LoggerGrid's Visibility value.
        /// </summary>
        private DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));

        public VirtualCubesMainView()
        {
            InitializeComponent();

            // Composition is skipped in the designer; outside it, the view model must be set
            // before the Loaded handler reads it.
            if (!DesignerProperties.GetIsInDesignMode(this))
                MefLibrary.ReComposePart(this, true);
            this.Loaded += VirtualCubesMainView_Loaded;

            // eventhandler for LoggerWindow Visibility changed globally in the code
            SetVisibilityHandlers(true);
            // The descriptors keep this view alive while subscribed, so Unloaded removes the
            // handlers and a later Loaded adds them again.
            Unloaded += (s, e) => SetVisibilityHandlers(false);
            Loaded += (s, e) => SetVisibilityHandlers(true);
        }

        /// <summary>
        /// Removing first means repeated attaches never stack duplicate subscriptions; with attach
        /// false only the removal runs.
        /// </summary>
        private void SetVisibilityHandlers(bool attach)
        {
            descriptor.RemoveValueChanged(LoggerGrid, LoggerGrid_VisibilityChanged);
            if (!attach) return;
            descriptor.AddValueChanged(LoggerGrid, LoggerGrid_VisibilityChanged);
        }

        private void VirtualCubesMainView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                VirtualCubeWizardMainViewModel.ContentGrid1 = ContentGrid;
                VirtualCubeWizardMainViewModel.InfoGridContent = InfoColumnContentGrid;

                // Without a DockPanel ancestor the grids are still handed over, but the wizard is
                // not started.
                UIElement parent = UIHelpers.TryFindParent<DockPanel>(this);
                if (parent == null) return;

                VirtualCubeWizardMainViewModel.SetStartup();
                VirtualCubeWizardMainViewModel.OnStepSelectedCommand(1);
            }
        }

        /// <summary>
        /// Visible gives column 2 a 1.3 star share of the width left after fixed and auto columns;
        /// Hidden or Collapsed sets it to zero pixels.
        /// </summary>
        private void LoggerGrid_VisibilityChanged(object sender, EventArgs eventArgs)
        {
            // if visibile set star, else set pixel with value = zero
            if (LoggerGrid.Visibility is Visibility.Visible)
                VirtualCubesMainGrid.ColumnDefinitions[2].Width = new System.Windows.GridLength(1.3, System.Windows.GridUnitType.Star);
            else
                VirtualCubesMainGrid.ColumnDefinitions[2].Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
        }
    }
}
