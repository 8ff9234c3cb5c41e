// Stand-in for the Analysis Services tabular object model (TOM), which no package registry serves here: the enumerations the program uses.
namespace Microsoft.AnalysisServices.Tabular
{
    public enum ObjectType { Model = 1, DataSource, Table, Column, Partition, Relationship, Measure, Hierarchy, Level, Annotation, Culture, ObjectTranslation, Perspective, PerspectiveTable, Role, RoleMembership, TablePermission, Expression, ColumnPermission, CalculationGroup, CalculationItem, PartitionSource }
    public enum DataType { Automatic = 1, String = 2, Int64 = 6, Double = 8, DateTime = 9, Decimal = 10, Boolean = 11, Binary = 17 }
    public enum ColumnType { Data = 1, Calculated = 2, RowNumber = 3, CalculatedTableColumn = 4 }
    /// <summary>
    /// This stub has only Full, ClearValues and Automatic, while the TOM RefreshType also has
    /// Calculate, DataOnly, Add and Defragment.
    /// </summary>
    public enum RefreshType { Full = 1, ClearValues = 2, Automatic = 5 }
    /// <summary>
    /// TOM's ModeType also has DirectQuery, Default, Push and Dual; this stub has only Import.
    /// </summary>
    public enum ModeType { Import = 0 }
    public enum PartitionSourceType { Query = 1, Calculated = 2, None = 3, M = 4, CalculationGroup = 7 }
    public enum RelationshipType { SingleColumn = 1 }
    public enum RelationshipEndCardinality { None = 0, One = 1, Many = 2 }
    public enum CrossFilteringBehavior { OneDirection = 1, BothDirections = 2 }
    public enum DataSourceType { Provider = 1 }
    public enum ImpersonationMode { Default = 1, ImpersonateAccount = 2, ImpersonateServiceAccount = 5 }
    public enum PowerBIDataSourceVersion { PowerBI_V1 = 0, PowerBI_V3 = 3 }
    public enum ModelPermission { None = 1, Read = 2, ReadRefresh = 3, Refresh = 4, Administrator = 5 }
    public enum RoleMemberType { Auto = 1, User = 2, Group = 3 }
    public enum TranslatedProperty { Caption = 1, DisplayFolder = 3 }
    public enum ObjectState { Ready = 1, NoData = 3 }
}
