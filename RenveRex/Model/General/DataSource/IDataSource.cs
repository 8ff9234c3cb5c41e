/*
 * Exposes a source kind from the General.DataSource DataSourceType, not the Model.Enums enum of
 * the same name.
 */
using RenveRex.Model.General.DataSource;

namespace RenveRex.Model.General.DataSource
{
    public interface IDataSource
    {
        DataSourceType DataSourceType { get; }
    }
}
