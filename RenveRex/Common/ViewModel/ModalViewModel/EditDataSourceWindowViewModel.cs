/*
 * Holds a copy of a data source for a modal edit window, with the Dynamics version choices and a
 * connection test. Bindings edit the copy. OkCommand and CancelCommand only raise CloseWindow with
 * true or false, and the window's owner decides what to do with DatabaseDataSource. The public
 * constructor chains to the protected one first, so the clone exists before the version is looked
 * up.
 */
using RenveRex.Model;
using RenveRex.Model.General.Database;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.ModalViewModel
{
    /// <summary>
    /// Behind the window that edits a data source. It works on a copy, which the caller takes when
    /// the window closes with OK.
    /// </summary>
    public class EditDataSourceWindowViewModel : ViewModelBase<EditDataSourceWindowViewModel>
    {
        public delegate void CloseWindowEvent(bool isOK);
        public event CloseWindowEvent CloseWindow;

        private readonly IConnector connector;

        public EditDataSourceWindowViewModel(IConnector connector, DatabaseDataSource dataSource, Dictionary<string, List<string>> dynamicsVersions, DatabaseADF adf, string connectionString)
            : this(dataSource)
        {
            this.connector = connector;
            DynamicsVersions = dynamicsVersions.Keys.ToList();
            // Picks the first version key whose list holds the source's version. With no match,
            // FirstOrDefault yields a default pair, so the selection is null. A null dictionary
            // throws here.
            SelectedDynamicsVersion = dynamicsVersions.FirstOrDefault(x => x.Value.Contains(dataSource.DataSourceVersion)).Key;
        }

        protected EditDataSourceWindowViewModel(DatabaseDataSource dataSource)
        {
            DatabaseDataSource = dataSource.Clone();
        }

        public DatabaseDataSource DatabaseDataSource { get; private set; }

        public IEnumerable<AuthenticationType> AuthenticationTypes => new[] { AuthenticationType.Windows, AuthenticationType.Sql };

        public List<string> DynamicsVersions { get; private set; }

        public string SelectedDynamicsVersion { get; set; }

        DelegateCommand _testConnectionCommand = null;
        public DelegateCommand TestConnectionCommand
        {
            get
            {
                // Each command is created on first read and then reused, so every binding gets the
                // same instance.
                if (_testConnectionCommand == null)
                    _testConnectionCommand = new DelegateCommand(OnTestConnection);
                return _testConnectionCommand;
            }
        }

        DelegateCommand _okCommand = null;
        public DelegateCommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                    _okCommand = new DelegateCommand(() => CloseWindow?.Invoke(true));
                return _okCommand;
            }
        }

        DelegateCommand _cancelCommand = null;
        public DelegateCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                    _cancelCommand = new DelegateCommand(() => CloseWindow?.Invoke(false));
                return _cancelCommand;
            }
        }

        /// <summary>
        /// The source is reachable when a connection to its database opens.
        /// </summary>
        private void OnTestConnection()
        {
            bool success;
            try
            {
                // Any exception from getting the connector or opening the connection counts as a
                // failure, so the user sees the same warning as when OpenConnection returns false.
                success = connector.GetDatabaseConnector(DatabaseDataSource).OpenConnection();
            }
            catch (Exception)
            {
                success = false;
            }
            MessageBox.Show(success ? "Test connection succeeded." : "Test connection failed. Please check the settings again.",
                "Test connection", MessageBoxButton.OK, success ? MessageBoxImage.Information : MessageBoxImage.Warning);
        }
    }
}
