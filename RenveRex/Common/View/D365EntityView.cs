/*
 * Window that delegates its work to an EntityWorker built from a model configuration file name and
 * two table dictionaries, and makes that worker its DataContext. Each button click or list
 * double-click calls one worker method. A false result is ignored, except when getting tables,
 * where a message box is shown. Reload replaces the worker with a fresh one, and closing the
 * window saves the worker's configuration before releasing it.
 */
using RenveRex.Azure.DataEntity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace RenveRex.Common.View {
    /// <summary>
    /// Interaction logic for D365EntityView.xaml
    /// </summary>
    public partial class D365EntityView : System.Windows.Window, INotifyPropertyChanged {
        
        /// <summary>
        /// Backing store for Tables, assigned only inside its setter.
        /// </summary>
        private ObservableCollection<string> _Tables;
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyname)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyname));
            }
        }
        
        /// <summary>
        /// Both dictionaries are kept in fields so that a reload can pass the same ones to the new
        /// worker.
        /// </summary>
        public D365EntityView(
                    string D365FOConfig_ModelFileName
                    ,Dictionary<string, List<string>> tac
                    ,Dictionary<string, List<string>> tacAdditional) {
            this.InitializeComponent();

            _tac = tac;
            _tacAdditional = tacAdditional;

            worker = new EntityWorker(D365FOConfig_ModelFileName, tac, tacAdditional,"");

            // XAML bindings resolve against the worker, not against this window.
            this.DataContext = worker;
        }

        public EntityWorker worker { get; set; }

        private Dictionary<string, List<string>> _tac { get; set; }
        private Dictionary<string, List<string>> _tacAdditional { get; set; }

        public ObservableCollection<string> Tables {
            get {
                return _Tables;
            }
            set {
                // The assigned value is ignored; the list is rebuilt as distinct, sorted table
                // names from the selected instance's profiles. For example, names B, A, B become
                // A, B.
                this._Tables = new ObservableCollection<string>(worker.SelectedDWH.DSMetaDataProfiles1.Select(l => l.TableName).Distinct().OrderBy(l => l));
                // Notification is raised under the name "DSTables".
                this.OnPropertyChanged("DSTables");
            }
        }

        private void BtnReloadConfig_Click(object sender, RoutedEventArgs e) {

            // The new worker is built from the config name that the current worker reports,
            // together with the stored dictionaries.
            worker = new EntityWorker(worker.ConfigFullFullName, _tac, _tacAdditional,"");

            // DataContext must be reassigned, or bindings would stay on the discarded worker.
            this.DataContext = worker;
        }

        private void BtnGnerateEntity_Click(object sender, RoutedEventArgs e)
        {
            if (!worker.GenerateSelectedEntity())
            {

            }
        }

        private void btnGetTables_Click(object sender, RoutedEventArgs e) {
            if (!worker.GetTablesIndexesForSelectedDB()){
                MessageBox.Show("Can not InitializeDWHConnection or GetDSMetaData");
            }
        }

        private void BtnGenerateAllEnteties_Click(object sender, RoutedEventArgs e) {
            if (!worker.GenerateAllEntetiesAllDHWInstances()) {
                
            }
        }

        private void LbDataSourceTables_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (!worker.AddTableToSelectedArray()){
                
            }
        }

        private void lbSelectedDSTables_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (!worker.RemoveTableFromSelectedArray()){
                
            }
        }

        private void BtnAddDWH_Click(object sender, RoutedEventArgs e) {

            if (!worker.AddDWHInstanceToArray()) {
            }
        }
        private void LbDWHs_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (!worker.RemoveDWHFromArray()) {
            }
        }

        private void BtnClearDWH_Click(object sender, RoutedEventArgs e) {

            if (!worker.ClearDWHDatabaseName()) {
            }
        }

        private void Window_Closed(object sender, EventArgs e) {
            // Saving runs first, while the worker reference still exists.
            if (!worker.SaveConfigurationToFile())
            {

            }

            if (worker != null)
            {
                worker = null;
                Close();
                GC.Collect();
            }
        }
    }
}
