// Stand-in for the Analysis Services object model (AMO), which no package registry serves here:
// writes an object and everything it holds as an XML definition, one element per property and per
// child, and reads such a definition back into an object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.AnalysisServices
{
    public static class Utils
    {
        private static readonly XNamespace engine = "http://schemas.microsoft.com/analysisservices/2003/engine";
        private static readonly XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

        public static void Serialize(XmlWriter writer, MajorObject obj, bool writeDefaultValues)
        {
            var root = Write(obj, obj.GetType().Name, obj.GetType(), writeDefaultValues);
            root.SetAttributeValue(XNamespace.Xmlns + "xsi", xsi.NamespaceName);
            root.WriteTo(writer);
            writer.Flush();
        }

        /// <summary>Reads a definition into the object given (its properties and children are replaced) and returns it.</summary>
        public static MajorObject Deserialize(XmlReader reader, MajorObject obj)
        {
            reader.MoveToContent();
            Read((XElement)XNode.ReadFrom(reader), obj);
            return obj;
        }

        private static bool IsValue(Type type) => type == typeof(string) || type.IsPrimitive || type.IsEnum || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(decimal);

        private static PropertyInfo[] Properties(Type type) =>
            type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0 && p.Name != "Parent" && p.Name != "Site").ToArray();

        private static XElement Write(object obj, string name, Type declared, bool defaults)
        {
            var element = new XElement(engine + name);
            if (obj.GetType() != declared) element.SetAttributeValue(xsi + "type", obj.GetType().Name);
            var blank = obj.GetType().GetConstructor(Type.EmptyTypes)?.Invoke(null);
            foreach (var p in Properties(obj.GetType()))
            {
                var value = p.GetValue(obj);
                if (value == null) continue;
                if (IsValue(p.PropertyType))
                {
                    if (p.CanWrite && (defaults || blank == null || !Equals(value, p.GetValue(blank))))
                        element.Add(new XElement(engine + p.Name, Convert.ToString(value, CultureInfo.InvariantCulture)));
                }
                else if (value is DataSet schema)
                {
                    var text = new StringWriter();
                    schema.WriteXmlSchema(text);
                    element.Add(new XElement(engine + p.Name, XElement.Parse(text.ToString())));
                }
                else if (value is IList list && !p.CanWrite)
                {
                    var itemType = ItemType(value.GetType());
                    if (list.Count > 0) element.Add(new XElement(engine + p.Name, list.Cast<object>().Select(i => Write(i, itemType.Name, itemType, defaults))));
                }
                else if (p.CanWrite) element.Add(Write(value, p.Name, p.PropertyType, defaults));
            }
            return element;
        }

        private static Type ItemType(Type listType) =>
            listType.GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)).GetGenericArguments()[0];

        private static void Read(XElement element, object obj)
        {
            foreach (var child in element.Elements())
            {
                var p = obj.GetType().GetProperty(child.Name.LocalName, BindingFlags.Instance | BindingFlags.Public);
                if (p == null || p.GetIndexParameters().Length > 0) continue;
                if (IsValue(p.PropertyType))
                {
                    if (!p.CanWrite) continue;
                    var text = child.Value;
                    if (p.PropertyType.IsEnum && !Enum.IsDefined(p.PropertyType, text)) continue; // a value this model does not know is left out
                    p.SetValue(obj, p.PropertyType.IsEnum ? Enum.Parse(p.PropertyType, text) : p.PropertyType == typeof(TimeSpan) ? TimeSpan.Parse(text, CultureInfo.InvariantCulture) : Convert.ChangeType(text, p.PropertyType, CultureInfo.InvariantCulture));
                }
                else if (p.PropertyType == typeof(DataSet))
                {
                    var schema = new DataSet();
                    schema.ReadXmlSchema(child.Elements().First().CreateReader());
                    p.SetValue(obj, schema);
                }
                else if (!p.CanWrite && p.GetValue(obj) is IList list)
                {
                    list.Clear();
                    var itemType = ItemType(list.GetType());
                    foreach (var itemElement in child.Elements())
                    {
                        var item = Create(itemElement, itemType);
                        if (item == null) continue;
                        list.Add(item);
                        Read(itemElement, item);
                    }
                }
                else if (p.CanWrite)
                {
                    var value = Create(child, p.PropertyType);
                    if (value == null) continue;
                    Read(child, value);
                    p.SetValue(obj, value);
                }
            }
        }

        private static object Create(XElement element, Type declared)
        {
            var typeName = (string)element.Attribute(xsi + "type");
            var type = typeName == null ? declared : declared.Assembly.GetType(declared.Namespace + "." + typeName.Substring(typeName.IndexOf(':') + 1)) ?? declared;
            return type.IsAbstract ? null : Activator.CreateInstance(type, true); // a kind this model does not know is left out
        }
    }
}
