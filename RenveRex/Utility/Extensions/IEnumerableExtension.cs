/*
 * Returns true for a sequence that ObjectExtension.IsNull reports as null or that has no elements;
 * Count() walks the whole sequence when it is not a collection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RenveRex.Utility.Extensions
{
    public static class IEnumerableExtension
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> exc)
        {
            return ObjectExtension.IsNull(exc) || exc.Count() == 0;
        }
    }
}
