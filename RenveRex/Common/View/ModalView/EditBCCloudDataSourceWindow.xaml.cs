/*
 * Code-behind for a dialog that edits a cloud data source's token settings for BC and can test
 * them. Assigning ViewModel sets the DataContext, seeds the token-type combo box and routes the
 * view model's CloseWindow event to CloseMe. The combo box writes the chosen token type into the
 * data source and switches which input grid is shown. The client-secret button gets an access
 * token from the typed credentials and uses it to test a connection to the named BC environment.
 */
using RenveRex.ADF.Model;
using RenveRex.AccessToken;
using RenveRex.Common.ViewModel.ModalViewModel;
using RenveRex.Licensing;
using RenveRex.Model.General;
using RenveRex.Model.UI;
using RenveRex.RoboticTests;
using Syroot.KnownFolders;
using System;
using System.Windows;
using System.Windows.Controls;
using ADF = RenveRex.ADF.Model;

namespace RenveRex.Common.View.ModalView
{
    public partial class EditBCCloudDataSourceWindow : Window
    {
        public EditBCCloudDataSourceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Expects a non-null view model. Setting the combo box's SelectedValue after the
        /// DataContext can raise its SelectionChanged handler, so the matching grid is shown from
        /// the start.
        /// </summary>
        public EditCloudDataSourceWindowViewModel ViewModel
        {
            get { return this.DataContext as EditCloudDataSourceWindowViewModel; }
            set
            {
                this.DataContext = value;
                this.cbTokenType.SelectedValue = value.TokenType;
                value.CloseWindow += new EditCloudDataSourceWindowViewModel.CloseWindowEvent(this.CloseMe);
            }
        }

        private void DisplayErrorMessage(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Relies on the window having been opened with ShowDialog, since WPF lets DialogResult be
        /// set only then; the caller receives isOK.
        /// </summary>
        private void CloseMe(bool isOK)
        {
            this.DialogResult = isOK;
            this.Close();
        }

        private void cbTokenType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before the grids or the
            // DataContext exist, so the handler does nothing until all of them are in place.
            if (userInteractionGrid != null && clientSecretGrid != null && this.DataContext != null && sender!=null)
            {
                var selectedItem = (this.DataContext as EditCloudDataSourceWindowViewModel).DatabaseDataSource;
                if (selectedItem != null)
                {
                    Model.General.Database.GetTokenType checked_ = (Model.General.Database.GetTokenType)(sender as ComboBox).SelectedValue;
                    selectedItem.ADF.TokenType = checked_;

                    // UserInteraction shows the user-interaction grid; every other token type
                    // shows the client-secret grid.
                    if (checked_ == Model.General.Database.GetTokenType.UserInteraction)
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
        }

        private async void btnClientSecret_Click(object sender, RoutedEventArgs e)
        {
            var ds = (this.DataContext as EditCloudDataSourceWindowViewModel).DatabaseDataSource;
            // Nothing happens in robotic test mode or when the view model has no data source, so
            // no token request is made.
            if (RoboticTestsHandler.IsRoboticMode ==false && ds != null)
            {
                ds.ADF.TokenType = Model.General.Database.GetTokenType.ClientSecret;

                // The token is requested first because the connection test needs it; a failed
                // request shows its error and skips the test.
                GetTokenResult result = await ADF.Model.GetAccessToken.GetTokenWithSecret(AppRegistrationClientIdClientSecret.Text, BCTenantIdClientSecret.Text, AppRegistrationClientSecret.Text, ds.ADF);
                if (!result.IsError)
                {
                    string statusMessage = ADF.Model.Helpers.DB.DbScripts.TestConnectionToBC(result.AccessToken, txtBoxBCEnvironmentName.Text);
                    // An empty or null status message from the test means success; any other text
                    // is shown as the reason for the failure.
                    if (string.IsNullOrEmpty(statusMessage))
                        MessageBox.Show("Connection succeeded", "Connection", MessageBoxButton.OK, MessageBoxImage.Information);
                    else DisplayErrorMessage("Cannot connect to BC: \n" + statusMessage);
                }
                else
                    DisplayErrorMessage(result.ErrorMessage);
            }
        }
    }
}
