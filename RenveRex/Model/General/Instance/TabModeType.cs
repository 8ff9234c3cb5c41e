/*
 * Two modes, numbered by declaration order: Import is 0 and DirectQuery is 1.
 */
namespace RenveRex.Model.General.Instance
{
    public enum TabModeType
    {        
        Import, DirectQuery
    }
}
