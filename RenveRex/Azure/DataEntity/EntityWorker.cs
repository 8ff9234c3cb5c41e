/*
 * Generates D365 staging tables, entity views and the project that lists them. The constructor
 * loads the XML settings (or defaults), fills in null lists, picks a warehouse and lists the TAC
 * tables. GetTablesIndexesForSelectedDB reads metadata profiles from that warehouse's SQL database
 * into SelectedDWH; the generators read field types and keys from there. Without that metadata,
 * fields become strings and the key becomes the first field. Generate builds the field list per
 * table, writes the staging table and then the entity view as XML, and finally merges them into
 * the project file. The selection and warehouse methods edit the in-memory settings, which
 * SaveConfigurationToFile writes back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    /// <summary>
    /// Generates D365 F&amp;O data entities for tables of the Dynamics source: per table an entity view
    /// (TableEntity), its staging table (TableStaging) and the model's project file listing them. The
    /// settings come from the D365FOConfig file; the fields from the TAC and, once read, the table
    /// metadata the warehouse holds.
    /// </summary>
    public class EntityWorker
    {
        /// <summary>
        /// Maps a table name to its column names; tacAdditional holds extra columns for the same
        /// tables. After the constructor, neither is ever null.
        /// </summary>
        private readonly Dictionary<string, List<string>> tac;
        private readonly Dictionary<string, List<string>> tacAdditional;

        public EntityWorker(string configFileName, Dictionary<string, List<string>> tac, Dictionary<string, List<string>> tacAdditional, string dwhDatabaseName)
        {
            // The full path is fixed here, so later saves go to the same file even if the working
            // directory changes.
            ConfigFullFullName = Path.GetFullPath(configFileName);
            this.tac = tac ?? new Dictionary<string, List<string>>();
            this.tacAdditional = tacAdditional ?? new Dictionary<string, List<string>>();
            // A missing file gives default settings. A malformed file makes Deserialize throw
            // InvalidOperationException, which the constructor does not catch.
            if (File.Exists(ConfigFullFullName))
                using (var reader = File.OpenRead(ConfigFullFullName))
                    Config = (D365FOConfig)new XmlSerializer(typeof(D365FOConfig)).Deserialize(reader);
            else
                Config = new D365FOConfig();
            // Null lists are replaced with empty ones, so the later Contains, Concat and Any calls
            // need no null checks.
            Config.DWHs = Config.DWHs ?? new List<DWH>();
            Config.SysColumns = Config.SysColumns ?? new List<string>();
            Config.PrivateFields = Config.PrivateFields ?? new List<string>();
            Config.IgnoreColumns = Config.IgnoreColumns ?? new List<string>();
            // An empty name selects the first warehouse of the settings.
            SelectedDWH = Config.DWHs.FirstOrDefault(d => string.IsNullOrEmpty(dwhDatabaseName) || d.DatabaseName == dwhDatabaseName) ?? new DWH();
            // Until metadata is read, Tables holds only the TAC table names, sorted.
            Tables = new ObservableCollection<string>(this.tac.Keys.OrderBy(t => t));
            SelectedTables = new ObservableCollection<string>();
        }

        public string ConfigFullFullName { get; private set; }
        public D365FOConfig Config { get; private set; }
        public DWH SelectedDWH { get; set; }
        public ObservableCollection<string> Tables { get; private set; }
        public ObservableCollection<string> SelectedTables { get; private set; }
        public string SelectedTable { get; set; }

        /// <summary>Reads the table metadata (the profiles the settings switch on) from the selected warehouse.</summary>
        public bool GetTablesIndexesForSelectedDB()
        {
            try
            {
                // An empty SQLUser connects with Windows integrated security; otherwise it uses a
                // SQL login with SQLPass.
                var builder = new SqlConnectionStringBuilder { DataSource = SelectedDWH.SQLServerInstance, InitialCatalog = SelectedDWH.DatabaseName };
                if (string.IsNullOrEmpty(SelectedDWH.SQLUser)) builder.IntegratedSecurity = true;
                else { builder.UserID = SelectedDWH.SQLUser; builder.Password = SelectedDWH.SQLPass; }
                using (var connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                    // Profiles 1, 2, 5 and 7 are read from the table-metadata table named in the
                    // settings, and 3 and 4 from the enums table. A profile that is switched off
                    // gets an empty list, so readers always find a list.
                    string tables = Config.DataSourceMetaDataAXTable, enums = Config.DataSourceMetaDataAXEnums;
                    SelectedDWH.DSMetaDataProfiles1 = Config.LoadMDProfile1 ? Load<DSMetaDataProfile1>(connection, tables, 1) : new List<DSMetaDataProfile1>();
                    SelectedDWH.DSMetaDataProfiles2 = Config.LoadMDProfile2 ? Load<DSMetaDataProfile2>(connection, tables, 2) : new List<DSMetaDataProfile2>();
                    SelectedDWH.DSMetaDataProfiles3 = Config.LoadMDProfile3 ? Load<DSMetaDataProfile3>(connection, enums, 3) : new List<DSMetaDataProfile3>();
                    SelectedDWH.DSMetaDataProfiles4 = Config.LoadMDProfile4 ? Load<DSMetaDataProfile4>(connection, enums, 4) : new List<DSMetaDataProfile4>();
                    SelectedDWH.DSMetaDataProfiles5 = Config.LoadMDProfile5 ? Load<DSMetaDataProfile5>(connection, tables, 5) : new List<DSMetaDataProfile5>();
                    SelectedDWH.DSMetaDataProfiles7 = Config.LoadMDProfile7 ? Load<DSMetaDataProfile7>(connection, tables, 7) : new List<DSMetaDataProfile7>();
                }
                // Tables becomes the profile-1 table names joined with the TAC keys, deduplicated
                // and sorted. It is a new collection object, so holders of the previous reference
                // do not see the change.
                Tables = new ObservableCollection<string>(SelectedDWH.DSMetaDataProfiles1.Select(l => l.TableName).Concat(tac.Keys).Distinct().OrderBy(l => l));
                return true;
            }
            catch (Exception)
            {
                // Any failure (connection, missing column, conversion) returns false. Profiles
                // already assigned before the failure stay on SelectedDWH.
                return false;
            }
        }

        /// <summary>The rows of one profile; each property is read from the column of the same name.</summary>
        private static List<T> Load<T>(SqlConnection connection, string table, int profile) where T : new()
        {
            var rows = new List<T>();
            // The table name comes from the settings and goes into the command text; the profile
            // number is passed as a parameter.
            using (var command = new SqlCommand("SELECT * FROM " + table + " WHERE Profile = @profile", connection))
            {
                command.Parameters.AddWithValue("@profile", profile);
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new T();
                        foreach (var property in typeof(T).GetProperties())
                        {
                            // GetOrdinal throws when a column is missing, so every public property
                            // of T needs a column of the same name. Extra columns are ignored.
                            object value = reader[reader.GetOrdinal(property.Name)];
                            // A DBNull leaves the property at its default. Other values are
                            // converted to the property's type, for example a smallint to int.
                            if (value != DBNull.Value) property.SetValue(row, Convert.ChangeType(value, property.PropertyType));
                        }
                        rows.Add(row);
                    }
            }
            return rows;
        }

        public bool AddTableToSelectedArray()
        {
            // Rejects an empty selection and a table that is already selected.
            if (string.IsNullOrEmpty(SelectedTable) || SelectedTables.Contains(SelectedTable)) return false;
            SelectedTables.Add(SelectedTable);
            return true;
        }

        public bool RemoveTableFromSelectedArray()
        {
            // Returns false when nothing is selected or the table was not in the list.
            return SelectedTable != null && SelectedTables.Remove(SelectedTable);
        }

        /// <summary>Adds the selected warehouse's connection to the settings as a new warehouse.</summary>
        public bool AddDWHInstanceToArray()
        {
            // Requires a database name and rejects a server and database pair that the settings
            // already hold.
            if (string.IsNullOrEmpty(SelectedDWH.DatabaseName) || Config.DWHs.Any(d => d.SQLServerInstance == SelectedDWH.SQLServerInstance && d.DatabaseName == SelectedDWH.DatabaseName))
                return false;
            // Adds and selects a fresh copy holding only the connection values, so any profiles
            // loaded on the old object are not carried over.
            SelectedDWH = new DWH { SQLServerInstance = SelectedDWH.SQLServerInstance, DatabaseName = SelectedDWH.DatabaseName, SQLUser = SelectedDWH.SQLUser, SQLPass = SelectedDWH.SQLPass };
            Config.DWHs.Add(SelectedDWH);
            return true;
        }

        public bool RemoveDWHFromArray()
        {
            // Removes by reference, so it is false when SelectedDWH is a copy that is not in the
            // list. SelectedDWH is left pointing at the removed object.
            return Config.DWHs.Remove(SelectedDWH);
        }

        public bool ClearDWHDatabaseName()
        {
            // Replaces SelectedDWH with a new object that keeps the server and login but has no
            // database, so the settings' entry is not modified.
            SelectedDWH = new DWH { SQLServerInstance = SelectedDWH.SQLServerInstance, SQLUser = SelectedDWH.SQLUser, SQLPass = SelectedDWH.SQLPass };
            return true;
        }

        public bool SaveConfigurationToFile()
        {
            try
            {
                // File.Create overwrites the settings file; any write or serialization error
                // returns false.
                using (var writer = File.Create(ConfigFullFullName))
                    new XmlSerializer(typeof(D365FOConfig)).Serialize(writer, Config);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool GenerateSelectedEntity()
        {
            // Uses the selected list if it has entries, otherwise the single SelectedTable. Null
            // or empty names are dropped, so with nothing selected only the project file is
            // rewritten.
            var tables = SelectedTables.Count > 0 ? SelectedTables.ToList() : new List<string> { SelectedTable };
            return Generate(tables.Where(t => !string.IsNullOrEmpty(t)));
        }

        /// <summary>Generates the entities of every table, once per warehouse of the settings.</summary>
        public bool GenerateAllEntetiesAllDHWInstances()
        {
            // && skips Generate for a warehouse whose metadata failed to load. &= still moves on
            // to the next warehouse and makes the result false if any warehouse fails. SelectedDWH
            // ends as the last warehouse, and Tables as its list.
            bool done = true;
            foreach (var dwh in Config.DWHs.ToList())
            {
                SelectedDWH = dwh;
                done &= GetTablesIndexesForSelectedDB() && Generate(Tables);
            }
            return done;
        }

        /// <summary>
        /// Each table's staging table is written before its entity. The project is written once,
        /// after all tables. An exception partway through leaves the earlier element files on disk
        /// and the project untouched, and returns false.
        /// </summary>
        private bool Generate(IEnumerable<string> tables)
        {
            try
            {
                var elements = new List<string>();
                foreach (var table in tables)
                {
                    var fields = Fields(table);
                    elements.Add(Write("AxTable", table + "Staging", StagingTable(table, fields)));
                    elements.Add(Write("AxDataEntityView", table + "Entity", EntityView(table, fields)));
                }
                WriteProject(elements);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The TAC columns of the table and its additional ones (else its metadata fields), without the ignored columns.</summary>
        private List<string> Fields(string table)
        {
            // For example, TAC [AccountNum, Name] plus additional [Name, Blocked] with
            // IgnoreColumns ["blocked"] gives [AccountNum, Name]. Distinct is case-sensitive, but
            // the ignore check is not. A table missing from the TAC takes its profile-1 field
            // names.
            List<string> columns, additional;
            if (!tac.TryGetValue(table, out columns))
                columns = (SelectedDWH.DSMetaDataProfiles1 ?? new List<DSMetaDataProfile1>()).Where(f => f.TableName == table).Select(f => f.FieldName).ToList();
            if (tacAdditional.TryGetValue(table, out additional)) columns = columns.Concat(additional).ToList();
            return columns.Distinct().Where(c => !Config.IgnoreColumns.Contains(c, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        private T Template<T>(string fileName) where T : new()
        {
            // The file name is relative to RootDir. A missing name or file gives new T(), so the
            // written XML holds only what the generator sets.
            string path = string.IsNullOrEmpty(fileName) ? null : Path.Combine(Config.RootDir ?? string.Empty, fileName);
            if (path == null || !File.Exists(path)) return new T();
            using (var reader = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        private AxTable StagingTable(string table, List<string> fields)
        {
            var staging = Template<AxTable>(Config.AxTable);
            staging.Name = table + "Staging";
            var metadata = (SelectedDWH.DSMetaDataProfiles1 ?? new List<DSMetaDataProfile1>()).Where(f => f.TableName == table).ToList();
            staging.Fields = new Fields
            {
                AxTableField = Config.SysColumns.Concat(fields).Select(name =>
                {
                    // Metadata is matched case-insensitively. For example, FieldType "Int" gives
                    // AxTableFieldInt. With no metadata the field is AxTableFieldString, and
                    // ExtendedDataType and StringSize stay null. A FieldLen of 0 also omits
                    // StringSize.
                    var field = metadata.FirstOrDefault(f => string.Equals(f.FieldName, name, StringComparison.OrdinalIgnoreCase));
                    return new AxTableField
                    {
                        Name = name,
                        Type = "AxTableField" + (field != null && !string.IsNullOrEmpty(field.FieldType) ? field.FieldType : "String"),
                        ExtendedDataType = field != null ? field.DataTypeName : null,
                        StringSize = field != null && field.FieldLen > 0 ? field.FieldLen.ToString() : null
                    };
                }).ToList()
            };
            return staging;
        }

        private AxDataEntityView EntityView(string table, List<string> fields)
        {
            var entity = Template<AxDataEntityView>(Config.AxDataEntityView);
            entity.Name = table + "Entity";
            entity.PublicEntityName = table;
            entity.PublicCollectionName = table;
            // This must equal the name StagingTable gives, since both are built as table +
            // "Staging".
            entity.DataManagementStagingTable = table + "Staging";
            entity.Fields = new Fields
            {
                AxDataEntityViewField = fields.Select(name => new AxDataEntityViewField
                {
                    Name = name,
                    DataField = name,
                    DataSource = table,
                    AccessModifier = Config.PrivateFields.Contains(name, StringComparer.OrdinalIgnoreCase) ? "Private" : null
                }).ToList()
            };
            // Must match the key name EntityKey built just below.
            entity.PrimaryKey = "EntityKey";
            entity.Keys = new Keys
            {
                AxDataEntityViewKey = new List<AxDataEntityViewKey>
                {
                    new AxDataEntityViewKey { Name = "EntityKey", Fields = new Fields { AxDataEntityViewKeyField = KeyFields(table, fields).Select(f => new AxDataEntityViewKeyField { DataField = f }).ToList() } }
                }
            };
            // Keeps the template's view metadata, such as SourceCode, and replaces only Name and
            // DataSources.
            entity.ViewMetadata = entity.ViewMetadata ?? new ViewMetadata();
            entity.ViewMetadata.Name = "Metadata";
            entity.ViewMetadata.DataSources = new DataSources { AxQuerySimpleRootDataSource = new AxQuerySimpleRootDataSource { Name = table, Table = table } };
            return entity;
        }

        /// <summary>The fields of the table's first key (by KeyNo, in key order), or its first field when no key is known.</summary>
        private List<string> KeyFields(string table, List<string> fields)
        {
            // Included index columns are excluded. For example, rows for KeyNo 2 (sequence 2 B,
            // sequence 1 A) and KeyNo 3 give [A, B]. With no rows the key is the first field, or
            // is empty when there are no fields.
            var keys = (SelectedDWH.DSMetaDataProfiles5 ?? new List<DSMetaDataProfile5>()).Where(k => k.TableName == table && !k.IsIndIncCol).ToList();
            if (keys.Count == 0) return fields.Take(1).ToList();
            int keyNo = keys.Min(k => k.KeyNo);
            return keys.Where(k => k.KeyNo == keyNo).OrderBy(k => k.KeyFieldSequenceNo).Select(k => k.FieldName).ToList();
        }

        /// <summary>Writes an element file under OutPutDir\ModelName\type\ (and to the AOS model folder when one is set); returns its project path.</summary>
        private string Write<T>(string type, string name, T element)
        {
            // The project path uses a backslash, for example AxTable\CustTableStaging. It is
            // returned once, even when the file is written under two roots.
            string include = type + "\\" + name;
            // The first root is OutPutDir\ModelName, for example
            // C:\out\Fin\AxTable\CustTableStaging.xml. The second root,
            // AOSDir\ModelName\ModelName, is used only when AOSDir is set.
            foreach (string root in new[] { Path.Combine(Config.OutPutDir ?? string.Empty, Config.ModelName ?? string.Empty), string.IsNullOrEmpty(Config.AOSDir) ? null : Path.Combine(Config.AOSDir, Config.ModelName ?? string.Empty, Config.ModelName ?? string.Empty) })
            {
                if (root == null) continue;
                string file = Path.Combine(root, type, name + ".xml");
                // Creates any missing folders; this does nothing when they already exist.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                if (Config.DeleteEntityOnCopy && File.Exists(file)) File.Delete(file);
                using (var writer = File.Create(file))
                    new XmlSerializer(typeof(T)).Serialize(writer, element);
            }
            return include;
        }

        /// <summary>Adds the written elements, and their folders, to the model's project file.</summary>
        private void WriteProject(List<string> elements)
        {
            var project = Template<Project>(Config.ProjectTemplateInFileName);
            project.ToolsVersion = project.ToolsVersion ?? "14.0";
            project.DefaultTargets = project.DefaultTargets ?? "Build";
            project.ItemGroup = project.ItemGroup ?? new List<ItemGroup>();
            // Includes already listed in any item group are skipped, so a rerun adds no
            // duplicates. The comparison is case-sensitive.
            var listed = project.ItemGroup.SelectMany(g => g.Content ?? new List<Content>()).Select(c => c.Include).ToList();
            var folders = project.ItemGroup.SelectMany(g => g.Folder ?? new List<Folder>()).Select(f => f.Include).ToList();
            var items = new ItemGroup
            {
                Folder = elements.Select(e => e.Substring(0, e.IndexOf('\\') + 1)).Distinct().Where(f => !folders.Contains(f)).Select(f => new Folder { Include = f }).ToList(),
                Content = elements.Where(e => !listed.Contains(e)).Select(e => new Content { Include = e, SubType = "Content", Name = e.Substring(e.IndexOf('\\') + 1), Link = e }).ToList()
            };
            // A new item group is added only when something new is listed, but the project file is
            // rewritten either way.
            if (items.Folder.Count + items.Content.Count > 0) project.ItemGroup.Add(items);
            // The project goes to OutPutDir\ModelName.rnrproj. If ModelName is null it is named
            // Model.rnrproj, while element files then go straight under OutPutDir.
            string file = Path.Combine(Config.OutPutDir ?? string.Empty, (Config.ModelName ?? "Model") + ".rnrproj");
            // GetFullPath ensures a bare file name still yields a directory, because
            // CreateDirectory throws on an empty path.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            using (var writer = File.Create(file))
                new XmlSerializer(typeof(Project)).Serialize(writer, project);
        }
    }
}
