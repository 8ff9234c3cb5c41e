/*
 * Message-only exception that PropertyValuesEqual throws when two objects differ.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class PropertyComparisonException : Exception
    {
        public PropertyComparisonException(string message) : base(message)
        {
        }
    }
}
