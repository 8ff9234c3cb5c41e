/*
 * Holds editable copies of a CRM data source's data lake and Synapse settings for a modal window
 * and offers commands to test each connection. The constructor copies the values in. CrmDataSource
 * builds a new CRMDataSource from the current values on each read, so edits never change the
 * object that was passed in. Both test commands send their results to an ActionResultReporter
 * created for the app instance's path. The Synapse password arrives through a command fed by a
 * PasswordBox rather than through binding.
 */
using RenveRex.Data;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Utility;
using RenveRex.Utility.ActionResultReporting;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using static RenveRex.ADF.Model.Helpers.DB.DbScripts;

namespace RenveRex.Common.ViewModel.ModalViewModel {
	public class EditCrmDataSourceWindowViewModel {
		protected ActionResultReporter Reporter { get; set; }

		#region Datalakes settings

		private string azureStorageAccount = string.Empty;
		private string azureBlobKey = string.Empty;
		private string azureContainerName = string.Empty;


		#endregion

		#region Synapse settings

		private string synapseSQLEndpoint = string.Empty;
		private string synapseAdminUsername = string.Empty;
		private string synapseAdminPassword = string.Empty;
		private bool synapseIsAADAuth = false;

		#endregion

		/// <summary>
		/// App must have a non-null Instance, since the reporter is built from its InstancePath.
		/// </summary>
		public EditCrmDataSourceWindowViewModel(CRMDataSource crmDataSource, AppInstance App) {
			//Datalakes settings
			AzureBlobKey = crmDataSource.AzureBlobKey;
			AzureContainerName = crmDataSource.AzureContainerName;
			AzureStorageAccount = crmDataSource.AzureStorageAccount;

			//Synapse settings
			SynapseAdminPassword = crmDataSource.SynapseAdminPassword;
			SynapseAdminUsername = crmDataSource.SynapseAdminUsername;
			SynapseIsAADAuth = crmDataSource.SynapseIsAADAuth;
			SynapseSQLEndpoint = crmDataSource.SynapseSQLEndpoint;
			Reporter = new ActionResultReporter(App.Instance.InstancePath);
		}

		/// <summary>
		/// Reads the Synapse backing fields directly and the data lake values through their
		/// properties; both return the same stored values.
		/// </summary>
		public CRMDataSource CrmDataSource {

			get {
				CRMDataSource newCrm = new CRMDataSource();
				//Datalakes settings
				newCrm.AzureStorageAccount = AzureStorageAccount;
				newCrm.AzureBlobKey = AzureBlobKey;
				newCrm.AzureContainerName = AzureContainerName;

				//Synapse settings
				newCrm.SynapseSQLEndpoint = synapseSQLEndpoint;
				newCrm.SynapseAdminUsername = synapseAdminUsername;
				newCrm.SynapseAdminPassword = synapseAdminPassword;
				newCrm.SynapseIsAADAuth = SynapseIsAADAuth;

				return newCrm;
			}

		}


		#region DataLake Functions

		private DelegateCommand testCrmDataLakeConnectionCommand;

		public string AzureStorageAccount { get => azureStorageAccount; set => azureStorageAccount = value; }
		public string AzureBlobKey { get => azureBlobKey; set => azureBlobKey = value; }
		public string AzureContainerName { get => azureContainerName; set => azureContainerName = value; }

		public DelegateCommand TestCrmDataLakeConnectionCommand {
			get {
				if (testCrmDataLakeConnectionCommand == null)
					testCrmDataLakeConnectionCommand = new DelegateCommand(TestCrmDataLakeConnetion, IsTestCrmDataLakeConnectionEnabled);
				return testCrmDataLakeConnectionCommand;
			}
		}

		/// <summary>
		/// Reports success only when both the storage account and the container exist; otherwise
		/// the two-line status text becomes the error. Any exception is wrapped with a generic
		/// message and reported as a failure.
		/// </summary>
		private void TestCrmDataLakeConnetion() {
			ConnectionTestResult res = new ConnectionTestResult(true) { Target = "Data lake" };
			try {
				var txt = TestDataLakeConnectionMethod(AzureStorageAccount, AzureBlobKey, AzureContainerName);
				string results = "Storage account:\t" + (txt.StorageAccountExists ? "Exists" : "Does not exist") + System.Environment.NewLine +
					"Container:\t" + (txt.ContainerExists ? "Exists" : "Does not exist");

				if (txt.StorageAccountExists && txt.ContainerExists) {

					res.Success = true;
					res.SetShortMessage("S", results);
				} else {
					res.Success = false;
					res.Error = results;
				}
			} catch (Exception ex) {

				res.Exception = new Exception("Test connection failed. Please check the settings again.", ex);
				res.Success = false;
			}

			Reporter.Report(res);
		}
		/// <summary>
		/// Enabled only when all three data lake fields are non-empty.
		/// </summary>
		private bool IsTestCrmDataLakeConnectionEnabled() {
			if (!string.IsNullOrEmpty(AzureStorageAccount) && !string.IsNullOrEmpty(AzureBlobKey) && !string.IsNullOrEmpty(AzureContainerName))
				return true;
			return false;
		}
		#endregion

		#region Synapse functions

		public string SynapseSQLEndpoint { get => synapseSQLEndpoint; set => synapseSQLEndpoint = value; }
		public string SynapseAdminUsername { get => synapseAdminUsername; set => synapseAdminUsername = value; }
		public string SynapseAdminPassword { get => synapseAdminPassword; set => synapseAdminPassword = value; }
		public bool SynapseIsAADAuth { get => synapseIsAADAuth; set => synapseIsAADAuth = value; }

		private DelegateCommand testCrmSynapseConnectionCommand;

		public DelegateCommand TestCrmSynapseConnectionCommand {
			get {
				if (testCrmSynapseConnectionCommand == null)
					testCrmSynapseConnectionCommand = new DelegateCommand(TestCrmSynapseConnection, IsTestCrmSynapseConnectionEnabled);
				return testCrmSynapseConnectionCommand;
			}
		}
		private void TestCrmSynapseConnection() {
			List<IActionResult> results = new List<IActionResult>();
			ConnectionTestResult res = new ConnectionTestResult(true) { Target = "Synapse server" };
			try {
				SqlConnectionStringBuilder sqlConnBuilder = new SqlConnectionStringBuilder();
				string containerName = azureContainerName;
				//Construct DataLake Container path
				string dataLakePath = $@"https://{AzureStorageAccount}.dfs.core.windows.net/{containerName}";

				// AAD mode uses ActiveDirectoryPassword authentication with the same user and
				// password. Only the SQL-login branch sets a five-second connect timeout; the AAD
				// branch keeps the builder's default.
				if (SynapseIsAADAuth) {
					sqlConnBuilder = new SqlConnectionStringBuilder() {
						DataSource = SynapseSQLEndpoint,
						Authentication = SqlAuthenticationMethod.ActiveDirectoryPassword,
						UserID = SynapseAdminUsername,
						Password = SynapseAdminPassword
					};
				} else {
					sqlConnBuilder = new SqlConnectionStringBuilder() {

						DataSource = SynapseSQLEndpoint,
						UserID = SynapseAdminUsername,
						Password = SynapseAdminPassword,
						ConnectTimeout = 5
					};
				}

				SynapseCredentials credentials = new SynapseCredentials() {
					DataLakeAccount = AzureStorageAccount,
					DataLakeBlobKey = AzureBlobKey,
					DataLakeContainer = containerName,

				};
				results = TestSynapseConnection(sqlConnBuilder.ConnectionString, dataLakePath, credentials);

			} catch (Exception ex) {
				res.Exception = new Exception("Test connection failed. Please check the settings again.", ex);
				res.Success = false;
				if (results == null) results = new List<IActionResult>();
				results.Add(res);
			}
			Reporter.Report(results);
		}

		/// <summary>
		/// The expression body creates a new command instance on every read of this property.
		/// </summary>
		public DelegateCommand<object> CrmSynapseAdminPasswordChangedCommand => new DelegateCommand<object>(OnCrmSynapseAdminPasswordChangedCommand);
		/// <summary>
		/// Arguments that are not a PasswordBox are ignored and the stored password is kept.
		/// </summary>
		private void OnCrmSynapseAdminPasswordChangedCommand(object obj) {
			var passwordBox = obj as PasswordBox;
			if (passwordBox != null) {
				SynapseAdminPassword = passwordBox.Password;
			}
		}
		/// <summary>
		/// Also requires the data lake fields, because the Synapse test passes the data lake path
		/// and credentials as well.
		/// </summary>
		private bool IsTestCrmSynapseConnectionEnabled() {
			if (!string.IsNullOrEmpty(SynapseSQLEndpoint) && !string.IsNullOrEmpty(SynapseAdminUsername) && !string.IsNullOrEmpty(synapseAdminPassword)
				&& !string.IsNullOrEmpty(AzureStorageAccount) && !string.IsNullOrEmpty(AzureBlobKey) && !string.IsNullOrEmpty(AzureContainerName))
			{
				return true;
			}

			return false;
		}
		#endregion
	}
}
