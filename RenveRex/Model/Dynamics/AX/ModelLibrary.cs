using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace RenveRex.Model.Dynamics.AX
{
    /// <summary>
    /// Defines the authorization level that Microsoft Dynamics AX AOS has when it tries to gain a read/write connection to an external database. These settings are part of metadata that is defined for each AOT object individually.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AOSAuthorization", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum AOSAuthorization
    {
        [EnumMember]
        None,
        [EnumMember]
        CreateDelete,
        [EnumMember]
        UpdateDelete,
        [EnumMember]
        CreateUpdateDelete,
        [EnumMember]
        CreateReadUpdateDelete,
        [EnumMember]
        Read,
    }

    /// <summary>
    /// Defines the visibility of a method, field, or property when that element is accessed from code within the derived class or the referencing class. Part of metadata that is defined for some AOT objects.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AccessSpecifier", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum AccessSpecifier
    {
        [EnumMember]
        Protected,
        [EnumMember]
        Private,
        [EnumMember]
        Public,
    }

    /// <summary>
    /// Defines the access that the user has to an entity. Part of metadata that is defined for a form or a menu item.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AccessType", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum AccessType
    {
        [EnumMember]
        NoAccess,
        [EnumMember]
        View,
        [EnumMember]
        Edit,
        [EnumMember]
        Add,
        [EnumMember]
        Delete,
    }

    /// <summary>
    /// Defines the type of operation to be performed on a table column when you use a Microsoft .NET Directory Entry query.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AggregateFunction", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum AggregateFunction
    {
        [EnumMember]
        Avg,
        [EnumMember]
        Sum,
        [EnumMember]
        Min,
        [EnumMember]
        Max,
        [EnumMember]
        Count,
    }

    /// <summary>
    /// Defines the threshold application logic to apply.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AlertThreshold", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    public enum AlertThreshold
    {
        [EnumMember]
        NotSet,
        [EnumMember]
        GreaterThan,
        [EnumMember]
        LessThan,
        [EnumMember]
        EqualTo,
        [EnumMember]
        NotEqualTo,
        [EnumMember]
        GreaterThanOrEqualTo,
        [EnumMember]
        LessThanOrEqualTo,
    }

    /// <summary>
    /// Defines the text alignment for a form control. Part of metadata that is defined for some AOT objects.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Alignment", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum Alignment
    {
        [EnumMember]
        Left,
        [EnumMember]
        Right,
        [EnumMember]
        Center,
    }

    /// <summary>
    /// Extends the AOS.Enums.NoYes type by adding an "Auto" to it.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AutoNoYes", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum AutoNoYes
    {
        [EnumMember]
        Auto = 99,
        [EnumMember]
        No = 0,
        [EnumMember]
        Yes = 1,
    }

    /// <summary>
    /// Defines the cardinality that applies to the relationship.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Cardinality", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum Cardinality
    {
        [EnumMember]
        NotSpecified,
        [EnumMember]
        ZeroOne,
        [EnumMember]
        ExactlyOne,
        [EnumMember]
        ZeroMore,
        [EnumMember]
        OneMore,
    }

    /// <summary>
    /// Defines the context in which the class executes. Part of metadata that is defined for some classes.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ClassRunMode", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum ClassRunMode
    {
        [EnumMember]
        Called,
        [EnumMember]
        Client,
        [EnumMember]
        Server,
        [EnumMember]
        ClientOrServer,
    }

    /// <summary>
    /// Defines the kind of locking behavior for the table when the table is updated. Part of metadata that is defined for tables.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ConcurrencyModel", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum ConcurrencyModel
    {
        [EnumMember]
        Auto,
        [EnumMember]
        Optimistic,
        [EnumMember]
        Pessimistic,
    }

    /// <summary>
    /// Defines a form of a date day.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DateDay", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum DateDay
    {
        [EnumMember]
        Auto = 99,
        [EnumMember]
        None = 0,
        [EnumMember]
        Digits1or2,
        [EnumMember]
        Digits2,
    }

    /// <summary>
    /// Defines the format of a date.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DateFormat", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum DateFormat
    {
        [EnumMember]
        Unspecified = 0,
        [EnumMember]
        Auto = 99,
        [EnumMember]
        YMD = 65,
        [EnumMember]
        YDM = 56,
        [EnumMember]
        MYD = 231,
        [EnumMember]
        MDY = 213,
        [EnumMember]
        DYM = 132,
        [EnumMember]
        DMY = 123,
    }

    /// <summary>
    /// Defines a form of a date month.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DateMonth", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum DateMonth
    {
        [EnumMember]
        Auto = 99,
        [EnumMember]
        None = 0,
        [EnumMember]
        Digits1or2,
        [EnumMember]
        Digits2,
        [EnumMember]
        Short,
        [EnumMember]
        Long,
    }

    /// <summary>
    /// Defines a form of a date year.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DateYear", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum DateYear
    {
        [EnumMember]
        Auto = 99,
        [EnumMember]
        None = 0,
        [EnumMember]
        Digits2 = 2,
        [EnumMember]
        Digits4 = 4,
    }

    /// <summary>
    /// Defines the character to use as the decimal separator.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DecimalSeparator", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum DecimalSeparator
    {
        [EnumMember]
        Unspecified = 0,
        [EnumMember]
        Auto = 99,
        [EnumMember]
        Dot = 1,
        [EnumMember]
        Comma = 2,
    }

    /// <summary>
    /// Defines the kind of a member function defined on a table or in a form data source.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DisplayFunctionType", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum DisplayFunctionType
    {
        [EnumMember]
        None,
        [EnumMember]
        Get,
        [EnumMember]
        Set,
        [EnumMember]
        RecordGet,
        [EnumMember]
        RecordSet,
    }

    /// <summary>
    /// Defines the target where to execute a member function.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DisplayTarget", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum DisplayTarget
    {
        [EnumMember]
        Auto,
        [EnumMember]
        Client,
        [EnumMember]
        EP,
    }

    /// <summary>
    /// Defines the type of operation that a document represents. This is part of metadata that is defined for document classes.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DocumentOperationType", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum DocumentOperationType
    {
        [EnumMember]
        Custom,
        [EnumMember]
        Read,
        [EnumMember]
        Create,
        [EnumMember]
        Update,
        [EnumMember]
        Delete,
        [EnumMember]
        Find,
        [EnumMember]
        FindKeys,
        [EnumMember]
        GetKeys,
        [EnumMember]
        GetChangedKeys,
    }

    /// <summary>
    /// Defines how the extended data types or base enumerations should be expanded.
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ExpansionType", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum ExpansionType
    {
        [EnumMember]
        Original,
        [EnumMember]
        SurrogateForeignKeyExpansion,
        [EnumMember]
        TypeExpansion,
    }
}
