/*
 * Reflection helpers that map enum values to the text of their Description attributes and back.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel;

namespace RenveRex.Model.Enums
{
    public class CustomizationObjectEnums
    {

        /// <summary>
        /// Finds the field named by value.ToString(), so value must equal a declared member;
        /// without a Description attribute the member name is returned.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        /// <summary>
        /// Returns the first value in GetValues order whose description matches exactly, with names
        /// counting when no attribute exists; no match gives default(T), the zero value.
        /// </summary>
        public static T GetEnumFromDescription<T>(string description) where T : Enum
        {
            return Enum.GetValues(typeof(T))
                        .Cast<T>()
                        .FirstOrDefault(e => GetEnumDescription(e) == description);
        }

        /// <summary>
        /// Unlike GetEnumDescription, returns null instead of the name, including for undeclared
        /// values, where Enum.GetName yields null.
        /// </summary>
        public static string GetDescriptionForEnum(Enum value)
        {
            Type type = value.GetType();
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                System.Reflection.FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    DescriptionAttribute attr =
                           Attribute.GetCustomAttribute(field,
                             typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attr != null)
                    {
                        return attr.Description;
                    }
                }
            }
            return null;
        }
    }
}
