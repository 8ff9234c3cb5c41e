/*
 * Compares two objects property by property using reflection. It returns normally when every
 * public property matches and throws PropertyComparisonException at the first difference.
 * List-valued properties are compared element by element, in order.
 */
using System;
using System.Collections;
using System.Reflection;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Utility.Extensions
{
    public static class ObjectExtensions
    {
        public static void PropertyValuesEqual(this object actual, object expected)
        {
            // Both objects must be non-null and of exactly the same runtime type; a subtype counts
            // as a mismatch.
            if (actual.GetType() != expected.GetType()) throw new PropertyComparisonException("Objects aren't the same type!");

            PropertyInfo[] properties = expected.GetType().GetProperties();

            foreach (PropertyInfo property in properties)
            {
                object expectedValue = property.GetValue(expected, null);
                object actualValue = property.GetValue(actual, null);

                // Only the actual value's type decides whether list handling is used. Other values
                // use object.Equals, so nested objects without an Equals override are compared by
                // reference.
                if (actualValue is IList)
                    AreListsEqual(property, (IList) actualValue, (IList) expectedValue);

                else if (!Equals(expectedValue, actualValue))
                {
                    throw new PropertyComparisonException(string.Format("Property {0}.{1} does not match. Expected: {2}, Actual: {3}",
                     property.DeclaringType.Name, property.Name, expectedValue, actualValue));
                }
            }
        }

        private static void AreListsEqual(PropertyInfo property, IList actualList, IList expectedList)
        {
            // Counts must match first. Elements are then compared pairwise with object.Equals, and
            // the message reports the first index that differs.
            if(actualList.Count != expectedList.Count)
                throw new PropertyComparisonException(string.Format("Property {0}.{1} does not match. Expected element count: {2}, Actual : {3} elements",
                   property.PropertyType.Name, property.Name, expectedList.Count, actualList.Count));

            for (int i = 0; i < actualList.Count; i++)
                if (!Equals(actualList[i], expectedList[i]))
                    throw new PropertyComparisonException(string.Format("Property {0}.{1} does not match. Expected: {2}, Actual: {3}, Position in collection: {4}",
                        property.PropertyType.Name, property.Name, expectedList[i], actualList[i], i));
        }
    }
}
