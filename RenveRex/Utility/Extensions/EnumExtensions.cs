/*
 * Flag helpers for enums that work through int casts, plus a lookup of an attribute on an enum
 * member. The flag methods assume an int-backed enum; unboxing any other underlying type throws
 * InvalidCastException.
 */
using System;
using System.Linq;

namespace RenveRex.Utility.Extensions       
{
    public static class EnumExtensions
    {
        /// <summary>
        /// With type 3 (bits 1 and 2) and value 2, 3 &amp; 2 is 2, so the result is true. A value
        /// of 0 always gives true when the types match.
        /// </summary>
        public static bool Has<T>(this System.Enum type, T value)
        {
            if (!((object)type is T))
                return false;

            return ((int)(object)type & (int)(object)value) == (int)(object)value;
        }

        public static bool Is<T>(this System.Enum type, T value)
        {
            if (!((object)type is T))
                return false;

            return (int)(object)type == (int)(object)value;
        }
        public static T Add<T>(this System.Enum type, T value)
        {
            if (!((object)type is T))
                throw new ArgumentException("Enum types do not match!");

            return (T)(object)((int)(object)type | (int)(object)value);
        }
        public static T Remove<T>(this System.Enum type, T value)
        {
            if (!((object)type is T))
                throw new ArgumentException("Enum types do not match!");

            // Clears the value's bits: type 3 with value 2 gives 3 & ~2 = 1.
            return (T)(object)((int)(object)type & ~(int)(object)value);
        }

       public static T GetAttributeOfType<T>(this System.Enum enumVal) where T : System.Attribute
        {
            var type = enumVal.GetType();
            // A combined flags value has no single member name, so the member array is empty and
            // memInfo[0] throws. A member without the attribute yields null.
            var memInfo = type.GetMember(enumVal.ToString());
            var attributes = memInfo[0].GetCustomAttributes(false);
            return attributes.OfType<T>().LastOrDefault();
        }
    }
}
