namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    /// <summary>
    /// The global (Nav) dimensions of a multidimensional measure group, joined to the stage table
    /// its fact chose for them.
    /// </summary>
    public class MeasureGroupGlobalDimensions : MeasureGroupGlobalCubeDimensionsCore
    {
        public MeasureGroupGlobalDimensions(MeasureGroupObject parent) : base(parent) { }

        public override StageTableObject TableToJoin => (Parent as MeasureGroupObject)?.FactObject?.TableForJoiningGlobalDimensions;
    }
}
