/*
 * Internal enum listing four node kinds, one of them Other.
 */
namespace RenveRex.Utility
{
    internal enum NodeType
    {
        Dimension,
        MeasureGroup,
        MdxScript,
        Other
    }
}
