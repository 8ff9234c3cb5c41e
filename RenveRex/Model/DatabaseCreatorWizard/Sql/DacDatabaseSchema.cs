namespace RenveRex.Model.DatabaseCreatorWizard.Sql
{
    /// <summary>
    /// The database schema a migration script belongs to.
    /// </summary>
    public class DacDatabaseSchema
    {
    }
}
