namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    /// <summary>
    /// A global (financial) dimension of the instance selected for a measure group; the measure
    /// groups that offer global dimensions list the selected ones.
    /// </summary>
    public class InstanceGlobalDim
    {
    }
}
