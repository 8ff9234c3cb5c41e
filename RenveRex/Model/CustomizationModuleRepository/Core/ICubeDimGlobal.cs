namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    /// <summary>
    /// Interface for Cube Dimension based on Global Dimension
    /// </summary>
    public interface ICubeDimGlobal : ICubeDimBase
    {
        /// <summary>
        /// Both the analytical name and the analytical id come from the underlying global
        /// dimension.
        /// </summary>
        string GetAnalyticalName();
        string GetAnalyticalDimensionId();
    }
}
