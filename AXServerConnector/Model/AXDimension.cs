using System;
using System.Collections.Generic;

namespace AXServerConnector.Model
{
    /// <summary>
    /// A financial dimension of a company. Id is the dimension's backing entity type, which the
    /// dimension services need to read its values again.
    /// </summary>
    public class AXDimension
    {
        public AXDimension(string name)
        {
            Name = name;
            DimensionValues = new List<AXDimensionValue>();
        }

        public AXDimension(string name, int id) : this(name)
        {
            Id = id;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public List<AXDimensionValue> DimensionValues { get; set; }
    }

    public class AXDimensionValue
    {
        public AXDimensionValue(string value, string description, DateTime activeFrom, DateTime activeTo)
        {
            Value = value;
            Description = description;
            ActiveFrom = activeFrom;
            ActiveTo = activeTo;
        }

        public string Value { get; set; }
        public string Description { get; set; }
        public DateTime ActiveFrom { get; set; }
        public DateTime ActiveTo { get; set; }
    }
}
