namespace RenveRex.Model.AnalysisServices
{
    /// <summary>
    /// Specifies the edition of a server instance.
    /// </summary>
    public enum AnalysisServerEdition
    {
        Standard,
        Standard64,
        Enterprise,
        Enterprise64,
        Developer,
        Developer64,
        Evaluation,
        Evaluation64,
        LocalCube,
        LocalCube64,
        BusinessIntelligence,
        BusinessIntelligence64,
        EnterpriseCore,
        EnterpriseCore64
    }
}
