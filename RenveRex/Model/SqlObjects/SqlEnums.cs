/*
 * Enums that describe SQL objects: table grid position, join qualifier, sort order, ALTER column
 * action and join kind.
 */
namespace RenveRex.Model.SqlObjects
{
    public enum SqlTableGridPosition
    {
        Column,
        Row,
        ColumnRow,
        None
    }

    public enum SqlJoinQualType
    {
        /// <summary>
        /// These members are lowercase, as in SqlOrderType, so their ToString output is the
        /// lowercase keyword.
        /// </summary>
        and,
        on
    }

    public enum SqlOrderType
    {
        asc,
        desc,
        none
    }

    public enum SqlAlterType
    {
        AddColumn,
        ModifyColumn,
        DropColumn
    }

    public enum SqlJoinType
    {
        None,
        Self,
        Inner,
        Outer,
        RightOuter,
        LeftOuter,
        Cross,
        Left,
        Right,
        Natural
    }
}
