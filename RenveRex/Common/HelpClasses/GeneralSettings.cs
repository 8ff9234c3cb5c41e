/*
 * Stores a documentation path for each instance name in a JSON file named after the current
 * Windows user, resolved against the working directory. Config reads and caches the file on first
 * use, but returns null whenever the file is absent. SaveDocPath adds or updates an entry and
 * rewrites the whole file.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RenveRex.Common.HelpClasses
{
    public class GeneralSettings
    {
        private static GeneralSettingsModel _config;

        private static string SettingsFileName
        {
            get { return string.Format("generalSettings_{0}.json", System.Environment.UserName); }
        }

        private static GeneralSettingsModel Config
        {
            get
            {
                // The existence check comes before the cache, so once the file is deleted Config
                // returns null even after it was loaded.
                if (!File.Exists(SettingsFileName)) return null;
                else if (_config != null) return _config;

                _config = JsonConvert.DeserializeObject<GeneralSettingsModel>(File.ReadAllText(SettingsFileName));
                return _config;
            }
        }

        public static string GetDocPath(string InstanceName)
        {
            if (Config == null) return string.Empty;

            InstanceDocumentation instanceDoc = Config.InstanceDocs.FirstOrDefault(x => x.InstanceName == InstanceName);

            if (instanceDoc == null) return string.Empty;
            else
                return instanceDoc.DocPath;
        }

        public static void SaveDocPath(string InstanceName, string path)
        {
            GeneralSettingsModel generalSettingsModel = null;

            // With no file yet, a new model holding only this entry is written. It is not cached,
            // so the next Config read loads it from disk.
            if (Config == null)
            {
                List<InstanceDocumentation> instancesDoc = new List<InstanceDocumentation>();
                instancesDoc.Add(new InstanceDocumentation(InstanceName, path));

                generalSettingsModel = new GeneralSettingsModel(instancesDoc);
            }
            else
            {
                InstanceDocumentation instanceDoc = Config.InstanceDocs.FirstOrDefault(x => x.InstanceName == InstanceName);

                // Otherwise the cached model is changed in place, so readers see the new path even
                // before it is written.
                if (instanceDoc == null)
                    Config.InstanceDocs.Add(new InstanceDocumentation(InstanceName, path));
                else
                    instanceDoc.DocPath = path;

                generalSettingsModel = Config;
            }
            SaveConfig(generalSettingsModel);
        }
        
        private static void SaveConfig(GeneralSettingsModel settingsJson)
        {
            File.WriteAllText(SettingsFileName, JsonConvert.SerializeObject(settingsJson));
        }
    }
}
