/*
 * Gives the shape of the per-user settings JSON: a list of instance-name and documentation-path
 * pairs, which GeneralSettings looks up by exact, case-sensitive instance name.
 */
using System.Collections.Generic;

namespace RenveRex.Common.HelpClasses
{
    public class GeneralSettingsModel
    {
        public List<InstanceDocumentation> InstanceDocs { get; set; }

        public GeneralSettingsModel(List<InstanceDocumentation> InstanceDocs)
        {
            this.InstanceDocs = InstanceDocs;
        }
    }

    public class InstanceDocumentation
    {
        public string InstanceName { get; set; }

        public string DocPath { get; set; }

        public InstanceDocumentation(string InstanceName, string DocPath)
        {
            this.DocPath = DocPath;
            this.InstanceName = InstanceName;
        }
    }
}
