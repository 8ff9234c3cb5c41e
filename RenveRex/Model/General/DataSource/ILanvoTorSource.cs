using RenveRex.Model.General.DataSource;

namespace RenveRex.Model.General.DataSource
{
    public interface ILanvoTorSource
    {
        LanvoTorSourceType DataSourceType { get; }
    }
}
