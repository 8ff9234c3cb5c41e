using RenveRex.Model.Interface;

namespace RenveRex.Data
{
    /// <summary>
    /// Licence checks on the instance's data sources.
    /// </summary>
    public interface ILicenseCheck
    {
        bool CanAddNewDataSource();
        bool CanProcessDataSources();
        string FindDataSourceKeyINListOfKeys(IDynamicsDatabaseConnector connector);
    }
}
