// Stand-in for gudusoft.gsqlparser: the enumerations its callers read and set.
namespace gudusoft.gsqlparser
{
    public enum TDbVendor { DbVUnknown, DbVMssql }

    /// <summary>Where a set operator joins two selects; UNION, UNION ALL or none.</summary>
    public enum TSelectSetType { sstNone, sstUnion, sstUnionAll, sstExcept, sstIntersect, none = sstNone, setUnion = sstUnion }

    /// <summary>The jt* names are the ones the join dialog sets; they name the same joins.</summary>
    public enum TSelectJoinType
    {
        sjtInner, sjtLeft, sjtRight, sjtRightOuter, sjtFullOuter, sjtOuter, sjtCross, sjtSelf,
        jtInner = sjtInner, jtLeftOuter = sjtLeft, jtRightOuter = sjtRightOuter
    }

    public enum TSelectJoinQual { jqUnknown, sjqOn, jqOn = sjqOn }

    public enum TJoinTableType { jttTable, jttTABLE = jttTable }

    /// <summary>
    /// Kind of an expression node. A subquery used as an expression is set as "select" and read as
    /// "msExist": both walk the fields of the select in lexpr.
    /// </summary>
    public enum TLzOpType { Other, sotAnd, sotEqual, msExpr, msExist, msCase, msAdd, select = msExist }

    public enum TNodeTag { ntOther, ntInteger }

    public enum TLzSortType { slsNone, slsAsc, slsDesc }

    public enum TLzAlterTableOptionType { None, AddColumn }

    public enum TRebuildFlags { RebuildParentFlags }
}
