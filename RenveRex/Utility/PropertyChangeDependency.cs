/*
 * Attribute that tags a property, possibly several times, with names of other properties. Each
 * instance holds one form: the string constructor leaves PropertiesNames null, and the array
 * constructor leaves PropertyName empty.
 */
using System;

namespace RenveRex.Utility
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class PropertyChangeDependency : Attribute 
    {
        public string[] PropertiesNames { get { return propertiesNames; } }
        public string PropertyName { get { return propertyName; } }

        
        private string propertyName = String.Empty;
        private string[] propertiesNames = null;
        public PropertyChangeDependency(string propertyName)
        {
            this.propertyName = propertyName;
        }

        public PropertyChangeDependency(string[] propertyNames)
        {
            propertiesNames = propertyNames;
        }
    }
}
