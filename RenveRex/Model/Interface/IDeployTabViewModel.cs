/*
 * Contract letting a deploy tab add or remove a DatabaseDataSource.
 */
namespace RenveRex.Model.Interface
{
    public interface IDeployTabViewModel
    {
        void AddDataSource(DatabaseDataSource ds);
        void RemoveDatasource(DatabaseDataSource ds, bool restoreInstanceData);
    }
}
