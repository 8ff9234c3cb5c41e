/*
 * Host view of the development wizard. MEF injects the main window view model, and its setter
 * hands the view model this view's progress control and message panels and binds the panels' close
 * commands. On Loaded, outside the designer, the view model receives the content grids, and if the
 * view sits inside a DockPanel it is started at step 1. Changes to the SelectedModule dependency
 * property go through a static event to each loaded instance, which passes the module to the
 * TablesColumnsStep view model when that is the current step. The log column is also resized as
 * LoggerPanel is shown or hidden.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using RenveRex.Common.ViewModel.DevelopmentWizard;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Data.Module;
using RenveRex.Utility.Helpers;

namespace RenveRex.Common.View
{    
    /// <summary>
    /// Interaction logic for DevelopmentWizardMainView.xaml
    /// </summary>
    public partial class DevelopmentWizardMainView : UserControl
    {
        /// <summary>
        /// Static, so every loaded instance's handler runs whenever any instance's SelectedModule changes;
        /// handlers are added on Loaded and removed on Unloaded.
        /// </summary>
        private static event ModuleSelectionChangedEventArgs ModuleSelectionChangedEvent;

        public DevelopmentWizardMainView()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
                RenveRex.Mef.MefLibrary.ReComposePart(this, true);

            Loaded += ModuleWizardView_Loaded;
            // Subscribed per instance to the shared static event while loaded, which is how the static property
            // callback reaches this instance's view model.
            // Also watches the LoggerPanel Visibility so the third grid column collapses to zero pixels
            // when the panel is hidden and takes 1.3 star when shown.
            Loaded += ModuleWizardView_AttachHandlers;
            Unloaded += ModuleWizardView_DetachHandlers;
        }

        private void ModuleWizardView_AttachHandlers(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single subscription when Loaded fires again without
            // an Unloaded in between.
            ModuleSelectionChangedEvent -= ModuleWizardView_ModuleSelectionChangedEvent;
            ModuleSelectionChangedEvent += ModuleWizardView_ModuleSelectionChangedEvent;
            descriptor.RemoveValueChanged(LoggerPanel, LoggerPanel_VisibilityChanged);
            descriptor.AddValueChanged(LoggerPanel, LoggerPanel_VisibilityChanged);
        }

        private void ModuleWizardView_DetachHandlers(object sender, RoutedEventArgs e)
        {
            ModuleSelectionChangedEvent -= ModuleWizardView_ModuleSelectionChangedEvent;
            descriptor.RemoveValueChanged(LoggerPanel, LoggerPanel_VisibilityChanged);
        }

        private void LoggerPanel_VisibilityChanged(object sender, EventArgs eventargs)
        {
            if (LoggerPanel.Visibility == Visibility.Visible)
            {
                mainGrid.ColumnDefinitions[2].Width = new GridLength(1.3, GridUnitType.Star);
            }
            else {
                mainGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Pixel);
            }
        }

        private void ModuleWizardView_ModuleSelectionChangedEvent(ModuleCore selectedModule)
        {
            // When any other step is current, the module change is ignored.
            if (viewModel.CurrentStep is View.DevelopmentWizard.TablesColumnsStep)
            {
                ((viewModel.CurrentStep as View.DevelopmentWizard.TablesColumnsStep).DataContext as ViewModel.DevelopmentWizard.TablesColumnsStepViewModel).SelectedModule = selectedModule;
            }
        }

        private void ModuleWizardView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                viewModel.ContentGrid1 = this.ContentGrid;
                viewModel.InfoGridContent = this.infoColumnContentGrid;

                var dockPanel = UIHelpers.TryFindParent<DockPanel>(this);
                // Without a DockPanel ancestor the wizard is not started, though the grids have
                // already been handed over.
                if (dockPanel == null) return;

                viewModel.SetStartup();
                viewModel.OnStepSelectedCommand(1);
            }
        }

        [Import(typeof(DevelopmentWizardMainWindowViewModel))]
        public DevelopmentWizardMainWindowViewModel viewModel { get { return DataContext as DevelopmentWizardMainWindowViewModel; } 
            set
            {
                DataContext = value;

                // The setter uses value directly, so composition must supply a non-null view
                // model.
                value.Progress = progress;
                
                progress.SetLoggerService(value.LoggerService);

                value.WarningPanel = WarningPanel;
                value.ErrorPanel = ErrorPanel;
                value.InfoPanel = InfoPanel;
                value.SuccessPanel = SuccessPanel;

                ErrorPanel.CloseCommand = value.CloseErrorCommand;
                WarningPanel.CloseCommand = value.CloseWarningCommand;
                InfoPanel.CloseCommand = value.CloseInfoCommand;
            }
        }

        
        public ModuleCore SelectedModule
        {
            get { return (ModuleCore)GetValue(SelectedModuleProperty); }
            set { SetValue(SelectedModuleProperty, value); }
        }

        /// <summary>
        /// The change callback is static, so it cannot tell which instance changed and forwards the
        /// new module to every subscribed instance.
        /// </summary>
        public static readonly DependencyProperty SelectedModuleProperty =
            DependencyProperty.Register("SelectedModule", typeof(ModuleCore), typeof(UserControl),
                new FrameworkPropertyMetadata(ChangeSelectedModule));
        private DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));

        private static void ChangeSelectedModule(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Copying the event to a local before the null check keeps an unsubscription between
            // the check and the call from causing a null invocation.
            var handler = ModuleSelectionChangedEvent;
            if (handler != null)
                handler(e.NewValue as ModuleCore);
        }

    }
}
