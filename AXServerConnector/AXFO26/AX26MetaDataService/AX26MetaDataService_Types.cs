namespace AXServerConnector.AXFO26.AX26MetaDataService
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AOSAuthorization", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum AOSAuthorization
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateDelete = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateDelete = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateUpdateDelete = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateReadUpdateDelete = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Read = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccessSpecifier", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum AccessSpecifier
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Protected = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Private = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Public = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccessType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum AccessType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoAccess = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        View = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Edit = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Add = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delete = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AggregateFunction", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum AggregateFunction
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Avg = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sum = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Min = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Max = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Count = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AlertThreshold", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Contracts")]
    public enum AlertThreshold
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterThan = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessThan = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualTo = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEqualTo = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterThanOrEqualTo = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessThanOrEqualTo = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Alignment", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum Alignment
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Left = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Right = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Center = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AutoNoYes", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum AutoNoYes
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        No = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Yes = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Cardinality", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum Cardinality
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSpecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ZeroOne = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExactlyOne = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ZeroMore = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OneMore = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClassRunMode", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum ClassRunMode
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Called = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Client = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Server = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClientOrServer = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConcurrencyModel", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum ConcurrencyModel
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Optimistic = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pessimistic = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DateDay", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum DateDay
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Digits1or2 = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Digits2 = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DateFormat", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum DateFormat
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        YMD = 65,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        YDM = 56,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MYD = 231,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MDY = 213,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DYM = 132,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DMY = 123,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DateMonth", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum DateMonth
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Digits1or2 = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Digits2 = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Short = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Long = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DateYear", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum DateYear
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Digits2 = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Digits4 = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DecimalSeparator", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum DecimalSeparator
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dot = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Comma = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DisplayFunctionType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum DisplayFunctionType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Get = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Set = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecordGet = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecordSet = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DisplayTarget", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum DisplayTarget
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Client = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EP = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentOperationType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum DocumentOperationType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Custom = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Read = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Create = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Update = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delete = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Find = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FindKeys = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetKeys = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetChangedKeys = 8,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExpansionType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Enums")]
    public enum ExpansionType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Original = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SurrogateForeignKeyExpansion = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TypeExpansion = 2,
    }
}
