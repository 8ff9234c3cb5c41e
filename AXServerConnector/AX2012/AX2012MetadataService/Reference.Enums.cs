namespace AXServerConnector.AX2012.AX2012MetadataService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AOSAuthorization", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum AOSAuthorization {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateDelete,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateDelete,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateUpdateDelete,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateReadUpdateDelete,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Read,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccessSpecifier", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum AccessSpecifier {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Protected,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Private,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Public,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccessType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum AccessType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoAccess,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        View,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Edit,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Add,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delete,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AggregateFunction", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum AggregateFunction {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Avg,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sum,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Min,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Max,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Count,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AlertThreshold", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Contracts")]
    public enum AlertThreshold {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterThan,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessThan,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualTo,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEqualTo,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterThanOrEqualTo,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessThanOrEqualTo,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Alignment", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum Alignment {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Left,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Right,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Center,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AutoNoYes", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum AutoNoYes {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        No = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Yes = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Cardinality", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum Cardinality {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSpecified,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ZeroOne,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExactlyOne,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ZeroMore,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OneMore,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClassRunMode", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum ClassRunMode {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Called,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Client,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Server,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClientOrServer,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConcurrencyModel", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum ConcurrencyModel {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Optimistic,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pessimistic,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DateDay", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum DateDay {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DateFormat", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum DateFormat {
        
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DateMonth", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum DateMonth {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DateYear", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum DateYear {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DecimalSeparator", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum DecimalSeparator {
        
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DisplayFunctionType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum DisplayFunctionType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Get,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Set,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecordGet,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecordSet,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DisplayTarget", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum DisplayTarget {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Client,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EP,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentOperationType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum DocumentOperationType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Custom,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Read,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Create,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Update,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delete,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Find,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FindKeys,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetKeys,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetChangedKeys,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExpansionType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Enums")]
    public enum ExpansionType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Original,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SurrogateForeignKeyExpansion,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TypeExpansion,
    }
}
