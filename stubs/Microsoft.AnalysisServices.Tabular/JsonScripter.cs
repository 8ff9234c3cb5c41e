// Stand-in for the Analysis Services tabular object model (TOM), which no package registry serves here:
// writes the JSON commands (createOrReplace, refresh) that a tabular server runs, for the objects given.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.AnalysisServices.Tabular
{
    public static class JsonScripter
    {
        /// <summary>A command that creates the database on the server; one that may overwrite it unless allowOverwrite is false.</summary>
        public static string ScriptCreateOrReplace(Database database, bool allowOverwrite = true) =>
            Command(allowOverwrite ? "createOrReplace" : "create", new JObject { ["object"] = new JObject { ["database"] = database.Name }, ["database"] = JObject.Parse(JsonSerializer.SerializeDatabase(database, new SerializeOptions())) });

        public static string ScriptCreateOrReplace(MetadataObject obj)
        {
            if (obj is Model model && model.Database != null) return ScriptCreateOrReplace(model.Database);
            return Command("createOrReplace", new JObject { ["object"] = PathOf(obj), [Key(obj)] = JObject.Parse(JsonSerializer.SerializeObject(obj)) });
        }

        public static string ScriptRefresh(Database database, RefreshType type) =>
            Command("refresh", new JObject { ["type"] = Type(type), ["objects"] = new JArray(new JObject { ["database"] = database.Name }) });

        public static string ScriptRefresh(MetadataObject obj, RefreshType type) => ScriptRefresh(new[] { obj }, type);

        public static string ScriptRefresh(IEnumerable<MetadataObject> objects, RefreshType type) =>
            Command("refresh", new JObject { ["type"] = Type(type), ["objects"] = new JArray(objects.Select(PathOf)) });

        private static string Command(string name, JObject body) => new JObject { [name] = body }.ToString(Formatting.Indented);

        private static string Type(RefreshType type) => char.ToLowerInvariant(type.ToString()[0]) + type.ToString().Substring(1);

        private static string Key(MetadataObject obj) => char.ToLowerInvariant(obj.ObjectType.ToString()[0]) + obj.ObjectType.ToString().Substring(1);

        /// <summary>Where the object stands: its database, then each named object down to it.</summary>
        private static JObject PathOf(MetadataObject obj)
        {
            var path = new JObject();
            if (obj.Database != null) path["database"] = obj.Database.Name;
            var chain = new List<NamedMetadataObject>();
            for (var o = obj; o != null && !(o is Model); o = o.Parent)
                if (o is NamedMetadataObject named) chain.Insert(0, named);
            foreach (var named in chain) path[Key(named)] = named.Name;
            return path;
        }
    }
}
