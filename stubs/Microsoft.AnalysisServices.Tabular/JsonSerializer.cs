// Stand-in for the Analysis Services tabular object model (TOM), which no package registry serves here:
// writes model objects as JSON in the model-file layout (camel-cased properties, children as arrays,
// references by name) and reads them back into objects, with Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.AnalysisServices.Tabular
{
    public class SerializeOptions
    {
        public bool IgnoreInferredObjects { get; set; } = true;
        public bool IgnoreInferredProperties { get; set; } = true;
        public bool IgnoreTimestamps { get; set; } = true;
        public bool SplitMultilineStrings { get; set; }
        public bool IncludeRestrictedInformation { get; set; }
    }

    public class DeserializeOptions { }

    public static class JsonSerializer
    {
        private static readonly string[] backLinks = { "Parent", "Model", "Database", "ObjectType", "IsRemoved", "Table", "Hierarchy", "Culture", "Role", "TablePermission", "Partition", "CalculationGroup", "Perspective", "SourceType", "FromTable", "ToTable", "Server" };

        public static string SerializeObject(MetadataObject obj) => SerializeObject(obj, new SerializeOptions());
        public static string SerializeObject(MetadataObject obj, SerializeOptions options) => Write(obj, options).ToString(Formatting.Indented);
        public static string SerializeDatabase(Database database) => SerializeDatabase(database, new SerializeOptions());
        public static string SerializeDatabase(Database database, SerializeOptions options)
        {
            var json = new JObject { ["name"] = database.Name, ["id"] = database.ID, ["compatibilityLevel"] = database.CompatibilityLevel };
            if (database.Model != null) json["model"] = Write(database.Model, options);
            return json.ToString(Formatting.Indented);
        }

        public static object DeserializeObject(Type type, string json) => DeserializeObject(type, json, null);
        public static object DeserializeObject(Type type, string json, DeserializeOptions options)
        {
            var fixups = new List<Action>();
            var obj = Read(type, JObject.Parse(json), fixups);
            fixups.ForEach(f => f());
            return obj;
        }
        public static T DeserializeObject<T>(string json) where T : MetadataObject => (T)DeserializeObject(typeof(T), json);
        public static Database DeserializeDatabase(string json) => DeserializeDatabase(json, null);
        public static Database DeserializeDatabase(string json, DeserializeOptions options)
        {
            var source = JObject.Parse(json);
            var database = new Database { Name = (string)source["name"], ID = (string)source["id"] ?? (string)source["name"], CompatibilityLevel = (int?)source["compatibilityLevel"] ?? 0 };
            if (source["model"] is JObject model) database.Model = (Model)DeserializeObject(typeof(Model), model.ToString());
            return database;
        }

        private static string Camel(string name) => char.ToLowerInvariant(name[0]) + name.Substring(1);

        private static int Depth(Type type) => type == null ? 0 : 1 + Depth(type.BaseType);

        /// <summary>The properties of a type, base class first, a property hidden by a derived one taken from the derived one.</summary>
        private static IEnumerable<PropertyInfo> Properties(Type type) =>
            type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0)
                .GroupBy(p => p.Name).Select(g => g.OrderByDescending(p => Depth(p.DeclaringType)).First())
                .Where(p => !(backLinks.Contains(p.Name) && !p.CanWrite)).OrderBy(p => Depth(p.DeclaringType));

        private static JObject Write(MetadataObject obj, SerializeOptions options)
        {
            var json = new JObject();
            var blank = obj.GetType().IsAbstract ? null : Activator.CreateInstance(obj.GetType());
            var kind = Kind(obj);
            if (kind != null) json["type"] = kind;
            foreach (var p in Properties(obj.GetType()))
            {
                var value = p.GetValue(obj);
                if (value == null) continue;
                if (value is IEnumerable items && !(value is string))
                {
                    var array = new JArray(items.Cast<MetadataObject>().Select(i => Write(i, options)));
                    if (array.Count > 0) json[Camel(p.Name)] = array;
                }
                else if (value is MetadataObject reference && References.TryGetValue(p.Name, out var r)) r.write(obj, json);
                else if (value is MetadataObject child) json[Camel(p.Name)] = Write(child, options);
                else if (p.Name == "Type" || !p.CanWrite || (blank != null && Equals(value, p.GetValue(blank)))) continue;
                else if (value is Enum) json[Camel(p.Name)] = Camel(value.ToString());
                else if (value is string text && options.SplitMultilineStrings && text.Contains("\n")) json[Camel(p.Name)] = new JArray(text.Split('\n').Select(l => l.TrimEnd('\r')));
                else json[Camel(p.Name)] = JToken.FromObject(value);
            }
            return json;
        }

        private static MetadataObject Read(Type type, JObject json, List<Action> fixups)
        {
            var kind = (string)json["type"];
            var concrete = type.IsAbstract ? Kinds.FirstOrDefault(k => type.IsAssignableFrom(k.Key) && k.Value == kind).Key ?? Kinds.First(k => type.IsAssignableFrom(k.Key) && k.Value == null).Key : type;
            var obj = (MetadataObject)Activator.CreateInstance(concrete);
            // references are found again once the whole tree is read, an owner's before its children's
            foreach (var p in Properties(concrete).Where(p => p.CanWrite && References.ContainsKey(p.Name)))
                fixups.Add(() => References[p.Name].read(obj, json));
            foreach (var token in json.Properties())
            {
                var p = Properties(concrete).FirstOrDefault(q => string.Equals(q.Name, token.Name, StringComparison.OrdinalIgnoreCase));
                if (p == null) continue;
                if (References.ContainsKey(p.Name)) continue;
                if (token.Value is JArray array && typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(string))
                {
                    var collection = p.GetValue(obj);
                    var itemType = collection.GetType().GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>)).GetGenericArguments()[0];
                    var add = collection.GetType().GetMethod("Add", new[] { itemType });
                    foreach (var item in array.OfType<JObject>()) add.Invoke(collection, new object[] { Read(itemType, item, fixups) });
                }
                else if (!p.CanWrite) continue;
                else if (typeof(MetadataObject).IsAssignableFrom(p.PropertyType)) p.SetValue(obj, Read(p.PropertyType, (JObject)token.Value, fixups));
                else if (token.Value is JArray lines && p.PropertyType == typeof(string)) p.SetValue(obj, string.Join("\n", lines.Select(l => (string)l)));
                else if (p.PropertyType.IsEnum)
                {
                    var name = Enum.GetNames(p.PropertyType).FirstOrDefault(n => string.Equals(n, (string)token.Value, StringComparison.OrdinalIgnoreCase));
                    if (token.Value.Type == JTokenType.Integer) p.SetValue(obj, Enum.ToObject(p.PropertyType, (int)token.Value));
                    else if (name != null) p.SetValue(obj, Enum.Parse(p.PropertyType, name)); // a value this model does not know is left out
                }
                else p.SetValue(obj, token.Value.ToObject(p.PropertyType));
            }
            return obj;
        }

        /// <summary>The "type" written for the kinds of an abstract object (none for the usual kind).</summary>
        private static readonly Dictionary<Type, string> Kinds = new Dictionary<Type, string>
        {
            [typeof(DataColumn)] = null, [typeof(CalculatedColumn)] = "calculated", [typeof(CalculatedTableColumn)] = "calculatedTableColumn", [typeof(RowNumberColumn)] = "rowNumber",
            [typeof(QueryPartitionSource)] = "query", [typeof(MPartitionSource)] = "m", [typeof(CalculatedPartitionSource)] = "calculated", [typeof(CalculationGroupSource)] = "calculationGroup",
            [typeof(ProviderDataSource)] = null, [typeof(SingleColumnRelationship)] = null, [typeof(WindowsModelRoleMember)] = null, [typeof(ExternalModelRoleMember)] = "external",
        };

        private static string Kind(MetadataObject obj) => Kinds.TryGetValue(obj.GetType(), out var kind) ? kind : null;

        private static Table TableNamed(MetadataObject from, string name)
        {
            if (from.Model != null) return from.Model.Tables.Find(name);
            var own = from as Table ?? from.Ancestor<Table>();
            return own?.Name == name ? own : null;
        }

        /// <summary>Properties that point at an object owned elsewhere: written as names, found again once the whole tree is read.</summary>
        private static readonly Dictionary<string, (Action<MetadataObject, JObject> write, Action<MetadataObject, JObject> read)> References = new Dictionary<string, (Action<MetadataObject, JObject>, Action<MetadataObject, JObject>)>
        {
            ["FromColumn"] = ((o, j) => { var r = (SingleColumnRelationship)o; j["fromTable"] = r.FromTable?.Name; j["fromColumn"] = r.FromColumn.Name; },
                              (o, j) => ((SingleColumnRelationship)o).FromColumn = TableNamed(o, (string)j["fromTable"])?.Columns.Find((string)j["fromColumn"])),
            ["ToColumn"] = ((o, j) => { var r = (SingleColumnRelationship)o; j["toTable"] = r.ToTable?.Name; j["toColumn"] = r.ToColumn.Name; },
                            (o, j) => ((SingleColumnRelationship)o).ToColumn = TableNamed(o, (string)j["toTable"])?.Columns.Find((string)j["toColumn"])),
            ["SortByColumn"] = ((o, j) => j["sortByColumn"] = ((Column)o).SortByColumn.Name, (o, j) => ((Column)o).SortByColumn = ((Column)o).Table?.Columns.Find((string)j["sortByColumn"])),
            ["Column"] = ((o, j) => j[o is Level ? "column" : "name"] = (o as Level)?.Column?.Name ?? (o as ColumnPermission)?.Column?.Name ?? (o as PerspectiveColumn)?.Column?.Name,
                          (o, j) =>
                          {
                              if (o is Level l) l.Column = l.Hierarchy?.Table?.Columns.Find((string)j["column"]);
                              else if (o is ColumnPermission c) c.Column = c.TablePermission?.Table?.Columns.Find((string)j["name"]);
                              else if (o is PerspectiveColumn pc) pc.Column = (pc.Parent as PerspectiveTable)?.Table?.Columns.Find((string)j["name"]);
                          }),
            ["Measure"] = ((o, j) => j["name"] = ((PerspectiveMeasure)o).Measure?.Name, (o, j) => ((PerspectiveMeasure)o).Measure = (o.Parent as PerspectiveTable)?.Table?.Measures.Find((string)j["name"])),
            ["Hierarchy"] = ((o, j) => j["name"] = ((PerspectiveHierarchy)o).Hierarchy?.Name, (o, j) => ((PerspectiveHierarchy)o).Hierarchy = (o.Parent as PerspectiveTable)?.Table?.Hierarchies.Find((string)j["name"])),
            ["DataSource"] = ((o, j) => j["dataSource"] = ((QueryPartitionSource)o).DataSource?.Name, (o, j) => ((QueryPartitionSource)o).DataSource = o.Model?.DataSources.Find((string)j["dataSource"])),
            ["Object"] = ((o, j) => j["object"] = PathOf(((ObjectTranslation)o).Object), (o, j) => ((ObjectTranslation)o).Object = Resolve(o.Model, (string)j["object"])),
        };

        /// <summary>Table references of permissions and perspectives (written as the object's name).</summary>
        static JsonSerializer()
        {
            References["Table"] = ((o, j) => j["name"] = (o as TablePermission)?.Table?.Name ?? (o as PerspectiveTable)?.Table?.Name,
                                   (o, j) => { var t = o.Model?.Tables.Find((string)j["name"]); if (o is TablePermission tp) tp.Table = t; else if (o is PerspectiveTable pt) pt.Table = t; });
        }

        private static string PathOf(MetadataObject obj)
        {
            var parts = new List<string>();
            for (var o = obj; o != null && !(o is Model); o = o.Parent)
                parts.Insert(0, Camel(o.ObjectType.ToString()) + ":" + (o as NamedMetadataObject)?.Name);
            return string.Join("/", parts);
        }

        private static MetadataObject Resolve(Model model, string path)
        {
            MetadataObject current = model;
            foreach (var part in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kindAndName = part.Split(new[] { ':' }, 2);
                current = Properties(current.GetType()).Select(p => p.GetValue(current)).OfType<IEnumerable>().Where(c => !(c is string)).SelectMany(c => c.OfType<NamedMetadataObject>())
                    .FirstOrDefault(c => Camel(c.ObjectType.ToString()) == kindAndName[0] && c.Name == kindAndName[1]);
                if (current == null) return null;
            }
            return current;
        }
    }
}
