/*
 * Hosts the external data source wizard as a WPF user control and links its named XAML elements to
 * a view model that MEF injects through the imported property. The property setter gives the view
 * model the progress control, the four message panels and their close commands. When the control
 * loads, it also gives the view model the content grids and starts the wizard. Visibility watchers
 * on the five message and progress elements show the logger grid while any of them is visible, and
 * the logger grid's own watcher widens or collapses the third grid column to match.
 */
using RenveRex.Common.View.ModalView;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Utility.Helpers;
using RenveRex.Mef;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for ExternalDataSourceMainView.xaml
    /// </summary>
    public partial class ExternalDataSourceMainView : UserControl
    {

        /// <summary>
        /// MEF calls this setter during composition. DataContext is set first so the getter returns
        /// the new view model, and the named elements must already exist, which is why
        /// InitializeComponent runs before recomposition.
        /// </summary>
        [Import(typeof(ExternalDataSourceMainWindowViewModel))]
        public ExternalDataSourceMainWindowViewModel ViewModel
        {
            // Returns null when DataContext holds anything else, including before composition.
            get { return this.DataContext as ExternalDataSourceMainWindowViewModel; }
            set
            {
                this.DataContext = value;
                value.Progress = this.Progress;
                this.Progress.SetLogger(value.LoggerService);
                value.WarningPanel = this.WarningPanel;
                value.ErrorPanel = this.ErrorPanel;
                value.InfoPanel = this.InfoPanel;
                value.SuccessPanel = this.SuccessPanel;
                this.ErrorPanel.CloseCommand = value.CloseErrorCommand;
                this.WarningPanel.CloseCommand = value.CloseWarningCommand;
                this.InfoPanel.CloseCommand = value.CloseInfoCommand;

            }
        }
        public ExternalDataSourceMainView()
        {
            // Must come first because recomposition runs the ViewModel setter, which reads
            // Progress and the panels.
            InitializeComponent();

            // Mef recompose for view if module datacontext is null
            if (!DesignerProperties.GetIsInDesignMode(this))
                MefLibrary.ReComposePart(this);

            // Handlers run in subscription order, so wizard startup runs before the lambda below
            // reattaches the watchers.
            this.Loaded += ExternalDataSourceMainView_Loaded;


            // Change visibility property for datagrid
            SetVisibilityHandlers(true);
            // The descriptors keep this view alive while subscribed, so Unloaded removes the
            // handlers and a later Loaded adds them again.
            Unloaded += (s, e) => SetVisibilityHandlers(false);
            // Each Loaded resyncs the logger panel, because visibility changes made while detached
            // were not observed.
            Loaded += (s, e) => { SetVisibilityHandlers(true); SetLoggerPanelVisibility(); };

            // The descriptors report only later changes, so the starting state is applied here.
            SetLoggerPanelVisibility();
        }

        /// <summary>
        /// Removing before adding keeps at most one subscription per element even when Loaded fires
        /// repeatedly. Removing a handler that was never added does nothing.
        /// </summary>
        private void SetVisibilityHandlers(bool attach)
        {
            descriptor.RemoveValueChanged(this.LoggerGrid, LoggerGrid_VisibilityChanged);
            infoPanelDescriptor.RemoveValueChanged(this.InfoPanel, InfoPanel_VisibilityChanged);
            errorPanelDescriptor.RemoveValueChanged(this.ErrorPanel, ErrorPanel_VisibilityChanged);
            warningPanelDescriptor.RemoveValueChanged(this.WarningPanel, WarningPanel_VisibilityChanged);
            succesPanelDescriptor.RemoveValueChanged(this.SuccessPanel, SuccesPanel_VisibilityChanged);
            progressDescriptor.RemoveValueChanged(this.Progress, Progress_VisibilityChanged);
            if (!attach) return;
            descriptor.AddValueChanged(this.LoggerGrid, LoggerGrid_VisibilityChanged);
            infoPanelDescriptor.AddValueChanged(this.InfoPanel, InfoPanel_VisibilityChanged);
            errorPanelDescriptor.AddValueChanged(this.ErrorPanel, ErrorPanel_VisibilityChanged);
            warningPanelDescriptor.AddValueChanged(this.WarningPanel, WarningPanel_VisibilityChanged);
            succesPanelDescriptor.AddValueChanged(this.SuccessPanel, SuccesPanel_VisibilityChanged);
            progressDescriptor.AddValueChanged(this.Progress, Progress_VisibilityChanged);
        }
        /// <summary>
        /// All six descriptors describe the same Visibility property, and each one is paired with a
        /// single element in SetVisibilityHandlers.
        /// </summary>
        DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor infoPanelDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor errorPanelDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor warningPanelDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor succesPanelDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
        DependencyPropertyDescriptor progressDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));

        private void ExternalDataSourceMainView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.ViewModel.ContentGrid1 = this.DimensionsContentGrid;
                this.ViewModel.InfoGridContent = this.InfoColumnContentGrid;


                // The wizard starts only when a DockPanel ancestor exists. Otherwise the view
                // model still receives the grids, but startup is skipped.
                UIElement parent = UIHelpers.TryFindParent<DockPanel>(this);
                if (parent == null) return;

                this.ViewModel.SetStartup();
                this.ViewModel.ShowWizard();
            }
        }
        private void LoggerGrid_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            if (LoggerGrid.Visibility == Visibility.Visible)
            {
                // Gives the third column 1.3 star shares. Next to a single 1* column, for example,
                // it gets 1.3/2.3, about 57% of the width.
                ExternalDataSourceMainGrid.ColumnDefinitions[2].Width = new GridLength(1.3, GridUnitType.Star);
            }
            else
            {
                // The logger grid is set to Hidden rather than Collapsed, which still reserves
                // layout space, so the column is zeroed to free that space.
                ExternalDataSourceMainGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Pixel);
            }
        }
        private void InfoPanel_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }
        private void ErrorPanel_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }
        private void WarningPanel_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }
        private void SuccesPanel_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }
        private void Progress_VisibilityChanged(object sender, System.EventArgs eventArgs)
        {
            SetLoggerPanelVisibility();
        }

        private void SetLoggerPanelVisibility()
        {
            // The logger hides only when all five elements exist and none is Visible. Hidden and
            // Collapsed both count as not visible, and a null element forces the logger to show.
            if (this.InfoPanel != null && this.InfoPanel.Visibility != Visibility.Visible && this.ErrorPanel != null && this.ErrorPanel.Visibility != Visibility.Visible
                && this.WarningPanel != null && this.WarningPanel.Visibility != Visibility.Visible && this.SuccessPanel != null && this.SuccessPanel.Visibility != Visibility.Visible
                && this.Progress != null && this.Progress.Visibility != Visibility.Visible)
            {
                // Writing only on a real change avoids a redundant assignment. Each actual change
                // triggers LoggerGrid_VisibilityChanged, which resizes the column.
                if (LoggerGrid.Visibility == Visibility.Visible)
                    LoggerGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                if (LoggerGrid.Visibility != Visibility.Visible)
                    LoggerGrid.Visibility = Visibility.Visible;
            }
        }
    }
}
