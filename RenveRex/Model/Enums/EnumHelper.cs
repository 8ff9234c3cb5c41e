/*
 * Maps enum values to the text of their Description attribute and back, falling back to the member
 * name when a value has no attribute; the reverse lookup runs the forward one on every value of
 * the type.
 */
using System;
using System.Linq;


namespace RenveRex.Model.Enums
{
    public static class EnumHelper
    {
        public static string GetEnumDescription(this Enum value)
        {
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());

            System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
        /// <summary>
        /// The first value whose description equals the text exactly wins; if none matches,
        /// FirstOrDefault yields default(T), the value whose underlying number is zero.
        /// </summary>
        public static T GetEnumFromDescription<T>(string description) where T : Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().FirstOrDefault(e => GetEnumDescription(e) == description);
        }
    }
}
