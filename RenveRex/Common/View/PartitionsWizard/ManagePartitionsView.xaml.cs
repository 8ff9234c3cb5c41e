/*
 * Partition-management step of the partitions wizard, exported to MEF as an IPartitionsWizardView.
 * Its view model comes from the locator import. The handlers below pass grid selection changes and
 * checkbox clicks on to that view model's commands, so the view keeps no state of its own.
 */
using RenveRex.Common.ViewModel.PartitionsWizard;
using RenveRex.Model.General;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;


namespace RenveRex.Common.View.PartitionsWizard
{
    [Export(typeof(IPartitionsWizardView))]
    public partial class ManagePartitionsView : UserControl, IPartitionsWizardView
    {
        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model, which the wizard's SetStartup reads.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.PartitionsWizard.ManagePartitionsViewModel>(); } }

        public ManagePartitionsView() => InitializeComponent();
        
        /// <summary>
        /// Exposes the same object as StepViewModel through the wizard interface; it is null when
        /// the DataContext is of another type.
        /// </summary>
        public IWizardViewModel ViewModel => this.DataContext as ManagePartitionsViewModel;

        private ManagePartitionsViewModel StepViewModel => DataContext as ManagePartitionsViewModel;

        /// <summary>
        /// Each handler calls Execute with no argument, so any selection data the commands use
        /// comes from the view model, not from the event.
        /// </summary>
        private void CubesDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) => StepViewModel.CubesSourceUpdatedCommand.Execute();

        private void DeployCheckBox_Click(object sender, RoutedEventArgs e) => StepViewModel.DeploySelectedChangedCommand.Execute();

        private void ProcessCheckBox_Click(object sender, RoutedEventArgs e) => StepViewModel.ProcessSelectedChangedCommand.Execute();
    }
}
