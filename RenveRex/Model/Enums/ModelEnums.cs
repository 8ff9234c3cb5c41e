/*
 * Shared enumerations of small fixed choices, grouped by namespace. Many members carry a
 * System.ComponentModel Description whose text differs from the member name, such as a join clause
 * or a short label. Some members have no Description at all, so code that reads descriptions has
 * to handle a missing attribute. InstanceFolderType and PackageType also declare alias names that
 * reuse a base member's value.
 */
using RenveRex.Tasking;

namespace RenveRex.Model.Enums
{
    /// <summary>
    /// The same enum name also exists in RenveRex.Model.General.DataSource with different members,
    /// so check the namespace in use.
    /// </summary>
    public enum DataSourceType
    {
        /// <summary>
        /// OnPremise is 0 and Cloud is 1 here, but they are 4 and 5 in the General.DataSource enum,
        /// so converting a 0 from this enum through an int gives NotDefined there.
        /// </summary>
        OnPremise = 0,
        Cloud = 1,
    }

    public enum CalculatedObjectType
    {
        [System.ComponentModel.Description("Measure")]
        CalculatedMeasure = 0,
        [System.ComponentModel.Description("Set")]
        Set = 1,
        /// <summary>
        /// ScriptCommand is labelled Custom Script, so the displayed text and the member name
        /// differ.
        /// </summary>
        [System.ComponentModel.Description("Custom Script")]
        ScriptCommand = 2,
    }

    //WIZ
    public enum CubeDimensionObjectAction
    {
        /// <summary>
        /// New is 0, so default(CubeDimensionObjectAction) is New.
        /// </summary>
        [System.ComponentModel.Description("New")]
        New = 0,
        [System.ComponentModel.Description("Existing")]
        Existing = 1,
    }

    /// <summary>
    /// OK is 0 and the only member that isn't a Bad variant, so comparing against OK tells valid
    /// from invalid; the six Bad members differ only in which Bad_ suffix they carry.
    /// </summary>
    public enum CustomizationObjectState
    {
        OK,
        Bad,
        Bad_Invalid,
        Bad_Duplicated,
        Bad_MissingAnalysisObject,
        Bad_MissingFactDimRelation,
        Bad_MissingIntermediateMeasureGroup,
    }

    /// <summary>
    /// Members take implicit numbers from 0 in declaration order: Standard is 0, CustomFact 3, and
    /// so on up to Dimension at 34. Inserting a member shifts every later number, unlike
    /// CustObjType's explicit values. The description strings also differ from CustObjType's, for
    /// example BI4-CUSTOM-CUBE here against BI4-CUBE there.
    /// </summary>
    public enum CustomizationType
    {
        [System.ComponentModel.Description("")]
        Standard,

        [System.ComponentModel.Description("BI4-CUSTOM-CUBE")]
        CustomCube,

        [System.ComponentModel.Description("BI4-COMBINED-CUBE")]
        CombinedCube,

        [System.ComponentModel.Description("BI4-CUSTOM-FACT")]
        CustomFact,

        [System.ComponentModel.Description("BI4-CUSTOM-MEASURE")]
        CustomMeasure,

        [System.ComponentModel.Description("BI4-CUSTOM-MEASURE-CUSTOM")]
        CustomMeasureCustom,

        [System.ComponentModel.Description("BI4-CUSTOM-MEASURE-EXTENDED")]
        CustomMeasureExtended,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-FROM-FIELD")]
        CustomDimFromField,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-FROM-OPTION-FIELD")]
        CustomDimFromOptionField,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-FROM-TABLE")]
        CustomDimFromTable,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-ATTRIBUTE")]
        CustomDimAttribute,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-HIERARCHY")]
        CustomDimHierarchy,

        [System.ComponentModel.Description("BI4-COMBINED-DIM-HIERARCHY")]
        CombinedDimHierarchy,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-HIERARCHY-LEVEL")]
        CustomDimHierarchyLevel,

        [System.ComponentModel.Description("BI4-CUSTOM-MDX-CALCULATED-MEASURE")]
        CustomMdxCalculatedMeasure,

        [System.ComponentModel.Description("BI4-VIRTUAL-CUBE")]
        VirtualCube,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-ATTRIBUTE-CUSTOM")]
        CustomDimAttributeCustom,

        [System.ComponentModel.Description("BI4-CUSTOM-OVERRIDEN-DIM-FROM-TABLE")]
        CustomOverridenDimFromTable,

        [System.ComponentModel.Description("BI4-CUSTOM-DISTINCT-COUNT-FACT")]
        CustomDistinctCountMeasureGroup,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-FROM-TABLES-UNION")]
        CustomDimFromTablesUnion,

        [System.ComponentModel.Description("BI4-CUSTOM-CUBEDIM-GLOBAL")]
        CustomGlobalCubeDim,

        [System.ComponentModel.Description("BI4-CUSTOM-CUBEDIM-MANY-TO-MANY")]
        CustomManyToManyCubeDim,

        [System.ComponentModel.Description("BI4-CUSTOM-DISPLAY-FOLDER")]
        CustomDisplayFolder,

        [System.ComponentModel.Description("BI4-CUSTOM-CUBEDIM-CUSTOM")]
        CustomCubeDimCustom,

        [System.ComponentModel.Description("BI4-CUSTOM-MDX-CALCULATED-SET")]
        CustomMdxNamedSet,

        [System.ComponentModel.Description("BI4-CUSTOM-MDX-SCRIPT-COMMAND")]
        CustomMdxScriptCommand,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-FROM-OTHER-COLUMN")]
        CustomDimFromOtherColumn,

        [System.ComponentModel.Description("BI4-STD-GLOBAL-DIM")]
        StandardGlobalDim,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-FROM-ENUM")]
        CustomDimFromEnum,

        [System.ComponentModel.Description("BI4-CUSTOM-MDX-CALCULATED-MEMBER")]
        CustomMdxCalculatedMember,

        [System.ComponentModel.Description("BI4-CUSTOM-DIM-FROM-SELF-JOIN")]
        CustomDimFromSelfJoin,

        [System.ComponentModel.Description("BI4-STD-CALCULATED-MEASURE")]
        StandardCalculatedMeasure,

        /// <summary>
        /// A date dimension: listed by the dimension wizard, but not edited there.
        /// </summary>
        Date,

        /// <summary>
        /// Measures and dimensions, for which the translations window offers default captions.
        /// </summary>
        Measure,
        /// <summary>
        /// Date, Measure and Dimension have no Description, unlike every earlier member.
        /// </summary>
        Dimension
    }

    public enum DatabaseType
    {
        DataWarehouseDatabase,
        SnapshotDatabase,
        Staging
    }

    /// <summary>
    /// None is declared last with the value 3, so an unset field holds the first member (0), not
    /// None, and a check for None won't catch it.
    /// </summary>
    public enum DatabaseVersion
    {
        Sql2005,
        Sql2008,
        Sql2012,
        None,
    }

    public enum GlobalCubeDimsType
    {
        /// <summary>
        /// None is 0 here, so unlike in DatabaseVersion the default value is None.
        /// </summary>
        None,
        LedgerEntry,
        Document,
        PostedDoc
    }

    /// <summary>
    /// The values are explicit code-page numbers rather than 0 and 1: (int)ChineseSimplified is
    /// 936. No member is 0, so default(DatasourceCodePage) names none of them and Enum.IsDefined
    /// returns false for it.
    /// </summary>
    public enum DatasourceCodePage
    {
        ChineseTraditional = 950,
        ChineseSimplified = 936
    }

    //Determines type of dwh objects of [WasFound] operation.
    public enum DwhObjectType
    {
        /// <summary>
        /// The descriptions are the lowercase words fact, dim and help, the same text SourceType
        /// uses for Framework_Fact, Framework_Dim and Framework_Help.
        /// </summary>
        [System.ComponentModel.Description("fact")]
        Fact,
        [System.ComponentModel.Description("dim")]
        Dim,
        [System.ComponentModel.Description("help")]
        Help,
    }

    public enum EDirectoryType
    {
        Null,
        Empty,
        Exists,
        Update
    }

    public enum EDBType
    {
        Dwh,
        Dwh_Snapshot
    }

    public enum ESqlType
    {
        Standard,
        Custom
    }

    /// <summary>
    /// Numbers are explicit, from 0 to 10, and MTD through QTD take 5 to 10. Descriptions are
    /// upper-case codes, so WoW reads WOW, while Last_Periods reads Last Periods, without the
    /// underscore.
    /// </summary>
    public enum ExtendedMeasureOperation
    {
        [System.ComponentModel.Description("YTD")]
        YTD = 0,
        [System.ComponentModel.Description("POP")]
        POP = 1,
        [System.ComponentModel.Description("YOY")]
        YOY = 2,
        [System.ComponentModel.Description("Last Periods")]
        Last_Periods = 3,
        [System.ComponentModel.Description("Rolling")]
        Rolling = 4,

        [System.ComponentModel.Description("MTD")]
        MTD = 5,
        [System.ComponentModel.Description("WTD")]
        WTD = 6,
        [System.ComponentModel.Description("WOW")]
        WoW = 7,
        [System.ComponentModel.Description("MOM")]
        MoM = 8,
        [System.ComponentModel.Description("QOQ")]
        QoQ = 9,
        [System.ComponentModel.Description("QTD")]
        QTD = 10,
    }

    public enum FrequencyEnum
    {
        Daily, Weekly, Monthly
    }

    /// <summary>
    /// Only the first eleven names have their own values, 0 to 10; each later name is an alias
    /// equal to one of them. Enum.Parse("TABULAR") therefore gives Cubes (5), and two aliases of
    /// one value can't both be switch case labels. ToString on an aliased value isn't guaranteed to
    /// return the base name.
    /// </summary>
    public enum InstanceFolderType
    {
        Root,
        Framework,
        Snapshot,
        Dimensions,
        Facts,
        Cubes,
        Wizard,
        VirtualCubes,
        SSIS,
        RolesArchive,
        ExternalModels,
        // The names the callers give these folders.
        Instance = Framework, Setup = Framework, CustomModulesCommon = Framework, TAC = Framework, AxDatabases = Framework, ETL = Framework,
        BIPSnapshots = Snapshot, SnapshotCustomScripts = Snapshot,
        Dimension = Dimensions, BIPDimensions = Dimensions, DimensionCustomScripts = Dimensions,
        Fact = Facts, BIPFacts = Facts, FactCustomScripts = Facts, Datawarehouse = Facts,
        SSAS_Cubes = Cubes, SSAS_Dimensions = Cubes, SSAS_Custom_Objects = Cubes, TABULAR = Cubes, EXTMODELS = ExternalModels,
        WizardCubes = Wizard, WizardDimensions = Wizard, WizardTables = Wizard,
        BIPSSIS = SSIS, SSISCustomScripts = SSIS, CustomizationSSISPackages = SSIS
    }

    public enum JoinType
    {
        /// <summary>
        /// The descriptions hold the SQL join clause text; for example, LeftOuter gives LEFT OUTER
        /// JOIN.
        /// </summary>
        [System.ComponentModel.Description("LEFT OUTER JOIN")]
        LeftOuter,
        [System.ComponentModel.Description("RIGHT OUTER JOIN")]
        RightOuter,
        [System.ComponentModel.Description("INNER JOIN")]
        Inner,
        [System.ComponentModel.Description("CROSS JOIN")]
        Cross,
    }

    public enum MeasureOperation
    {
        /// <summary>
        /// Numbers are explicit, from 0 to 11, with SUM at 0 and so the default. Descriptions are
        /// title-case labels such as Distinct Count, unlike the upper-case ones in
        /// TabularMeasureAgregateFunction.
        /// </summary>
        [System.ComponentModel.Description("Sum")]
        SUM = 0,
        [System.ComponentModel.Description("Min")]
        MIN = 1,
        [System.ComponentModel.Description("Max")]
        MAX = 2,
        [System.ComponentModel.Description("Distinct Count")]
        DistinctCount = 3,
        [System.ComponentModel.Description("Count")]
        Count = 4,
        [System.ComponentModel.Description("None")]
        None = 5,
        [System.ComponentModel.Description("By Account")]
        ByAccount = 6,
        [System.ComponentModel.Description("Average Of Children")]
        AverageOfChildren = 7,
        [System.ComponentModel.Description("First Child")]
        FirstChild = 8,
        [System.ComponentModel.Description("Last Child")]
        LastChild = 9,
        [System.ComponentModel.Description("First Non Empty")]
        FirstNonEmpty = 10,
        [System.ComponentModel.Description("Last Non Empty")]
        LastNonEmpty = 11,
    }

    public enum MonthEnum
    {
        /// <summary>
        /// January is 0, so a calendar month number is (int)month + 1; December is 11 and gives 12.
        /// </summary>
        January, February, March, April, May, June, July, August, September, October, November, December
    }

    /// <summary>
    /// Six aliases equal Standard, and Extension equals the last base member (3).
    /// Enum.Parse("Module") therefore returns Standard's value 0, and a switch can't list Module
    /// and Standard as separate cases.
    /// </summary>
    public enum PackageType
    {
        Standard,
        Vertical,
        LSRetail,
        Pebblestone,
        // The names the packages and their views give these values.
        Default = Standard, Category = Standard, Module = Standard, FTABLE = Standard, System = Standard, SSIS = Standard, Extension = Pebblestone
    }

    public enum PurchaseDeliveryDateEnum
    {
        /// <summary>
        /// Numbering starts at 2 and runs to 5, with no member at 0 or 1, so
        /// default(PurchaseDeliveryDateEnum) names none of them.
        /// </summary>
        ExpectedReceiptDate = 2,
        RequestedReceiptDate = 3,
        PromisedReceiptDate = 4,
        PlannedReceiptDate = 5
    }

    public enum SalesDeliveryDateEnum
    {
        /// <summary>
        /// Only the first value is explicit: PlannedDeliveryDate is 1, and the rest follow as 2, 3
        /// and 4. Nothing is 0, so an unset value matches no member.
        /// </summary>
        PlannedDeliveryDate = 1,
        PlannedShipmentDate,
        PromisedDeliveryDate,
        RequestedDeliveryDate
    }

    public enum SortSourceTablesBy
    {
        ID = 0,
        Name = 1
    }

    //Determines type of sql source.
    public enum SourceType
    {
        /// <summary>
        /// The first and last members both have the description stage, so a lookup from description
        /// to member can't tell them apart. Framework_Other and PbiDatamart have no Description at
        /// all.
        /// </summary>
        [System.ComponentModel.Description("stage")]
        Nav,

        [System.ComponentModel.Description("help")]
        Framework_Help,

        [System.ComponentModel.Description("setup")]
        Framework_Setup,

        [System.ComponentModel.Description("dim")]
        Framework_Dim,

        [System.ComponentModel.Description("fact")]
        Framework_Fact,

        [System.ComponentModel.Description("metadata")]
        Framework_Metadata,

        Framework_Other,

        PbiDatamart,

        [System.ComponentModel.Description("stage")]
        Ax
    };

    public enum StageColumnObjectType
    {
        [System.ComponentModel.Description("Measure")]
        Measure,

        [System.ComponentModel.Description("Dimension")]
        Dimension,
    }

    public enum StateOptions
    {
        /// <summary>
        /// NONE is 0, the value held before any other state is assigned.
        /// </summary>
        NONE,
        PAUSED,
        CANCELED,
        RUNNING,
        STOPPED,
        FINISHED
    }

    public enum TranslationTypeEnum
    {
        /// <summary>
        /// The single-letter members get their readable labels, Auto and Manual, only from
        /// Description; A is 0 and the default.
        /// </summary>
        [System.ComponentModel.Description("Auto")]
        A,
        [System.ComponentModel.Description("Manual")]
        M,
    }
}

namespace RenveRex.Model.General.Instance
{
    public enum TabularProcessMode
    {
        /// <summary>
        /// Model is labelled Database, so for this member the description and the name differ.
        /// </summary>
        [System.ComponentModel.Description("Database")]
        Model,

        [System.ComponentModel.Description("Per Table")]
        PerTable,
    }

    public enum TabularProcessType
    {
        [System.ComponentModel.Description("Full")]
        Full,

        [System.ComponentModel.Description("Default")]
        Default,

        [System.ComponentModel.Description("Clear & Full")]
        ClearFull,
    }
}

namespace RenveRex.Model.General.Database
{
    public enum GetTokenType
    {
        UserInteraction,
        ClientSecret,
    }
}

namespace RenveRex.Model.General.DataSource
{
    /// <summary>
    /// NotDefined is 0, so a default-initialised value of this enum names no concrete source.
    /// </summary>
    public enum DataSourceType
    {
        NotDefined,

        Ax,

        Fo,

        PbiDataMart,

        OnPremise,

        Cloud,
    }
}
