/*
 * Newtonsoft.Json maps an OData response onto these classes: the outer object holds the context
 * string and a list of entries, each giving a package's ids, display name, publisher, four-part
 * version and install state.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenveRex.ADF.Model.Helpers.DB
{
    public class oDataExtensions
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        /// <summary>
        /// With no attribute, this binds to the JSON "value" key by property name.
        /// </summary>
        public List<ValueExtensions> value { get; set; }
    }

    public class ValueExtensions
    {
        [JsonProperty("@odata.etag")]
        public string OdataEtag { get; set; }
        public string packageId { get; set; }
        public string id { get; set; }
        public string displayName { get; set; }
        public string publisher { get; set; }
        public int versionMajor { get; set; }
        public int versionMinor { get; set; }
        public int versionBuild { get; set; }
        public int versionRevision { get; set; }
        public bool isInstalled { get; set; }
        public string publishedAs { get; set; }
    }

}
