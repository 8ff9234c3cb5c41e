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
    /// Host of the model wizard (cubes, facts, dimensions and measures).
    /// </summary>
    public partial class CubeWizardMainView : UserControl
    {
        /// <summary>
        /// MEF assigns this during ReComposePart in the constructor; the setter hands the view's
        /// progress control and message panels to the view model.
        /// </summary>
        [Import(typeof(CubeWizardMainWindowViewModel))]
        public CubeWizardMainWindowViewModel CubeWizardMainViewModel
        {
            get { return DataContext as CubeWizardMainWindowViewModel; }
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

        private DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));

        public CubeWizardMainView()
        {
            InitializeComponent();

            if (!DesignerProperties.GetIsInDesignMode(this))
                MefLibrary.ReComposePart(this, true);
            this.Loaded += CubeWizardMainView_Loaded;

            SetVisibilityHandlers(true);
            // The descriptors keep this view alive while subscribed, so Unloaded removes the
            // handlers and a later Loaded adds them again.
            Unloaded += (s, e) => SetVisibilityHandlers(false);
            Loaded += (s, e) => SetVisibilityHandlers(true);
        }

        private void SetVisibilityHandlers(bool attach)
        {
            descriptor.RemoveValueChanged(LoggerGrid, LoggerGrid_VisibilityChanged);
            if (!attach) return;
            descriptor.AddValueChanged(LoggerGrid, LoggerGrid_VisibilityChanged);
        }

        /// <summary>
        /// The wizard starts on the cube list (step 1) once the view sits in the main window.
        /// </summary>
        private void CubeWizardMainView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                CubeWizardMainViewModel.ContentGrid1 = ContentGrid;
                CubeWizardMainViewModel.InfoGridContent = InfoColumnContentGrid;

                if (UIHelpers.TryFindParent<DockPanel>(this) == null) return;

                CubeWizardMainViewModel.SetStartup();
                CubeWizardMainViewModel.ShowWizard();
            }
        }

        /// <summary>
        /// A step of the menu opens only while a cube is being managed.
        /// </summary>
        private void WizardButton_Click(object sender, RoutedEventArgs e)
        {
            CubeWizardMainViewModel.OnButtonClick((sender as FrameworkElement)?.DataContext as WizardButton);
        }

        private void LoggerGrid_VisibilityChanged(object sender, EventArgs eventArgs)
        {
            if (LoggerGrid.Visibility == Visibility.Visible)
                CubeWizardMainGrid.ColumnDefinitions[2].Width = new GridLength(1.3, GridUnitType.Star);
            else
                CubeWizardMainGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Pixel);
        }
    }
}
