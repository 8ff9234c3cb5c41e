using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Second cube wizard step: the fact's source tables and their relations.
    /// </summary>
    [Export(typeof(ICubeWizardView))]
    public partial class SelectTableView : UserControl, ICubeWizardView
    {
        public IWizardViewModel ViewModel => DataContext as IWizardViewModel;

        private SelectTableViewModelCore StepViewModel => DataContext as SelectTableViewModelCore;
        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model, which the wizard's SetStartup reads and swaps for the instance's mode.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.CubeWizard.SelectTableViewModel>(); } }


        public SelectTableView()
        {
            InitializeComponent();
        }

        public void OnSelected()
        {
        }

        private void MeasureGroupName_TextChanged(object sender, TextChangedEventArgs e) => StepViewModel.OnMeasureGroupRenamed();

        private void SourceTableTypesComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e) => StepViewModel.RefreshSourceTablesList();

        private void TablesFilterText_TextChanged(object sender, TextChangedEventArgs e) => StepViewModel.FilterTables();

        private void DataSourceExtensionsButton_Click(object sender, RoutedEventArgs e) => StepViewModel.ShowDataSourceExtensionsWindows();

        private void AddRelationButton_Click(object sender, RoutedEventArgs e) => StepViewModel.AddRelation();

        private void RemoveRelationButton_Click(object sender, RoutedEventArgs e) => StepViewModel.RemoveRelation();

        private void AddConditionButton_Click(object sender, RoutedEventArgs e) => StepViewModel.AddCondition();

        private void RemoveConditionButton_Click(object sender, RoutedEventArgs e) => StepViewModel.RemoveCondition();

        private void JoinType_SelectionChanged(object sender, SelectionChangedEventArgs e) => StepViewModel.JoinTypeChangedCommand.Execute();
    }
}
