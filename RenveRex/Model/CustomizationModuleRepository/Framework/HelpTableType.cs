namespace RenveRex.Model.CustomizationModuleRepository.Framework
{
    /// <summary>
    /// Kind of help table; help tables of dimensions (HelpDim) are the default.
    /// </summary>
    public enum HelpTableType
    {
        HelpDim
    }
}
