/*
 * BI4Exception subtype built only from a code and a message, with no inner exception.
 */
using RenveRex.Utility.Exceptions;

namespace RenveRex.Utility.Exceptions
{
    public class ColumnDataTypeConverterException : BI4Exception, IBI4Exception
    {
        public ColumnDataTypeConverterException(string code, string message) : base(code, message)
        { }
    }
}
