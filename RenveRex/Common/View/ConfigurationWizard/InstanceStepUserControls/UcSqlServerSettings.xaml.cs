/*
 * WPF settings panel for one wizard step, where the user enters a SQL Server target: the server
 * name, database name, authentication and impersonation credentials, data and log file folders,
 * and collation. All of its state lives in dependency properties, so the hosting view binds values
 * in and out and supplies the lists of choices. The two browse buttons share WindowSelectedPath.
 * It opens a folder picker and writes the chosen folder into the text box that raised the click.
 * Binding then carries that text to the matching location property.
 */
using RenveRex.Common.Controls;
using RenveRex.Model;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.ConfigurationWizard.InstanceStepUserControls
{
    public partial class UcSqlServerSettings : UserControl
    {
        /// <summary>
        /// Each property is registered without a default value, so string and collection properties
        /// start as null until a binding or setter fills them.
        /// </summary>
        public static readonly DependencyProperty DatabaseNameProperty = DependencyProperty.Register("DatabaseName", typeof(string), typeof(UcSqlServerSettings));
        public static readonly DependencyProperty ServerNameProperty = DependencyProperty.Register("ServerName", typeof(string), typeof(UcSqlServerSettings));
        public static readonly DependencyProperty ServersInNetworkProperty = DependencyProperty.Register("ServersInNetwork", typeof(IEnumerable<string>), typeof(UcSqlServerSettings));
        /// <summary>
        /// No default metadata is given, so AuthenticationType starts at the enum's zero value
        /// until a binding sets it.
        /// </summary>
        public static readonly DependencyProperty AuthenticationTypeProperty = DependencyProperty.Register("AuthenticationType", typeof(AuthenticationType), typeof(UcSqlServerSettings));
        /// <summary>
        /// AvailableAuthenticationTypes is the only property registered with BindsTwoWayByDefault.
        /// A plain binding to it also writes back to the source, while every other property here
        /// follows the normal one-way default unless the binding says otherwise. The dictionary
        /// maps each authentication value to the text shown for it.
        /// </summary>
        public static readonly DependencyProperty AvailableAuthenticationTypesProperty = DependencyProperty.Register("AvailableAuthenticationTypes", typeof(Dictionary<AuthenticationType, string>), typeof(UcSqlServerSettings), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });
        public static readonly DependencyProperty SqlAuthUsernameProperty = DependencyProperty.Register("SqlAuthUsername", typeof(string), typeof(UcSqlServerSettings));
        public static readonly DependencyProperty SqlAuthPasswordProperty = DependencyProperty.Register("SqlAuthPassword", typeof(string), typeof(UcSqlServerSettings));
        public static readonly DependencyProperty ImpersonationUserNameProperty = DependencyProperty.Register("ImpersonationUserName", typeof(string), typeof(UcSqlServerSettings));
        public static readonly DependencyProperty ImpersonationPasswordProperty = DependencyProperty.Register("ImpersonationPassword", typeof(string), typeof(UcSqlServerSettings));
        public static readonly DependencyProperty AvailableImpersonationModesProperty = DependencyProperty.Register("AvailableImpersonationModes", typeof(Dictionary<ImpersonationMode, string>), typeof(UcSqlServerSettings));
        /// <summary>
        /// Being a bool with no default, IsImpersonationVisible is false at first, so the
        /// impersonation fields start out hidden unless the host binds it.
        /// </summary>
        public static readonly DependencyProperty IsImpersonationVisibleProperty = DependencyProperty.Register("IsImpersonationVisible", typeof(bool), typeof(UcSqlServerSettings));
        public static readonly DependencyProperty DataFileLocationProperty = DependencyProperty.Register("DataFileLocation", typeof(string), typeof(UcSqlServerSettings));
        public static readonly DependencyProperty LogFileLocationProperty = DependencyProperty.Register("LogFileLocation", typeof(string), typeof(UcSqlServerSettings));
        public static readonly DependencyProperty DatabaseCollationProperty = DependencyProperty.Register("DatabaseCollation", typeof(string), typeof(UcSqlServerSettings));
        public static readonly DependencyProperty AvailableDatabaseCollationsProperty = DependencyProperty.Register("AvailableDatabaseCollations", typeof(IEnumerable<string>), typeof(UcSqlServerSettings));

        /// <summary>
        /// InitializeComponent must run first, because it builds the XAML children and hooks up the
        /// ButtonClicked handlers below.
        /// </summary>
        public UcSqlServerSettings()
        {
            InitializeComponent();
        }

        public string DatabaseName
        {
            get { return (string)GetValue(DatabaseNameProperty); }
            set { SetValue(DatabaseNameProperty, value); }
        }

        public string ServerName
        {
            get { return (string)GetValue(ServerNameProperty); }
            set { SetValue(ServerNameProperty, value); }
        }

        public IEnumerable<string> ServersInNetwork
        {
            get { return (IEnumerable<string>)GetValue(ServersInNetworkProperty); }
            set { SetValue(ServersInNetworkProperty, value); }
        }

        public AuthenticationType AuthenticationType
        {
            get { return (AuthenticationType)GetValue(AuthenticationTypeProperty); }
            set { SetValue(AuthenticationTypeProperty, value); }
        }

        public Dictionary<AuthenticationType, string> AvailableAuthenticationTypes
        {
            get { return (Dictionary<AuthenticationType, string>)GetValue(AvailableAuthenticationTypesProperty); }
            set { SetValue(AvailableAuthenticationTypesProperty, value); }
        }

        public string SqlAuthUsername
        {
            get { return (string)GetValue(SqlAuthUsernameProperty); }
            set { SetValue(SqlAuthUsernameProperty, value); }
        }

        public string SqlAuthPassword
        {
            get { return (string)GetValue(SqlAuthPasswordProperty); }
            set { SetValue(SqlAuthPasswordProperty, value); }
        }

        public string ImpersonationUserName
        {
            get { return (string)GetValue(ImpersonationUserNameProperty); }
            set { SetValue(ImpersonationUserNameProperty, value); }
        }

        public string ImpersonationPassword
        {
            get { return (string)GetValue(ImpersonationPasswordProperty); }
            set { SetValue(ImpersonationPasswordProperty, value); }
        }

        public Dictionary<ImpersonationMode, string> AvailableImpersonationModes
        {
            get { return (Dictionary<ImpersonationMode, string>)GetValue(AvailableImpersonationModesProperty); }
            set { SetValue(AvailableImpersonationModesProperty, value); }
        }

        public bool IsImpersonationVisible
        {
            get { return (bool)GetValue(IsImpersonationVisibleProperty); }
            set { SetValue(IsImpersonationVisibleProperty, value); }
        }

        public string DataFileLocation
        {
            get { return (string)GetValue(DataFileLocationProperty); }
            set { SetValue(DataFileLocationProperty, value); }
        }

        /// <summary>
        /// The dialog result is written to the sender's Text, not to DataFileLocation directly. The
        /// property only changes if the XAML binds that box's Text to it.
        /// </summary>
        private void DbDataFileLocationBox_ButtonClicked(object sender, RoutedEventArgs e)
        {
            var path = WindowSelectedPath();

            // An empty string is how WindowSelectedPath reports a cancelled dialog. Checking for
            // it keeps a cancel from wiping out a path that was already typed or chosen.
            if (path != string.Empty)
                ((BrowserTextBox)sender).Text = path;
        }

        public string LogFileLocation
        {
            get { return (string)GetValue(LogFileLocationProperty); }
            set { SetValue(LogFileLocationProperty, value); }
        }

        /// <summary>
        /// Same flow as the data file handler, for the log file box. The sender is cast to
        /// BrowserTextBox, so this handler only works when attached to that control type.
        /// </summary>
        private void DbLogFileLocationBox_ButtonClicked(object sender, RoutedEventArgs e)
        {
            var path = WindowSelectedPath();

            if (path != string.Empty)
                ((BrowserTextBox)sender).Text = path;
        }

        public string DatabaseCollation
        {
            get { return (string)GetValue(DatabaseCollationProperty); }
            set { SetValue(DatabaseCollationProperty, value); }
        }

        public IEnumerable<string> AvailableDatabaseCollations
        {
            get { return (IEnumerable<string>)GetValue(AvailableDatabaseCollationsProperty); }
            set { SetValue(AvailableDatabaseCollationsProperty, value); }
        }

        /// <summary>
        /// Returns the selected folder, or string.Empty when the dialog ends with any result other
        /// than OK. Callers use that empty value to mean "keep the current text". The dialog comes
        /// from Windows Forms and runs modally on the WPF UI thread.
        /// </summary>
        private string WindowSelectedPath(string rootFolder = "")
        {
            System.Windows.Forms.FolderBrowserDialog openFileDialog = new System.Windows.Forms.FolderBrowserDialog();
            openFileDialog.ShowNewFolderButton = true;
            // Starting at MyComputer lets the user reach any drive. ShowNewFolderButton lets them
            // create the target folder from within the dialog.
            openFileDialog.RootFolder = Environment.SpecialFolder.MyComputer;

            // Only DialogResult.OK counts as a choice. Cancel, or closing the dialog, falls
            // through to the empty return.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return openFileDialog.SelectedPath;
            }
            // For example, if the user opens the picker for the log folder and presses Cancel,
            // this empty string comes back. The handler's check then fails and the box keeps its
            // old value.
            return string.Empty;
        }
    }
}
