// Stand-in for the Analysis Services object model (AMO), which no package registry serves here: the enumerations the program uses.
namespace Microsoft.AnalysisServices
{
    public enum UpdateOptions { Default, ExpandFull, AlterDependents }
    public enum UpdateMode { Default }
    public enum PersistenceType { NotPersisted, Metadata }
    /// <summary>
    /// AMO's ProcessType also has ProcessAdd, ProcessUpdate, ProcessData, ProcessClear and others;
    /// this stub has only these two.
    /// </summary>
    public enum ProcessType { ProcessDefault, ProcessFull }
    public enum AnalysisState { Processed, Unprocessed }
    public enum AttributeUsage { Regular, Key }
    /// <summary>
    /// AMO's StorageMode also has Rolap and Holap.
    /// </summary>
    public enum StorageMode { Molap }
    public enum AggregationFunction { Sum, Count, Min, Max, DistinctCount, None, ByAccount, AverageOfChildren, FirstChild, LastChild, FirstNonEmpty, LastNonEmpty }
    public enum HideIfValue { Never }
    public enum OrderBy { Key, AttributeKey }
    public enum NullProcessing { Automatic, Preserve }
    public enum ProcessingMode { Regular }
    public enum StorageEngineUsed { Traditional, TabularMetadata }
    public enum ServerLocation { OnPremise }
    public enum ServerEdition { Standard, Enterprise, LettersOnly = 0x7fff }
    public enum ServerMode { Default, Tabular }
    public enum MeasureGroupAttributeType { Regular, Key, Granularity }
    public enum DimensionType { Regular, Time }
    public enum CalculationType { Member }
    public enum ImpersonationMode { Default, ImpersonateAccount, ImpersonateServiceAccount }
    public enum ReadAccess { None, Allowed }
    public enum WriteAccess { None, Allowed }
    public enum ReadDefinitionAccess { None, Allowed }
    public enum ReadSourceDataAccess { None, Allowed }
    public enum CellPermissionAccess { Read, ReadContingent, ReadWrite }
    public enum TraceEventClass { ProgressReportEnd }
    public enum TraceEventSubclass { NotAvailable }
}
