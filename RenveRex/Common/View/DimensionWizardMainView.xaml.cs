/*
 * Hosts the dimension wizard and keeps its logger column in step with the message panels. When
 * composition assigns the view model through the imported property, the setter hands the view's
 * progress control, message panels and close commands to that view model. Visibility watchers on
 * the info, error, warning, success and progress panels call SetLoggerPanelVisibility, which shows
 * the logger grid while any of them is visible and hides it otherwise. A further watcher on the
 * logger grid then widens or collapses the third grid column. On Loaded, outside the designer, the
 * content grids go to the view model, and the wizard starts only if a DockPanel ancestor exists.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TextBox = System.Windows.Controls.TextBox;
using RenveRex.Common.ViewModel;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Common.View.Controls;
using RenveRex.Common.View.ModalView;


namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for DimensionWizardMainView.xaml
    /// </summary>
    public partial class DimensionWizardMainView : UserControl
    {

        /// <summary>
        /// The setter dereferences value at once, so it needs a non-null view model; the getter
        /// returns null while DataContext holds any other type.
        /// </summary>
        [System.ComponentModel.Composition.Import(typeof(DimensionWizardMainWindowViewModel))]
        public DimensionWizardMainWindowViewModel DimensionWizardMainViewModel
        {
            get { return DataContext as DimensionWizardMainWindowViewModel; }
            set
            {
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
        public DimensionWizardMainView()
        {

            InitializeComponent();
            // Composition, which fills the imported property above and so runs its setter, happens
            // only outside the designer.
            if (!DesignerProperties.GetIsInDesignMode(this))
                Mef.MefLibrary.ReComposePart(this, true);
            Loaded += DimensionWizardMainView_Loaded;

            // Handlers are attached before the first Loaded so that visibility changes made during
            // setup are already tracked.
            SetVisibilityHandlers(true);
            // The descriptors keep this view alive while subscribed, so Unloaded removes the
            // handlers and a later Loaded adds them again.
            Unloaded += (s, e) => SetVisibilityHandlers(false);
            // Because SetVisibilityHandlers detaches before attaching, this call after the initial
            // one in the constructor still leaves a single subscription per element.
            Loaded += (s, e) => { SetVisibilityHandlers(true); SetLoggerPanelVisibility(); };
            // Brings the logger grid in line with the panels' starting visibility, since no change
            // event has fired yet.
            SetLoggerPanelVisibility();

        }

        /// <summary>
        /// Every handler is removed first, so repeated attach calls never stack duplicates; with
        /// attach false the method only detaches.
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
        /// All six descriptors describe the same UIElement.VisibilityProperty; each is paired with
        /// its own element in SetVisibilityHandlers.
        /// </summary>
        private DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(
        UIElement.VisibilityProperty,
        typeof(UIElement));

        private DependencyPropertyDescriptor infoPanelDescriptor = DependencyPropertyDescriptor.FromProperty(
            UIElement.VisibilityProperty,
            typeof(UIElement));

        private DependencyPropertyDescriptor errorPanelDescriptor = DependencyPropertyDescriptor.FromProperty(
           UIElement.VisibilityProperty,
           typeof(UIElement));

        private DependencyPropertyDescriptor warningPanelDescriptor = DependencyPropertyDescriptor.FromProperty(
           UIElement.VisibilityProperty,
           typeof(UIElement));

        private DependencyPropertyDescriptor succesPanelDescriptor = DependencyPropertyDescriptor.FromProperty(
         UIElement.VisibilityProperty,
         typeof(UIElement));

        private DependencyPropertyDescriptor progressDescriptor = DependencyPropertyDescriptor.FromProperty(
           UIElement.VisibilityProperty,
           typeof(UIElement));

        /// <summary>
        /// Runs on every Loaded, including when the view is added to the tree again. The grids are
        /// passed on even when no DockPanel ancestor is found, but SetStartup and ShowWizard run
        /// only when one is.
        /// </summary>
        private void DimensionWizardMainView_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) { }
            else
            {
                DimensionWizardMainViewModel.ContentGrid1 = this.DimensionsContentGrid;
                DimensionWizardMainViewModel.InfoGridContent = this.InfoColumnContentGrid;
                var DockParent = Utility.Helpers.UIHelpers.TryFindParent<DockPanel>(this);
                if (DockParent == null) return;

                this.DimensionWizardMainViewModel.SetStartup();
                this.DimensionWizardMainViewModel.ShowWizard();
            }

        }



        /// <summary>
        /// The logger grid is hidden with Hidden, which still reserves layout space, and a star
        /// column keeps its share regardless of content, so the column width itself is set to zero
        /// pixels. When visible, column 2 takes 1.3 star.
        /// </summary>
        private void LoggerGrid_VisibilityChanged(object sender, EventArgs eventArgs)
        {
            if (LoggerGrid.Visibility == System.Windows.Visibility.Visible)
                DimensionsWizardMainGrid.ColumnDefinitions[2].Width = new GridLength(1.3, GridUnitType.Star);
            else
                DimensionsWizardMainGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Pixel);
        }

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
        /// The grid is hidden only when all five elements exist and none is Visible; a null element
        /// or any visible one shows it. For example, if only Progress is Visible, the else branch
        /// sets LoggerGrid to Visible, which fires LoggerGrid_VisibilityChanged and widens column
        /// 2.
        /// </summary>
        private void SetLoggerPanelVisibility()
        {

            if (InfoPanel != null && InfoPanel.Visibility != System.Windows.Visibility.Visible &&
                ErrorPanel != null && ErrorPanel.Visibility != System.Windows.Visibility.Visible &&
                WarningPanel != null && WarningPanel.Visibility != System.Windows.Visibility.Visible &&
                SuccessPanel != null && SuccessPanel.Visibility != System.Windows.Visibility.Visible &&
                Progress != null && Progress.Visibility != System.Windows.Visibility.Visible)
            {



                // Visibility is written only when it would change, avoiding redundant change
                // events.
                if (LoggerGrid.Visibility == System.Windows.Visibility.Visible)
                {

                    LoggerGrid.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else
            {
                if (LoggerGrid.Visibility != System.Windows.Visibility.Visible)
                {
                    LoggerGrid.Visibility = System.Windows.Visibility.Visible;
                }

            }
        }

        /// <summary>
        /// The progress control spans one row while the sender panel is visible and two rows once
        /// it is not, taking over the freed row.
        /// </summary>
        private void TroubleshootingGrid_VisibilityChanged(object sender, EventArgs eventargs)
        {
            var panel = sender as System.Windows.Controls.Panel;
            if (panel.Visibility == System.Windows.Visibility.Visible)
            {
                Grid.SetRowSpan(Progress, 1);
            }
            else
            {
                Grid.SetRowSpan(Progress, 2);
            }
        }
    }
}
