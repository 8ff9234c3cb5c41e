/*
 * Code-behind that links a process flow view to its ProcessFlowSSISViewModel. On Loaded it hands
 * the view model the two popups, and each selection change in the step grid replaces SelectedSteps
 * with a new collection of the selected rows.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for ProcessFlowSSISView.xaml
    /// </summary>
    public partial class ProcessFlowSSISView : UserControl
    {
        public ProcessFlowSSISView()
        {
            InitializeComponent();
        }

        private void processFlowSSISView_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ProcessFlowSSISViewModel).PopupSSISModType = this.popupSSISModType;
            (this.DataContext as ProcessFlowSSISViewModel).PopupSSISStep = this.popupSSISStep;
        }

        private void DataGridSSISProcessFlowStep_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            List<ProcessExecutionStep> PESList = new List<ProcessExecutionStep>();

            // Every selected item must be a ProcessExecutionStep, or the cast in the foreach
            // throws; the view model gets a fresh collection each time instead of an edited one.
            foreach (ProcessExecutionStep pes in dataGrid.SelectedItems)
            {
                PESList.Add(pes);
            }

            (this.DataContext as ProcessFlowSSISViewModel).SelectedSteps = new System.Collections.ObjectModel.ObservableCollection<ProcessExecutionStep>(PESList);
        }
    }
}
