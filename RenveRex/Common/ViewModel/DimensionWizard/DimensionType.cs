namespace RenveRex.Common.ViewModel.DimensionWizard
{
    /// <summary>
    /// Kind of a new dimension chosen in the add-dimension window: built from one table or from several.
    /// </summary>
    public enum DimensionType
    {
        SingleTable,
        MultipleTables
    }
}
