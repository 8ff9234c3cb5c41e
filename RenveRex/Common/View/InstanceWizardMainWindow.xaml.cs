/*
 * Code-behind for a wizard user control that connects a view model, imported through MEF, to its
 * named panels, progress control and grids. Outside design mode, the constructor composes MEF
 * parts, which runs the viewModel setter. On load, the content grid is passed on and, when a
 * DockPanel ancestor exists, the wizard starts at step 1. LoggerPanel visibility changes resize
 * the progress control's row span.
 */
using RenveRex.Common.View.Controls;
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
    /// Interaction logic for InstanceWizardMainWindow.xaml
    /// </summary>
    public partial class InstanceWizardMainWindow : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Descriptors for UIElement.Visibility, used with AddValueChanged to watch visibility
        /// changes on one particular element.
        /// </summary>
        private DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));
        private DependencyPropertyDescriptor descriptor2 = DependencyPropertyDescriptor.FromProperty(VisibilityProperty, typeof(UIElement));

        public InstanceWizardMainWindow()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Composition runs after InitializeComponent, so the named controls the viewModel
                // setter uses already exist.
                MefLibrary.ReComposePart(this, true);
            }
            // Both handlers are attached to LoggerPanel's Visibility.
            descriptor.AddValueChanged(LoggerPanel, LoggerPanel_VisibilityChanged);
            descriptor.AddValueChanged(LoggerPanel, TroubleshootingGrid_VisibilityChanged);
        }

        private void LoggerPanel_VisibilityChanged(object sender, EventArgs eventargs)
        {

        }


        private void TroubleshootingGrid_VisibilityChanged(object sender, EventArgs eventargs)
        {
            // Visible gives progress one row and leaves the next row to the panel; Hidden or
            // Collapsed lets progress span two rows.
            if ((sender as Panel).Visibility == Visibility.Visible)
            {
                Grid.SetRowSpan(progress, 1);
            }
            else
            {
                Grid.SetRowSpan(progress, 2);

            }
        }

        [Import(typeof(InstanceWizardMainViewModel))]
        public InstanceWizardMainViewModel viewModel
        {
            get
            {
                return DataContext as InstanceWizardMainViewModel;
            }
            set
            {
                // The setter reads members of value directly, so importing a null view model would
                // throw here.
                DataContext = value;
                progress.SetLogger(value.LoggerService);
                value.Progress = progress;
                value.WarningPanel = WarningPanel;
                value.ErrorPanel = ErrorPanel;
                value.InfoPanel = InfoPanel;
                value.SuccessPanel = SuccessPanel;
                value.InfoGridContent = infoColumnContentGrid;
                ErrorPanel.CloseCommand = value.CloseErrorCommand;
                WarningPanel.CloseCommand = value.CloseWarningCommand;
                InfoPanel.CloseCommand = value.CloseInfoCommand;
            }
        }

        public void OnImportsSatisfied()
        {
        }

        private void Wizard_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel.ContentGrid1 = ContentGrid;
            var dockPanel = UIHelpers.TryFindParent<DockPanel>(this);
            if (dockPanel != null)
            {
                // Startup and step 1 run only when a DockPanel ancestor is found; otherwise only
                // ContentGrid1 is set.
                viewModel.SetStartup();
                viewModel.OnStepSelectedCommand(1);
            }
        }
    }
}
