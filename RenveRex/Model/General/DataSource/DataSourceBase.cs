namespace RenveRex.Model.General.DataSource
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents basic element for RenveRex UI datasource part regardles of its specific type
    /// </summary>
    public class DataSourceBase : ModelBase<DataSourceBase>, ICloneable, IDataSource
    {
        /// <summary>
        /// Connection credentials information
        /// </summary>
        [XmlElement("Credentials")]
        private DatabaseCredentials _credentials = new DatabaseCredentials();
        public DatabaseCredentials Credentials
        {
            get
            {
                return _credentials;
            }
            set
            {
                _credentials = value;
                OnPropertyChanged(nameof(Credentials));
            }
        }

        /// <summary>
        /// Derived datasources override this; the base type reports NotDefined.
        /// </summary>
        public virtual DataSourceType DataSourceType => DataSourceType.NotDefined;

        public DataSourceBase()
        {
            CurrentModel = this;
        }

        /// <summary>
        /// Votes if credentials are populated with a valid information for continues connection test
        /// </summary>
        /// <returns>
        /// true - if valid
        /// false - if invalid
        /// </returns>
        public virtual bool AreCredidentialsValid()
        {
            // && binds tighter than ||, so Windows passes with no user name or password. Sql and
            // AzureActiveDirectory need both a non-blank user name and a non-blank password, and
            // any other type is invalid.
            return (Credentials.AuthenticationType == AuthenticationType.Windows
                || Credentials.AuthenticationType == AuthenticationType.Sql
                    && !string.IsNullOrWhiteSpace(Credentials.Password)
                    && !string.IsNullOrWhiteSpace(Credentials.UserName)
                || Credentials.AuthenticationType == AuthenticationType.AzureActiveDirectory
                    && !string.IsNullOrWhiteSpace(Credentials.Password)
                    && !string.IsNullOrWhiteSpace(Credentials.UserName));
        }

        /// <summary>
        /// Creates a copy of this datasource
        /// </summary>
        /// <returns>
        /// Shallow copy of object where all datafields are copied except methods and events
        /// </returns>
        public virtual object Clone()
        {
            // MemberwiseClone copies references, so the clone and the original share one
            // Credentials object. Changing its fields shows in both, while assigning a new
            // Credentials to one does not affect the other.
            return MemberwiseClone();
        }

        /// <summary>
        /// Checks if the datasource is valid; the base implementation always returns false
        /// </summary>
        /// <returns>
        /// <c>true</c> - connection successful
        /// <c>false</c> - unsuccessful connection
        /// </returns>
        public virtual bool IsValid()
        {
            return false;
        }

    }
}
