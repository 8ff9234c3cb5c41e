/*
 * Product type with two members, AX and NAV, which take the default values 0 and 1.
 */
namespace RenveRex.Model.Licensing
{
    public enum RenveRexType
    {
        AX,
        NAV
    }
}
