/*
 * Extension methods that convert between enum values, member names and Description attribute
 * texts. EnumDesc reads the attribute from the member's field by reflection. ToEnum parses a name
 * case-insensitively. ToEnumFromDescription scans the type's public fields, matching the
 * description on fields that have one and the field name on fields that do not.
 */
using System;
using System.ComponentModel;
using System.Reflection;



namespace RenveRex.Model.Enums
{
    public static class Enums
    {
        public static string EnumDesc(this Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());

            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        public static T ToEnum<T>(this string value)
        {
            // Enum.Parse throws when the text matches no member name or number; because ignoreCase
            // is true, "red" matches a member named Red.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public static T ToEnumFromDescription<T>(this string description)
        {

            foreach (FieldInfo fieldInfo in typeof(T).GetFields())
            {
                var attribute = Attribute.GetCustomAttribute(fieldInfo,
                    typeof(DescriptionAttribute)) as DescriptionAttribute;

                // A field with a description is matched only by that text, so its plain name no
                // longer finds it here.
                if (attribute != null)
                {
                    if (attribute.Description == description)
                        return (T)fieldInfo.GetValue(null);
                }
                else
                {
                    if (fieldInfo.Name == description)
                        return (T)fieldInfo.GetValue(null);
                }
            }

            // When nothing matches, the result is default(T), which for an enum is the zero value
            // rather than an error.
            return default(T);


        }
    }
}
