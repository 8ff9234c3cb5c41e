namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    /// <summary>
    /// Has no members yet, only a parameterless constructor.
    /// </summary>
    public class GlobalDimRelation
    {
        public GlobalDimRelation() { }
    }
}
