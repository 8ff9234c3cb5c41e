/*
 * Wizard step view exported to MEF as an IPbiProcessFlowWizardView, so a composing host can find
 * it among the process flow steps. Its DataContext is not set in the constructor but when MEF
 * fills the imported locator with a PbiProcessFlowSourcesViewModel. The view therefore only works
 * after composition, and its one handler forwards the data source checkbox click to that view
 * model.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Model;
using RenveRex.Common.ViewModel.PbiProcessFlow;
using RenveRex.Model.General.PBI;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace RenveRex.Common.View.PbiProcessFlow
{
    /// <summary>
    /// Interaction logic for PbiProcessFlowSourcesView.xaml
    /// </summary>
    [Export(typeof(IPbiProcessFlowWizardView))]
    public partial class PbiProcessFlowSourcesView : UserControl, IPbiProcessFlowWizardView
    {
        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model.
        /// </summary>
        [Import(typeof(IViewModelLocator))]
        private IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<PbiProcessFlowSourcesViewModel>(); } }

        /// <summary>
        /// Gives the wizard host the DataContext through its interface, and is null before
        /// composition.
        /// </summary>
        public IWizardViewModel ViewModel => DataContext as IWizardViewModel;

        readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(100);
        DeferredAction deferredActionTable;
        DeferredAction deferredActionSchema;
        DeferredAction deferredActionColumn;
        DeferredAction deferredActionDataType;

        public PbiProcessFlowSourcesView()
        {
            // DataContext is still null at this point, so ViewModel and the click handler rely on
            // the MEF import having run.
            InitializeComponent();
        }

        #region Selection and Filter

        /// <summary>
        /// The as cast is called on directly, so a DataContext of any other type throws
        /// NullReferenceException rather than being skipped.
        /// </summary>
        private void SelectDatasource_CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (ViewModel as PbiProcessFlowSourcesViewModel).OnSelectDatasources();
        }
        #endregion
    }
}
