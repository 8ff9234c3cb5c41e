using System;

namespace RenveRex.Model.General.Database.DataTypes
{
    /// <summary>
    /// The category of an SQL data type, written on each ESqlDataType member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CategoryAttribute : Attribute
    {
        public ESqlDataTypeCategory Category { get; }

        public CategoryAttribute(ESqlDataTypeCategory category)
        {
            Category = category;
        }
    }

    /// <summary>
    /// One SQL data type with its category and its precedence (the lower, the higher its rank when
    /// two types meet in an expression).
    /// </summary>
    public class SqlDataTypePrecedence
    {
        public ESqlDataType DataType { get; set; }

        public ESqlDataTypeCategory Category { get; set; }

        public int Precedence { get; set; }
    }
}
