/*
 * Cube dimension tied to one settable stage column.
 */
namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface ICubeDimFromField : ICubeDimBase
    {
        StageColumnObject StageColumn { get; set; }        
    }
}
