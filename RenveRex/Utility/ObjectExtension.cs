/*
 * Extension methods for null and Exception checks; since they are static, x.IsNull() on a null x
 * returns true rather than throwing.
 */
using System;

namespace RenveRex.Utility
{
    public static class ObjectExtension
    {
        public static bool IsNull(this Object o)
        {
            return o == null;
        }

        public static bool IsNotNull(this Object o)
        {
            return o != null;
        }


        public static bool IsException(this Object o)
        {
            return o is Exception;
        }
    }
}
