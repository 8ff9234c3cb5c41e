// Stand-in for the Analysis Services object model (AMO), which no package registry serves here: the enumerations the program uses.
namespace Microsoft.AnalysisServices
{
    public enum UpdateOptions { Default, ExpandFull, AlterDependents }
    public enum UpdateMode { Default, Create, CreateOrReplace, Update, UpdateOrCreate }
    public enum PersistenceType { NotPersisted, Metadata, All }
    public enum DropOptions { Default, AlterOrDeleteDependents, IgnoreFailures }
    public enum ProcessType { ProcessDefault, ProcessFull, ProcessUpdate, ProcessData, ProcessIndexes, ProcessClear, ProcessAdd, ProcessStructure, ProcessClearStructureOnly, ProcessScriptCache, ProcessRecalc, ProcessDefrag }
    public enum AnalysisState { Processed, PartiallyProcessed, Unprocessed }
    public enum AttributeUsage { Regular, Key, Parent }
    public enum AttributeType { Regular, Account, Date, Days, Months, Quarters, Years, Weeks, DayOfWeek, DayOfMonth, DayOfYear, MonthOfYear, QuarterOfYear, WeekOfYear, Hours, Minutes, Seconds }
    public enum StorageMode { Molap, Rolap, Holap, InMemory, DirectQuery }
    public enum AggregationFunction { Sum, Count, Min, Max, DistinctCount, None, ByAccount, AverageOfChildren, FirstChild, LastChild, FirstNonEmpty, LastNonEmpty }
    public enum HideIfValue { Never, OnlyChildWithNoName, OnlyChildWithParentName, NoName, ParentName }
    public enum OrderBy { Key, Name, AttributeKey, AttributeName }
    public enum NullProcessing { Automatic, Preserve, Error, UnknownMember, ZeroOrBlank }
    public enum ProcessingMode { Regular, LazyAggregations }
    public enum StorageEngineUsed { Traditional, InMemory, TabularMetadata }
    public enum ServerLocation { OnPremise, Azure }
    public enum ServerEdition { Standard, Enterprise, Developer, Evaluation, LettersOnly = 0x7fff }
    public enum ServerMode { Default, Multidimensional, SharePoint, Tabular }
    public enum MeasureGroupAttributeType { Regular, Key, Granularity, NotRelated }
    public enum MeasureGroupType { Regular, Sales, Budget }
    public enum MeasureGroupDimensionCardinality { One, Many }
    public enum ReferenceDimensionMaterialization { Indirect, Regular }
    public enum DimensionType { Regular, Time, Geography, Organization, BillOfMaterials, Accounts, Customers, Products, Scenario, Quantitative, Utility, Currency, Rates, Channel, Promotion }
    public enum UnknownMemberBehavior { None, Visible, Hidden }
    public enum MeasureDataType { Inherited, BigInt, Integer, Double, Currency, Boolean }
    public enum CalculationType { Member, Set, Cells }
    public enum RelationshipType { Flexible, Rigid }
    public enum Cardinality { Many, One }
    public enum OptimizationType { FullyOptimized, NotOptimized }
    public enum AggregationUsage { Default, None, Unrestricted, Full }
    public enum HierarchyUniqueNameStyle { IncludeDimensionName, ExcludeDimensionName }
    public enum ImpersonationMode { Default, ImpersonateAccount, ImpersonateCurrentUser, ImpersonateServiceAccount, ImpersonateAnonymous }
    public enum DataSourceIsolation { ReadCommitted, Snapshot }
    public enum ReadAccess { None, Allowed }
    public enum WriteAccess { None, Allowed }
    public enum ReadDefinitionAccess { None, Basic, Allowed }
    public enum ReadSourceDataAccess { None, Allowed }
    public enum CellPermissionAccess { Read, ReadContingent, ReadWrite }
    public enum TraceEventClass { CommandBegin, CommandEnd, ProgressReportBegin, ProgressReportCurrent, ProgressReportEnd, ProgressReportError, Error }
    public enum TraceEventSubclass { NotAvailable, Process, ExecuteSql, ReadData, TabularRefresh, TabularSequencePoint, TabularCommit }
}
