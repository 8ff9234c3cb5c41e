namespace RenveRex.Model.General.Instance
{
    /// <summary>
    /// How the instance loads the warehouse: everything again, or only what changed.
    /// </summary>
    public enum ProcessType
    {
        Full,
        Incremental,
        DTS
    }
}

namespace RenveRex.Model.License
{
    /// <summary>
    /// The processing the licence allows.
    /// </summary>
    public enum ProcessType
    {
        Full,
        Incremental
    }
}

namespace RenveRex.Model
{
    /// <summary>
    /// Load mode of the cloud (data lake) sources.
    /// </summary>
    public enum CloudProcessType
    {
        Full,
        Incremental
    }
}
