/*
 * Code-behind for a modal window that collects a data source definition: an on-premise database
 * given by server, database name, authentication and version, a second tenant set of the same
 * controls for the application database, and cloud sign-ins that fill and test the connection
 * fields. The view model passed to the constructor becomes DataContext, and every handler that
 * reads or writes data casts it back. Selection and key handlers cascade enabling from instance to
 * database name to authentication and version. The version choice decides whether the tenant
 * checkbox is usable. The IsEnabledChanged handlers switch required-field validation on and off to
 * match. Closing goes through the view model's Error text, which decides the dialog result.
 */
using RenveRex.Common.ValidationRules;
using RenveRex.Common.ViewModel;
using RenveRex.Model.General.Database;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;
using RenveRex.ADF.Model.Helpers.DB;
using System.Diagnostics;
using Syroot.KnownFolders;
using Newtonsoft.Json;
using RenveRex.RoboticTests;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.ADF.Model;
using RenveRex.AccessToken;
using GetAccessToken = RenveRex.ADF.Model.GetAccessToken;
using System.ComponentModel;

namespace RenveRex.Common.View
{
    public partial class DataSourceWindow : Window
    {
        /// <summary>
        /// DataContext is assigned before the source type index, because
        /// SourceTypeSelection_SelectionChanged returns early while DataContext is null and could
        /// not otherwise choose between the on-premise and cloud grids.
        /// </summary>
        public DataSourceWindow(Window owner, DataSourceWindowViewModel viewModel)
        {
            InitializeComponent();
            Owner = owner;
            DataContext = viewModel;
            
            if (SourceTypeSelection != null)
            {
                SourceTypeSelection.SelectedIndex = 0;
            }

        }

        private void databaseNameBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selected item whose text is empty counts as no choice. Authentication and version
            // stay disabled until a real database name is picked.
            authenticationBox.IsEnabled = (databaseNameBox.SelectedItem != null && databaseNameBox.SelectedItem.ToString().Length > 0);
            navVersion.IsEnabled = authenticationBox.IsEnabled;
        }

        private void setupInstanceBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The exact type comparison means a subclass of ComboBox as sender leaves the
            // dependent boxes unchanged.
            if (sender.GetType() == typeof(ComboBox))
            {
                ComboBox cb = (ComboBox)sender;
                databaseNameBox.IsEnabled = cb.SelectedItem != null && cb.SelectedItem.ToString().Length > 0;
                // The database box only accepts typed names while it is enabled, so clearing the
                // instance also stops free text entry.
                databaseNameBox.IsEditable = databaseNameBox.IsEnabled;
                authenticationBox.IsEnabled = databaseNameBox.IsEnabled;
            }
        }

        /// <summary>
        /// Typing a server name does not change SelectedItem, so key presses drive the same cascade
        /// from the box text. Unlike the selection handler, this one also enables the version box.
        /// </summary>
        private void setupInstanceBox_KeyUp(object sender, KeyEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            databaseNameBox.IsEnabled = cb.Text.Length > 0;
            databaseNameBox.IsEditable = databaseNameBox.IsEnabled;
            authenticationBox.IsEnabled = databaseNameBox.IsEnabled;
            navVersion.IsEnabled = databaseNameBox.IsEnabled;
        }

   
        /// <summary>
        /// Tenant copy of the instance cascade, acting on the application database controls instead
        /// of the data source ones.
        /// </summary>
        private void setupInstanceBoxTenat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender.GetType() == typeof(ComboBox))
            {
                ComboBox cb = (ComboBox)sender;
                databaseNameBoxTenat.IsEnabled = cb.SelectedItem != null && cb.SelectedItem.ToString().Length > 0;
                databaseNameBoxTenat.IsEditable = databaseNameBoxTenat.IsEnabled;
                authenticationBoxTenat.IsEnabled = databaseNameBoxTenat.IsEnabled;
            }
        }

        /// <summary>
        /// Tenant copy of the key handler. Any non-empty typed text enables the tenant database,
        /// authentication and version boxes.
        /// </summary>
        private void setupInstanceBoxTenat_KeyUp(object sender, KeyEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            databaseNameBoxTenat.IsEnabled = cb.Text.Length > 0;
            databaseNameBoxTenat.IsEditable = databaseNameBoxTenat.IsEnabled;
            authenticationBoxTenat.IsEnabled = databaseNameBoxTenat.IsEnabled;
            navVersionTenat.IsEnabled = databaseNameBoxTenat.IsEnabled;
        }

        /// <summary>
        /// Tenant copy of the database name check. The tenant version box follows the tenant
        /// authentication box.
        /// </summary>
        private void databaseNameBoxTenat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            authenticationBoxTenat.IsEnabled = (databaseNameBoxTenat.SelectedItem != null && databaseNameBoxTenat.SelectedItem.ToString().Length > 0);
            navVersionTenat.IsEnabled = authenticationBoxTenat.IsEnabled;
        }

        private void databaseNameBoxTenat_GotFocus(object sender, RoutedEventArgs e)
        {
            // The server is queried for database names only when a tenant instance has been
            // entered. The argument true selects the tenant source in the view model.
            if (!string.IsNullOrWhiteSpace(setupInstanceBoxTenat.Text))
            {
                try
                {
                    ((DataSourceWindowViewModel)DataContext).GetDatabaseFromServer(true);
                }
                catch (ConnectorException)
                {
                }
            }
        }

        /// <summary>
        /// Precondition: the first validation rule on the Text binding must be an
        /// IsNullOrWhitespaceValidationRule. A disabled box is then exempt from the required check,
        /// and UpdateSource re-runs validation at once so the error mark appears or clears with the
        /// enabled state.
        /// </summary>
        private void databaseNameBoxTenat_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var expression = (sender as ComboBox).GetBindingExpression(ComboBox.TextProperty);
                if (expression != null)
                {
                    (expression.ParentBinding.ValidationRules.FirstOrDefault() as IsNullOrWhitespaceValidationRule).CanValidate = true;
                    expression.UpdateSource();
                }
            }
            else
            {
                var expression = (sender as ComboBox).GetBindingExpression(ComboBox.TextProperty);
                if (expression != null)
                {
                    (expression.ParentBinding.ValidationRules.FirstOrDefault() as IsNullOrWhitespaceValidationRule).CanValidate = false;
                    expression.UpdateSource();
                }
            }
        }


        /// <summary>
        /// Shows any view model error but never sets DialogResult, so this handler leaves the
        /// window open either way.
        /// </summary>
        private void AddDataSource(object sender, EventArgs e)
        {

            CheckForErrors();
        }

        /// <summary>
        /// Returns true after showing the message when the view model's Error holds visible text.
        /// An Error that is null, empty or only whitespace counts as no error and returns false.
        /// </summary>
        private bool CheckForErrors()
        {
            DataSourceWindowViewModel viewModel = DataContext as DataSourceWindowViewModel;
            if (!string.IsNullOrWhiteSpace(viewModel.Error))
            {
                WindowMessage.Show(viewModel.Error, "", Utility.Enums.MessageType.ERROR, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A password box cannot be bound, so each one hands its password to the credentials of the
        /// source it belongs to: the data source, or in the tenant grid the application database.
        /// </summary>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            DataSourceWindowViewModel viewModel = (DataSourceWindowViewModel)DataContext;
            // Reference equality with the tenant password box picks the tenant source. Every other
            // password box writes to the main data source.
            DatabaseDataSource source = sender == passwordBoxTenat ? viewModel.DatabaseDataSourceTenat : viewModel.DatabaseDataSource;
            source.Credentials.Password = ((PasswordBox)sender).Password;
        }

        private void databaseNameBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same lazy load as the tenant version. The argument false fills the data source
            // database list from the main instance box, again ignoring ConnectorException.
            if (!string.IsNullOrWhiteSpace(setupInstanceBox.Text))
            {
                try
                {
                    ((DataSourceWindowViewModel)DataContext).GetDatabaseFromServer(false);
                }
                catch (ConnectorException)
                {
                }
            }
        }

        /// <summary>
        /// Same validation toggle as the database boxes, applied to the username text box. It has
        /// the same requirement on the binding's first rule.
        /// </summary>
        private void usernameBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var expression = (sender as TextBox).GetBindingExpression(TextBox.TextProperty);
                if (expression != null)
                {
                    (expression.ParentBinding.ValidationRules.FirstOrDefault() as IsNullOrWhitespaceValidationRule).CanValidate = true;
                    expression.UpdateSource();
                }
            }
            else
            {
                var expression = (sender as TextBox).GetBindingExpression(TextBox.TextProperty);
                if (expression != null)
                {
                    (expression.ParentBinding.ValidationRules.FirstOrDefault() as IsNullOrWhitespaceValidationRule).CanValidate = false;
                    expression.UpdateSource();
                }
            }
        }

        /// <summary>
        /// Validation toggle for the main database name box. When it is disabled, an empty name
        /// does not block the window.
        /// </summary>
        private void databaseNameBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var expression = (sender as ComboBox).GetBindingExpression(ComboBox.TextProperty);
                if (expression != null)
                {
                    (expression.ParentBinding.ValidationRules.FirstOrDefault() as IsNullOrWhitespaceValidationRule).CanValidate = true;
                    expression.UpdateSource();
                }
            }
            else
            {
                var expression = (sender as ComboBox).GetBindingExpression(ComboBox.TextProperty);
                if (expression != null)
                {
                    (expression.ParentBinding.ValidationRules.FirstOrDefault() as IsNullOrWhitespaceValidationRule).CanValidate = false;
                    expression.UpdateSource();
                }
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            
        }

        private void contentGrid1_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }


        /// <summary>
        /// Tenant username counterpart of the validation toggle.
        /// </summary>
        private void usernameBoxTenat_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var expression = (sender as TextBox).GetBindingExpression(TextBox.TextProperty);
                if (expression != null)
                {
                    (expression.ParentBinding.ValidationRules.FirstOrDefault() as IsNullOrWhitespaceValidationRule).CanValidate = true;
                    expression.UpdateSource();
                }
            }
            else
            {
                var expression = (sender as TextBox).GetBindingExpression(TextBox.TextProperty);
                if (expression != null)
                {
                    (expression.ParentBinding.ValidationRules.FirstOrDefault() as IsNullOrWhitespaceValidationRule).CanValidate = false;
                    expression.UpdateSource();
                }
            }
        }



        /// <summary>
        /// The version value is parsed as a number under the current culture. On a comma-decimal
        /// culture, "7.1" becomes "7,1" and parses to 7.1, which enables the tenant checkbox. "7.0"
        /// parses to 7, so the box is disabled and unchecked. Unchecking keeps a tenant choice from
        /// surviving a downgrade to a version that cannot use it.
        /// </summary>
        private void navVersion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            if (cmb != null && cmb.SelectedValue != null)
            {
                string value = cmb.SelectedValue.ToString();
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    value = value.Replace(".", ",");   
                }
                double x = Convert.ToDouble(value);
                
                if (cmb.SelectedIndex < 0)
                {
                    tenantCB.IsEnabled = false;
                    tenantCB.IsChecked = false;
                }
                else if (x >= 7.1)
                {
                    tenantCB.IsEnabled = true;
                }
                else
                {
                    tenantCB.IsEnabled = false;
                    tenantCB.IsChecked = false;
                }
            }

        }

        /// <summary>
        /// Runs PowerShell with the given arguments and turns anything written to standard error
        /// into an exception. Standard output is not redirected. Error is read to the end before
        /// WaitForExit, so the child cannot block on a full error pipe while the caller waits.
        /// </summary>
        private void ExecutePS(string args)
        {

            ProcessStartInfo procStartInfo = new ProcessStartInfo
            {
                FileName = "powershell.exe",
                Arguments = args,
                UseShellExecute = false,
                RedirectStandardOutput = false,
                RedirectStandardError = true
            };

            Process process = new Process
            {
                StartInfo = procStartInfo
            };

            process.Start();
            // ReadToEnd returns only when the process closes its error stream, so in practice this
            // call waits for the script to finish.
            string error = process.StandardError.ReadToEnd();
            if (!string.IsNullOrEmpty(error))
                throw new Exception(error);
            process.WaitForExit();
        }

        /// <summary>
        /// Like ExecutePS, but both streams are redirected and errors are shown in a message box
        /// instead of thrown. Output is drained asynchronously while error is read synchronously,
        /// so neither pipe can fill up and stall the process.
        /// </summary>
        private void ExecutePSAzure(string args)
        {
            ProcessStartInfo procStartInfo = new ProcessStartInfo
            {
                FileName = "powershell.exe",
                Arguments = args,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            var process = Process.Start(procStartInfo);
            var output = process.StandardOutput.ReadToEndAsync();
            string error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (!string.IsNullOrEmpty(error))
                MessageBox.Show(error, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// When both the client id and tenant id boxes are empty, an app registration script is run
        /// to create them. Otherwise the typed ids are used directly. In robotic mode, results are
        /// written to the test log instead of shown, although a successful login still loads
        /// environments. Any exception, including script errors thrown by ExecutePS, ends in the
        /// catch below as a message box.
        /// </summary>
        private async void btnBCLoginClick(object sender, RoutedEventArgs e)
        {
            try
            {
                
                if (string.IsNullOrEmpty(AppRegistrationClientId.Text) && string.IsNullOrEmpty(BCTenantId.Text))
                {
                    var psFile = "appRegistration.ps1";

                    ExecutePS("-NoProfile -ExecutionPolicy unrestricted -File \"" + psFile + "\" -applicationDisplayName  \"RenveRex Cloud\" -isBcMode 1");

                    if (System.IO.File.Exists("Bi4AppRegistration.txt"))
                    {
                        // Thread.Sleep runs on the UI thread, so the window is frozen for 15
                        // seconds before the registration file is read.
                        Thread.Sleep(15000);
                        // The file is expected to hold the client id on its first line and the
                        // tenant id on its second. Trim removes the carriage return left by
                        // splitting on '\n'. With fewer than two lines, the index throws and the
                        // catch below reports it.
                        string[] appRegistrationData = System.IO.File.ReadAllText("Bi4AppRegistration.txt").Split('\n');
                        BCTenantId.Text = appRegistrationData[1].Trim();
                        AppRegistrationClientId.Text = appRegistrationData[0].Trim();
                        GetTokenResult accessToken;
                        if (!RoboticTestsHandler.IsRoboticMode) {
                            accessToken = await GetAccessToken.Init(AppRegistrationClientId.Text, BCTenantId.Text);
                            if (!accessToken.IsError)
                                GetEnvironments(accessToken, checkBoxIsSandboxAsProduction.IsChecked.Value);
                            else
                                DisplayErrorMessage(accessToken.ErrorMessage);
                        }
                        else
                        {
                            accessToken = await GetAccessToken.InitRoboticTests(AppRegistrationClientId.Text, BCTenantId.Text);
                            if (!accessToken.IsError)
                            {
                                GetEnvironments(accessToken, checkBoxIsSandboxAsProduction.IsChecked.Value);
                                RoboticTests.RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.BC_LOGIN_LOGOUT, LogTypeEnum.INFO, "BC login successfull");
                            }
                            else
                            {
                                RoboticTests.RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.BC_LOGIN_LOGOUT, LogTypeEnum.ERROR, accessToken.ErrorMessage);
                            }
                        }
                        // The result file is removed after use, so a later click with empty boxes
                        // reads only what the next script run writes.
                        System.IO.File.Delete("Bi4AppRegistration.txt");
                    }

                    // The script can report failure through this file instead of standard error.
                    // Its text is shown once and the file is deleted.
                    if (System.IO.File.Exists("PSError.txt"))
                    {
                        DisplayErrorMessage(System.IO.File.ReadAllText("PSError.txt"));
                        System.IO.File.Delete("PSError.txt");
                    }
                }
                else
                {
                    // The ids were typed by the user, so no script runs. Token handling is the
                    // same as in the registration branch.
                    GetTokenResult accessToken;
                    if (!RoboticTestsHandler.IsRoboticMode) {
                        accessToken = await GetAccessToken.Init(AppRegistrationClientId.Text, BCTenantId.Text);
                        if (!accessToken.IsError)
                            GetEnvironments(accessToken, checkBoxIsSandboxAsProduction.IsChecked.Value);
                        else
                            DisplayErrorMessage(accessToken.ErrorMessage);
                    }
                    else
                    {
                        accessToken = await GetAccessToken.InitRoboticTests(AppRegistrationClientId.Text, BCTenantId.Text);
                        if (!accessToken.IsError)
                        {
                            GetEnvironments(accessToken, checkBoxIsSandboxAsProduction.IsChecked.Value);
                            RoboticTests.RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.BC_LOGIN_LOGOUT, LogTypeEnum.INFO, "BC login successfull");
                        }
                        else
                        {
                            RoboticTests.RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.BC_LOGIN_LOGOUT, LogTypeEnum.ERROR, accessToken.ErrorMessage);
                        }
                    }
                
                }


            }
            catch (Exception ex)
            {
                // GetEnvironments is called without awaiting, so its own failures are handled
                // inside it and never reach this catch.
                DisplayErrorMessage(ex.Message);
            }
        }

        private void DisplayErrorMessage(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }


        /// <summary>
        /// Keeps only environments whose type matches exactly: "Sandbox" when the checkbox is set,
        /// "Production" otherwise. Example: Production "Prod" and Sandbox "Test" with the box
        /// unchecked gives ["Prod"]. When nothing matches, a message is shown and the environment
        /// list keeps its previous items.
        /// </summary>
        private async void GetEnvironments(GetTokenResult accessToken, bool isSandboxAsProduction)
        {
            try {
                var environmentsAll = await DbScripts.GetEnviroments(accessToken.AccessToken);
                List<string> environments = new List<string>();
                foreach (DbScripts.BCEnvironment environment in environmentsAll)
                {
                    if (isSandboxAsProduction)
                    {
                        if (environment.type == "Sandbox")
                            environments.Add(environment.name);
                    }
                    else
                    {
                        if (environment.type == "Production")
                            environments.Add(environment.name);
                    }
                }
                if (environments.Count == 0)
                {
                    DisplayErrorMessage("Could not find production environment!");
                    return;
                }
                else
                {
                    // Assigning ItemsSource replaces the whole list, so environments from an
                    // earlier login are not merged in.
                    boxBCEnvironments.ItemsSource = environments;
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex.Message);
            }

        }


        /// <summary>
        /// Tests one bit of a byte. For b = 5 (binary 101), pos 2 gives 4 &amp; 5 = 4, so true. Pos
        /// 1 gives 2 &amp; 5 = 0, so false.
        /// </summary>
        private bool IsBitSet(byte b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }


   

        private void btnAzureLoginClick(object sender, RoutedEventArgs e)
        {
            // All three storage fields are required. A missing one only produces a warning and no
            // connection attempt.
            if (!string.IsNullOrEmpty(adfAccountNameBox.Text) && !string.IsNullOrEmpty(adfBlobKeyBox.Text) && !string.IsNullOrEmpty(adfContainerNameBox.Text))
            {

                DbScripts.DataLakeConnection handler = new DbScripts.DataLakeConnection();
                // The result reports the storage account and the container separately, so the
                // message can say which part exists.
                handler = DbScripts.TestDataLakeConnectionMethod(adfAccountNameBox.Text, adfBlobKeyBox.Text, adfContainerNameBox.Text);
                string finalMessage = "Storage account:\t" + (handler.StorageAccountExists ? "Exists" : "Does not exist") + Environment.NewLine + "Container:\t" + (handler.ContainerExists ? "Exists" : "Does not exist");
                if (!RoboticTestsHandler.IsRoboticMode)
                {
                    MessageBox.Show(finalMessage, "Connection", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // In robotic mode, the step is logged as INFO only when both the account and
                    // the container exist. Any missing part logs the same text as ERROR.
                    if (handler.StorageAccountExists && handler.ContainerExists)
                        RoboticTests.RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.ADLS_LOGIN, LogTypeEnum.INFO, finalMessage);
                    else
                        RoboticTests.RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.ADLS_LOGIN, LogTypeEnum.ERROR, finalMessage);
                }
            }
            else
                MessageBox.Show("Textbox are empty!", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void cbTokenType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the window is still being built. These guards return
            // until the grids and DataContext exist.
            if (!(userInteractionGrid != null && clientSecretGrid != null && DataContext != null)) return;
            if (sender == null) return;
            DatabaseDataSource currentDataSource = (DataContext as DataSourceWindowViewModel).DatabaseDataSource;
            if (currentDataSource != null)
            {
                // SelectedValue must be a GetTokenType. The choice is stored on the data source's
                // ADF settings before the matching credential grid is shown.
                GetTokenType selectedType = (GetTokenType)(sender as ComboBox).SelectedValue;
                currentDataSource.ADF.TokenType = selectedType;
                if (selectedType == GetTokenType.UserInteraction)
                {
                    userInteractionGrid.Visibility = Visibility.Visible;
                    clientSecretGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    userInteractionGrid.Visibility = Visibility.Collapsed;
                    clientSecretGrid.Visibility = Visibility.Visible;
                }
            }
        }

        private async void btnClientSecret_Click(object sender, RoutedEventArgs e)
        {
            DatabaseDataSource ds = (DataContext as DataSourceWindowViewModel).DatabaseDataSource;
            // Client secret login does nothing in robotic mode or when the view model has no data
            // source.
            if (RoboticTestsHandler.IsRoboticMode || ds is null) return;
            GetTokenResult accessToken;
            // The token type is forced to ClientSecret here, whatever the combo box shows, before
            // the settings object is passed to the token request.
            ds.ADF.TokenType = GetTokenType.ClientSecret;
            
            accessToken = await GetAccessToken.GetTokenWithSecret(AppRegistrationClientIdClientSecret.Text, BCTenantIdClientSecret.Text, AppRegistrationClientSecret.Text, ds.ADF);
            if (!accessToken.IsError)
            {
                // An empty string from the connection test means success. Any other text is the
                // error, shown after a fixed prefix.
                string connection = DbScripts.TestConnectionToBC(accessToken.AccessToken, txtBoxBCEnvironmentName.Text);
                if (string.IsNullOrEmpty(connection))
                    MessageBox.Show("Connection succeeded", "Connection", MessageBoxButton.OK, MessageBoxImage.Information);
                else
                    DisplayErrorMessage("Cannot connect to BC: \n" + connection);
            }
            else
                DisplayErrorMessage(accessToken.ErrorMessage);
        }

        private void SourceTypeSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender != null && DataContext != null && onPremGrid != null) || cloudGrid == null) return;
            // Only the naming mapped to DataSourceType.OnPremise shows the on-premise grid. Every
            // other source type shows the cloud grid.
            if ((sender as ComboBox).SelectedItem.Equals(((DataSourceWindowViewModel)DataContext).AvailableDataSourceTypeNamings[DataSourceType.OnPremise]))
            {
                onPremGrid.Visibility = Visibility.Visible;
                cloudGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                onPremGrid.Visibility = Visibility.Collapsed;
                cloudGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Setting DialogResult closes the window and returns the value to the ShowDialog caller,
        /// so this requires a modal window. A view model error yields false, otherwise true.
        /// </summary>
        private void AddDataSource(object sender, RoutedEventArgs e)
        {
            if (CheckForErrors())
            {
                DialogResult = false;
                return;
            }
            DialogResult = true;
        }
    }
}
