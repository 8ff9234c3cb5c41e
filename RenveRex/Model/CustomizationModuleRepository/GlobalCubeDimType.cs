/*
 * Three named values with explicit integer codes.
 */
namespace RenveRex.Model.CustomizationModuleRepository
{
    public enum GlobalCubeDimType
    {
        /// <summary>
        /// Zero is also the value of an unset field of this type.
        /// </summary>
        None = 0,
        Default = 1,
        Ledger = 2,
    }
}
