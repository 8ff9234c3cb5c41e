// Stand-in for the Analysis Services tabular object model (TOM), which no package registry serves here: the enumerations the program uses.
namespace Microsoft.AnalysisServices.Tabular
{
    public enum ObjectType { Model = 1, DataSource, Table, Column, AttributeHierarchy, Partition, Relationship, Measure, Hierarchy, Level, Annotation, KPI, Culture, ObjectTranslation, LinguisticMetadata, Perspective, PerspectiveTable, PerspectiveColumn, PerspectiveHierarchy, PerspectiveMeasure, Role, RoleMembership, TablePermission, Variation, Set, PerspectiveSet, ExtendedProperty, Expression, ColumnPermission, DetailRowsDefinition, RelatedColumnDetails, GroupByColumn, CalculationGroup, CalculationItem, AlternateOf, RefreshPolicy, FormatStringDefinition, PartitionSource, Name }
    public enum DataType { Automatic = 1, String = 2, Int64 = 6, Double = 8, DateTime = 9, Decimal = 10, Boolean = 11, Binary = 17, Unknown = 19, Variant = 20 }
    public enum ColumnType { Data = 1, Calculated = 2, RowNumber = 3, CalculatedTableColumn = 4 }
    public enum RefreshType { Full = 1, ClearValues = 2, Calculate = 3, DataOnly = 4, Automatic = 5, Add = 7, Defragment = 8 }
    public enum ModeType { Import = 0, DirectQuery = 1, Default = 2, Push = 3, Dual = 4 }
    public enum DataViewType { Full = 0, Sample = 1, Default = 3 }
    public enum PartitionSourceType { Query = 1, Calculated = 2, None = 3, M = 4, Entity = 5, PolicyRange = 6, CalculationGroup = 7, Inferred = 8, Parquet = 9 }
    public enum ObjectState { Ready = 1, NoData = 3, CalculationNeeded = 4, SemanticError = 5, EvaluationError = 6, DependencyError = 7, Incomplete = 8 }
    public enum RelationshipType { SingleColumn = 1 }
    public enum RelationshipEndCardinality { None = 0, One = 1, Many = 2 }
    public enum CrossFilteringBehavior { OneDirection = 1, BothDirections = 2, Automatic = 3 }
    public enum SecurityFilteringBehavior { OneDirection = 1, BothDirections = 2, None = 3 }
    public enum DateTimeRelationshipBehavior { DateAndTime = 1, DatePartOnly = 2 }
    public enum AggregateFunction { Default = 1, None = 2, Sum = 3, Min = 4, Max = 5, Count = 6, Average = 7, DistinctCount = 8 }
    public enum Alignment { Default = 1, Left = 2, Right = 3, Center = 4 }
    public enum HierarchyHiddenMembers { HideBlankMembers = 1, ShowBlankMembers = 0 }
    public enum ExpressionKind { M = 0 }
    public enum DataSourceType { Provider = 1, Structured = 2 }
    public enum ImpersonationMode { Default = 1, ImpersonateAccount = 2, ImpersonateAnonymous = 3, ImpersonateCurrentUser = 4, ImpersonateServiceAccount = 5, ImpersonateUnattendedAccount = 6 }
    public enum DatasourceIsolation { ReadCommitted = 0, Snapshot = 1 }
    public enum PowerBIDataSourceVersion { PowerBI_V1 = 0, PowerBI_V2 = 1, PowerBI_V3 = 3 }
    public enum ModelPermission { None = 1, Read = 2, ReadRefresh = 3, Refresh = 4, Administrator = 5 }
    public enum MetadataPermission { Default = 0, None = 1, Read = 2 }
    public enum RoleMemberType { Auto = 1, User = 2, Group = 3 }
    public enum TranslatedProperty { Caption = 1, Description = 2, DisplayFolder = 3 }
}
