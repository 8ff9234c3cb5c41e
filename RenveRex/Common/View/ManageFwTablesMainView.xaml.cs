/*
 * Hosts the table-management wizard and keeps its side log column in step with its notification
 * panels. When the view model is assigned, the property setter makes it the DataContext and hands
 * it the progress control and the four message panels. The constructor subscribes to Visibility
 * changes on those five controls and on the logger grid. Whenever any of the five is shown, the
 * logger grid is shown, and the logger grid's visibility in turn sets the width of grid column 2.
 * On Loaded, the view model receives the content grids and starts the wizard.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using RenveRex.Common.View.Controls;
using RenveRex.Common.View.ModalView;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Mef;
using RenveRex.Utility.Helpers;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for ManageFwTablesMainView.xaml
    /// </summary>
    public partial class ManageFwTablesMainView : UserControl
    {
        [Import(typeof(FwTablesWizardMainWindowViewModel))]
        public FwTablesWizardMainWindowViewModel FwTablesWizardMainViewModel { get { return DataContext as FwTablesWizardMainWindowViewModel; } set
            {
                // The setter reads the XAML-named controls, so it must run after
                // InitializeComponent has created them.
                DataContext = value;
                value.Progress = Progress;
                Progress.SetLogger(value.LoggerService);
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
        /// Each descriptor is for the same Visibility property. AddValueChanged registers per
        /// element instance, so each handler fires only for the control it was attached to.
        /// </summary>
        DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor infoPanelDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor errorPanelDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor warningPanelDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor succesPanelDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor progressDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public ManageFwTablesMainView()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
                MefLibrary.ReComposePart(this);
	        
            Loaded += FwTablesWizardMainView_Loaded;
            // The logger grid subscription is registered before the call to
            // SetLoggerPanelVisibility below. That way an initial collapse of the log also shrinks
            // column 2.
            descriptor.AddValueChanged(LoggerGrid, LoggerGrid_VisibilityChanged);
            infoPanelDescriptor.AddValueChanged(InfoPanel, InfoPanel_VisibilityChanged);
            errorPanelDescriptor.AddValueChanged(ErrorPanel, ErrorPanel_VisibilityChanged);
            warningPanelDescriptor.AddValueChanged(WarningPanel, WarningPanel_VisibilityChanged);
            succesPanelDescriptor.AddValueChanged(SuccessPanel, SuccesPanel_VisibilityChanged);
            progressDescriptor.AddValueChanged(Progress, Progress_VisibilityChanged);
            SetLoggerPanelVisibility();
        }

        /// <summary>
        /// Startup runs only outside the designer and only when a DockPanel ancestor exists.
        /// SetStartup is called before ShowWizard.
        /// </summary>
        void FwTablesWizardMainView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                FwTablesWizardMainViewModel.ContentGrid1 = ContentGrid;
                FwTablesWizardMainViewModel.InfoGridContent = InfoColumnContentGrid;
                var parent = UIHelpers.TryFindParent<DockPanel>(this);
                if (parent == null)
                    return;

                FwTablesWizardMainViewModel.SetStartup();
                FwTablesWizardMainViewModel.ShowWizard();
            }
        }

        void LoggerGrid_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            // A visible log takes a 1.3-star share of the width alongside the other star-sized
            // columns. A hidden log gets a 0-pixel width, so the column takes no space.
            if (LoggerGrid.Visibility == Visibility.Visible)
                FwTablesWizardMainGrid.ColumnDefinitions[2].Width = new GridLength(1.3, GridUnitType.Star);
            else
                FwTablesWizardMainGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Pixel);
        }

        /// <summary>
        /// The five panel handlers all recompute the log visibility from the current state of every
        /// panel, not just the one that changed.
        /// </summary>
        void InfoPanel_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }

        void ErrorPanel_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }

        void WarningPanel_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }

        void SuccesPanel_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }

        void Progress_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void SetLoggerPanelVisibility()
        {
            // The log collapses only when all five controls exist and none is Visible. Hidden
            // counts the same as Collapsed. For example, if only ErrorPanel is Visible, the
            // condition is false and the log is shown.
            if (InfoPanel != null && InfoPanel.Visibility != Visibility.Visible &&
               ErrorPanel != null && ErrorPanel.Visibility != Visibility.Visible &&
               WarningPanel != null && WarningPanel.Visibility != Visibility.Visible &&
               SuccessPanel != null && SuccessPanel.Visibility != Visibility.Visible &&
               Progress != null && Progress.Visibility != Visibility.Visible)
            {
                // The visibility is written only when it differs, so LoggerGrid_VisibilityChanged
                // runs only on a real change.
                if (LoggerGrid.Visibility == Visibility.Visible)
                    LoggerGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (LoggerGrid.Visibility != Visibility.Visible)
                    LoggerGrid.Visibility = Visibility.Visible;
            }
        }
    }

}
