/*
 * Keeps a server address and a trust-certificate flag on top of the credentials from
 * DataSourceBase, and builds a SqlClient connection string from them. The constructor sets the
 * default authentication type. GetConnectionString reads that type and picks service-principal or
 * password authentication.
 */
using RenveRex.Model.General.DataSource;
using Microsoft.Data.SqlClient;
using System.Data.Common;

namespace RenveRex.Model.General.PBI
{
    public class PbiDatamartDatabaseDataSource : DataSourceBase
    {
        #region Properties


        /// <summary>
        /// Read-only and always PbiDataMart, whatever the other settings hold.
        /// </summary>
        public override DataSourceType DataSourceType
        {
            get
            {
                return DataSourceType.PbiDataMart;
            }
        }
        private string _serverConnectionString = string.Empty;
        public string ServerConnectionString
        {
            get
            {
                return _serverConnectionString;
            }

            set
            {
                _serverConnectionString = value;
                OnPropertyChanged("ServerConnectionString");
            }
        }

        private bool _isTrustServerCertificateChecked = false;
        public bool IsTrustServerCertificateChecked
        {
            get
            {
                return _isTrustServerCertificateChecked;
            }

            set
            {
                _isTrustServerCertificateChecked = value;
                OnPropertyChanged("IsTrustServerCertificateChecked");
            }
        }

        #endregion

        public PbiDatamartDatabaseDataSource()
        {
            // With this default a new instance takes the password branch of GetConnectionString
            // until the type is set to AzureActiveDirectoryMFA.
            Credentials.AuthenticationType = AuthenticationType.AzureActiveDirectory;
        }

        /// <summary>
        /// Only AzureActiveDirectoryMFA selects service-principal login. Every other type,
        /// including the default AzureActiveDirectory, falls to ActiveDirectoryPassword.
        /// ServerConnectionString is used as the DataSource in both cases.
        /// </summary>
        public string GetConnectionString(bool LongTimeOut = false)
        {
            string connectionString;

            if (Credentials.AuthenticationType == AuthenticationType.AzureActiveDirectoryMFA)
            {
                // Under service-principal authentication, ClientID is passed as the user id and
                // SecretKey as the password.
                SqlConnectionStringBuilder connection = new SqlConnectionStringBuilder()
                {
                    Authentication = SqlAuthenticationMethod.ActiveDirectoryServicePrincipal,
                    UserID = Credentials.ClientID,
                    Password = Credentials.SecretKey,
                    DataSource = this.ServerConnectionString

                };
                // The builder renders the keywords set above as key=value pairs joined into one
                // string.
                connectionString = connection.ConnectionString;
            }
            else
            {
                // The password branch fills UserName and Password. It also copies
                // IsTrustServerCertificateChecked into TrustServerCertificate.
                SqlConnectionStringBuilder connection = new SqlConnectionStringBuilder()
                {
                    Authentication = SqlAuthenticationMethod.ActiveDirectoryPassword,
                    
                    UserID = Credentials.UserName,
                    Password = Credentials.Password,
                    DataSource = this.ServerConnectionString,
                    TrustServerCertificate = IsTrustServerCertificateChecked


                };

                connectionString = connection.ConnectionString;
            }

            return connectionString;

        }






    }
}
