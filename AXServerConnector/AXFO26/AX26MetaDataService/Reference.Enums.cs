namespace AXServerConnector.AXFO26.AX26MetaDataService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImageLocationType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum ImageLocationType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        File = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AOTResource = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EmbeddedResource = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Symbol = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        URL = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ItemObjectType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    public enum ItemObjectType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Form = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Report = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Job = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Class = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Query = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SQLReportLibraryReport = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InfoPart = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FormPart = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CueGroup = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReport = 13,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JoinMode", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum JoinMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InnerJoin = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OuterJoin = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExistJoin = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotExistJoin = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Literals", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum Literals : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ForceLiterals = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ForcePlaceholders = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MenuItemObjectType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum MenuItemObjectType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Class = 45,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Job = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MenuItemType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    public enum MenuItemType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Display = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Output = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Action = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PartSize", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    public enum PartSize : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Always = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Small = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Medium = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Large = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RangeStatus", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum RangeStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Open = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lock = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hidden = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelatedTableCardinality", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum RelatedTableCardinality : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSpecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ZeroOne = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExactlyOne = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelationshipSubType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum RelationshipSubType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ForeignKey = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inheritance = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelationshipType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum RelationshipType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSpecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Association = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Composition = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Link = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Specialization = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aggregation = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SelectionField", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum SelectionField : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Average = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sum = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Min = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Max = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Count = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Database = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SignDisplay", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum SignDisplay : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Prefixed = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Suffixed = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Parentheses = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TableGroup", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum TableGroup : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Miscellaneous = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Parameter = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Group = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Main = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Transaction = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorksheetHeader = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorksheetLine = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Framework = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reference = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Worksheet = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransactionHeader = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransactionLine = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Staging = 12,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ThousandSeparator", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum ThousandSeparator : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dot = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Comma = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Apostrophe = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Space = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TimeFormat", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum TimeFormat : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hour24 = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AMPM = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TimeSeparator", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum TimeSeparator : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Colon = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dot = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Space = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Comma = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Slash = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Types", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum Types : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Integer = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Real = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Date = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enum = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RString = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UtcDateTime = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Container = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VarString = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Record = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Class = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserType = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AnyType = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BLOB = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Void = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Guid = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Int64 = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Time = 17,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UnionType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum UnionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Union = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnionAll = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UtilElementType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum UtilElementType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DisplayTool = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutputTool = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActionTool = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Macro = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Job = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AdminUserSetup = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserSetupQuery = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Form = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TableInstanceMethod = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClassStaticMethod = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClassInstanceMethod = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseCode = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Menu = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserMenu = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Report = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReportTemplate = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Query = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Resource = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TableStaticMethod = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClassInternalHeader = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TableInternalHeader = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TableRelation = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TableMap = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReportSectionTemplate = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ViewQuery = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Usersetup = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebMenu = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebForm = 34,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConfigurationKey = 35,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecurityKey = 36,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SharedProject = 37,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrivateProject = 38,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enum = 40,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExtendedType = 41,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TableField = 42,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TableIndex = 43,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Table = 44,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Class = 45,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TableFieldGroup = 46,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReportUser = 47,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TableCollection = 48,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reference = 53,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebUrlItem = 55,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebActionItem = 56,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebDisplayContentItem = 57,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebOutputContentItem = 58,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebletItem = 59,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebWebPart = 60,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebSiteDef = 61,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebSiteTemp = 62,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebPageDef = 63,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebStaticFile = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HelpFile = 65,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Perspective = 66,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebModule = 67,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowType = 68,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowTask = 69,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowApproval = 70,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowCategory = 71,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DataSet = 72,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebControl = 73,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebSourceFile = 74,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebManagedContentItem = 75,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Service = 76,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WebListDef = 78,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReportLibrary = 79,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecCodePermission = 115,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecDuty = 135,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecPolicy = 119,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecPrivilege = 134,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecProcessCycle = 136,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecRole = 133,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReport = 85,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReportLayoutTemplate = 87,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReportListStyleTemplate = 88,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReportMatrixStyleTemplate = 89,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReportPieChartStyleTemplate = 90,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReportTableStyleTemplate = 91,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReportXYChartStyleTemplate = 92,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReportDataSource = 93,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReportImage = 94,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InfoPart = 81,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FormPart = 82,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cue = 98,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CueGroup = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocSet = 101,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSProject_AXModel = 127,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSProject_CSharp = 128,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSProject_VB = 129,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSProject_Web = 130,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSProject_Analysis = 131,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSProjectFile = 105,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceGroup = 137,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceNodeReference = 138,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowAutomatedTask = 95,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LabelFile = 117,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LabelFileLanguage = 118,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowHierarchyProvider = 139,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowParticipantProvider = 140,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowQueueProvider = 141,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowDueDateProvider = 142,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ValidTimeStateQueryType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum ValidTimeStateQueryType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Current = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AsOf = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Range = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebCloseDialogBehavior", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum WebCloseDialogBehavior : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RefreshDataSource = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RefreshPage = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Submit = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebWindowMode", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum WebWindowMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inline = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modal = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NewModal = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NewWindow = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebWindowSize", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum WebWindowSize : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Large = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Medium = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Small = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Smallest = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Maximum = 4,
    }
}
