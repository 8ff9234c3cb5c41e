using System.Xml.Serialization;

namespace RenveRex.Model.Nav
{
    /// <summary>
    /// A Dynamics NAV / Business Central database.
    /// </summary>
    public class NavDatabaseDataSource : DatabaseDataSource
    {
        public NavDatabaseDataSource()
        {
        }

        /// <summary>
        /// NAV view of a data source of the instance, sharing its settings.
        /// </summary>
        public NavDatabaseDataSource(DatabaseDataSource ds, RalreTo instance)
            : base(ds.ServerInstanceName, ds.DatabaseName, ds.Credentials, ds.ServerVersion, ds.ServerEdition, ds.Info, ds.DataSourceVersion, ds.IsCloudSource, ds.IsTenantMode)
        {
            Name = ds.Name;
            IntegerID = ds.IntegerID;
            IdOnDatabase = ds.IdOnDatabase;
            DatabaseNameApp = ds.DatabaseNameApp;
            CloudDataSourceID = ds.CloudDataSourceID;
            SQLCollation = ds.SQLCollation;
            CodePage = ds.CodePage;
            UseAsianCharacters = ds.UseAsianCharacters;
            IsDataSourceAzure = ds.IsDataSourceAzure;
            ADF = ds.ADF;
            Companies = ds.Companies;
            Color = ds.Color;
        }

        /// <summary>
        /// Characters NAV does not allow in identifiers, as read from the database.
        /// </summary>
        public string InvalidIdentificators { get; set; } = string.Empty;

        /// <summary>
        /// The application database of a multi-tenant installation, on the same server.
        /// </summary>
        [XmlIgnore]
        public DatabaseDataSource MTDatabaseDataSource => new DatabaseDataSource(ServerInstanceName, DatabaseNameApp, Credentials, ServerVersion, ServerEdition);
    }

    /// <summary>
    /// A tenant database of a multi-tenant NAV / Business Central installation.
    /// </summary>
    public class NavDatabaseDataSourceTenat : NavDatabaseDataSource
    {
        public NavDatabaseDataSourceTenat()
        {
            IsTenantMode = true;
        }

        public NavDatabaseDataSourceTenat(DatabaseDataSource ds, RalreTo instance)
            : base(ds, instance)
        {
            IsTenantMode = true;
        }
    }

    /// <summary>
    /// Instance over Dynamics NAV / Business Central sources.
    /// </summary>
    public class BI4NavInstance : RalreTo
    {
    }
}
