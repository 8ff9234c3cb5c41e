/*
 * Data classes for JSON handled with Newtonsoft.Json, gathered under WriteBackData: measure
 * groups, calculation groups, relationships and parameters. A calculation group wraps a
 * createOrReplace element whose object names a database and table, and whose table holds
 * calculation items, columns and partitions. Lowercase property names such as tableName and
 * createOrReplace give JSON keys with the same spelling by default.
 */
namespace RenveRex.Model.General
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;


    public class MeasureGroup
    {
        public string tableName { get; set; }
        public List<Measure> Measures { get; set; }
    }

    public class Measure
    {
        public string Name { get; set; }
        public string Expression { get; set; }
        public string Datatype { get; set; }
        public string ErrorMessage { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Members typed object accept any JSON value, including a nested object or array.
        /// </summary>
        public object IsCalculatedColumn { get; set; }
        public bool Hidden { get; set; }
        public object FormulaOverride { get; set; }
        public object FormatInformation { get; set; }
        public string FormatString { get; set; }
        public object Format { get; set; }
        public object ThousandSeparator { get; set; }
        public object CurrencyFormat { get; set; }
        public object DateTimeCustomFormat { get; set; }
        public string DisplayFolder { get; set; }
    }

    public class CalculationGroup
    {
        public CreateOrReplace createOrReplace { get; set; }
    }

    public class CreateOrReplace
    {
        /// <summary>
        /// The @ allows the C# keyword object as a property name; the Object type here is the class
        /// declared below, not System.Object.
        /// </summary>
        public Object @object { get; set; }
        public Table table { get; set; }
    }

    /// <summary>
    /// Because this class is named Object, it wins over System.Object for the capitalized name
    /// inside this namespace, while the lowercase object keyword elsewhere still means
    /// System.Object.
    /// </summary>
    public class Object
    {
        public string database { get; set; }
        public string table { get; set; }
    }

    public class Table
    {
        public string name { get; set; }
        public CalculationGroup2 calculationGroup { get; set; }
        public List<Column> columns { get; set; }
        public List<Partition> partitions { get; set; }
    }

    public class CalculationGroup2
    {
        public int precedence { get; set; }
        public List<CalculationItem> calculationItems { get; set; }
    }

    public class CalculationItem
    {
        public string name { get; set; }
        public string expression { get; set; }
        public int ordinal { get; set; }
    }

    public class Column
    {
        public string name { get; set; }
        public string dataType { get; set; }
        public string sourceColumn { get; set; }
        /// <summary>
        /// With NullValueHandling.Ignore, a null sortByColumn or isHidden is left out of the JSON;
        /// other null Column properties are written as null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string sortByColumn { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? isHidden { get; set; }
    }

    public class Partition
    {
        public string name { get; set; }
        public string mode { get; set; }
        public Source source { get; set; }
    }

    public class Source
    {
        public string type { get; set; }
    }

    public class Relationship
    {
        public string Name { get; set; }
        public Expression Expression { get; set; }
        public object ModifiedDTTM { get; set; }
    }

    public class Expression
    {
        public string FromTableName { get; set; }
        public string FromColumnName { get; set; }
        public string ToTableName { get; set; }
        public string ToColumnName { get; set; }
    }

    public class Parameter
    {
        public string Name { get; set; }
        public string Expression { get; set; }
        public object ModifiedDTTM { get; set; }
    }
    /// <summary>
    /// No constructor fills these lists, so each stays null until it is set or deserialized.
    /// </summary>
    public class WriteBackData
    {
        public List<MeasureGroup> MeasureGroups { get; set; }
        public List<CalculationGroup> CalculationGroups { get; set; }
        public List<Relationship> Relationships { get; set; }
        public List<Parameter> Parameters { get; set; }
    }
}
