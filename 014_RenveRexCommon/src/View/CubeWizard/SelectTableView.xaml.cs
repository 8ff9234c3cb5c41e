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
    }
}
