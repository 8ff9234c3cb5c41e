/*
 * Reads AX 2009 metadata by walking nodes in the AOT tree and calling static X++ methods over one
 * Business Connector session. Client opens that session lazily, and every reader goes through it,
 * so any public method can trigger the logon. Tables and their fields are found by AOT path and
 * then walked through sibling links. Their ids come from tableName2Id, enumName2Id and
 * DictTable.fieldName2Id. Enums are built from DictEnum, and their value names can be swapped for
 * label text from syslabel. The *_Service methods delegate to these readers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AXServerConnector.Model;
using AXServerConnector.Model.BusinessConnector;
using AXServerConnector.Model.Metadata;
using Microsoft.Dynamics.BusinessConnectorNet;
using RenveRex.Utility.ActionResultReporting;

namespace AXServerConnector.AX2009
{
    /// <summary>
    /// Metadata reader for AX 2009 through the .NET Business Connector: tables and fields from
    /// the AOT, enums through DictEnum and labels through syslabel, in one session that Dispose
    /// ends. Dimensions and languages are not read through the Business Connector.
    /// </summary>
    public class AX2009BusinessConnector : AXBusinessConnectorBase
    {
        /// <summary>
        /// Holds the session that every reader shares; it stays null until Client is first read and
        /// becomes null again after Dispose.
        /// </summary>
        private Axapta axClient;

        public AX2009BusinessConnector(AXBusinessConnectorConfig configuration) : base(configuration)
        { }

        #region Connection
        /// <summary>Opens the session on first use; a failed logon surfaces as AxaptaException.</summary>
        private Axapta Client
        {
            get
            {
                if (axClient == null)
                {
                    var client = new Axapta();
                    // A blank user name or an empty password selects the plain Logon, so "bob"
                    // with password "" logs on without credentials; a password made only of spaces
                    // still counts as present and selects LogonAs.
                    if (string.IsNullOrWhiteSpace(configuration.UserName) || string.IsNullOrEmpty(configuration.Password))
                        client.Logon(null, null, configuration.Address, configuration.AXBCLocalConfiguration);
                    else
                        client.LogonAs(configuration.UserName, configuration.Domain, new NetworkCredential(configuration.UserName, configuration.Password, configuration.Domain), null, null, configuration.Address, configuration.AXBCLocalConfiguration);
                    // The field is assigned only after the logon call returns, so a failed logon
                    // leaves it null and the next read of Client tries again.
                    axClient = client;
                }
                return axClient;
            }
        }

        public override void Dispose()
        {
            if (axClient != null)
            {
                // Logoff runs before Dispose, and clearing the field lets a later call on this
                // instance log on afresh.
                axClient.Logoff();
                axClient.Dispose();
                axClient = null;
            }
        }

        public override ConnectionTestResult CanConnectToService()
        {
            try
            {
                // Reading Client is the whole test: it logs on if there is no session yet, and it
                // contacts nothing when a session already exists.
                var client = Client;
                return new ConnectionTestResult(true) { Target = "AX 2009 Business Connector" };
            }
            catch (Exception ex)
            {
                return new ConnectionTestResult(false, "AX 2009 Business Connector", ex);
            }
        }

        /// <summary>
        /// Metadata is read over the same session, so the test is the same.
        /// </summary>
        public override ConnectionTestResult CanConnectToMetaDataService()
        {
            return CanConnectToService();
        }
        #endregion

        private Axapta2009ObjectWrapper FindNode(string path)
        {
            // A null result from findNode becomes a null wrapper, and callers take that to mean
            // the path is not in the AOT.
            var node = Client.CallStaticClassMethod("TreeNode", "findNode", path);
            return node == null ? null : new Axapta2009ObjectWrapper(node);
        }

        private static IEnumerable<IAxaptaObjectWrapper> Children(IAxaptaObjectWrapper node)
        {
            // The children are yielded lazily, from the first child through the next siblings, and
            // the walk stops when a returned wrapper holds no object.
            for (var child = node.GetFirstChild(); child.ObjectValue != null; child = child.GetNextSibling())
                yield return child;
        }

        #region Tables
        public override List<string> GetAllAXTableNames()
        {
            var tables = FindNode("\\Data Dictionary\\Tables");
            // If the Tables node is missing, the result is an empty list rather than null.
            if (tables == null)
                return new List<string>();
            return Children(tables).Select(t => t.GetPropertyValue("Name").ToString()).ToList();
        }

        /// <summary>Tables not found in the AOT are left out of the result.</summary>
        public override List<STableMetadata> GetTablesMetadata(IEnumerable<string> tableNames)
        {
            var tables = new List<STableMetadata>();
            foreach (string tableName in tableNames)
            {
                var table = FindNode(string.Format("\\Data Dictionary\\Tables\\{0}", tableName));
                if (table == null)
                    continue;
                // The numeric id from tableName2Id seeds a DictTable, which later maps each field
                // name to its field id.
                int tableId = (int)Client.CallStaticClassMethod("Global", "tableName2Id", tableName);
                AxaptaObject dictTable = Client.CreateAxaptaObject("DictTable", tableId);
                var tableMetadata = new STableMetadata { ID = tableId, Name = tableName, LabelId = table.GetPropertyValue("Label").ToString() };
                // The table node's Fields child is the parent whose child nodes are the field
                // definitions.
                foreach (var field in Children(table.Call("AOTfindChild", "Fields")))
                {
                    string name = field.GetPropertyValue("Name").ToString();
                    string type = field.GetPropertyValue("Type").ToString();
                    ESFieldType fieldType;
                    // The result of TryParse is ignored and the parse is case-insensitive: "enum"
                    // yields Enum, while an unrecognised type leaves fieldType at the enum's
                    // default value.
                    Enum.TryParse(type, true, out fieldType);
                    // -1 means the field has no enum; it stays -1 for non-enum fields and for enum
                    // fields without an EnumType value, and GetAxEnums(tables) filters these out.
                    int enumId = -1;
                    if (fieldType == ESFieldType.Enum && field.GetPropertyValue("EnumType") != null)
                        enumId = (int)Client.CallStaticClassMethod("Global", "enumName2Id", field.GetPropertyValue("EnumType"));
                    tableMetadata.Fields.Add(new SFieldMetadata
                    {
                        FieldID = (int)dictTable.Call("fieldName2Id", name),
                        TableID = tableId,
                        Name = name,
                        DataTypeName = type,
                        IsMandatory = field.GetPropertyValue("Mandatory").ToString() == "Yes",
                        IsVisible = field.GetPropertyValue("Visible").ToString() == "Yes",
                        LabelId = field.GetPropertyValue("Label").ToString(),
                        FieldType = fieldType,
                        EnumID = enumId
                    });
                }
                tables.Add(tableMetadata);
            }
            return tables;
        }

        public override List<STableMetadata> GetTableMetadataByName_Service(List<string> tableNames)
        {
            return GetTablesMetadata(tableNames);
        }

        public override Task<bool> GetTableMetadataByNameOptimized(List<string> tableNames)
        {
            // Completes at once with false, without reading anything.
            return Task.FromResult(false);
        }
        #endregion

        #region Enums
        private AXEnum GetEnum(int enumId, string languageISO)
        {
            AxaptaObject dictEnum = Client.CreateAxaptaObject("DictEnum", enumId);
            var axEnum = new AXEnum { Id = enumId, Name = dictEnum.Call("name").ToString(), LabelID = (string)dictEnum.Call("label") };
            // values() gives the count of entries, and each index from 0 to count-1 is mapped
            // through index2Value to its stored integer, which need not equal the index.
            int count = (int)dictEnum.Call("values");
            for (int i = 0; i < count; i++)
            {
                var value = default(SAXEnumValue);
                value.IntValue = (int)dictEnum.Call("index2Value", i);
                value.LabelId = (string)dictEnum.Call("index2LabelId", i);
                // A null language or an empty label id keeps the AOT symbol name; otherwise the
                // label text in that language is used, so GetAxEnums (null) gives symbol names and
                // GetEnumMetadataByName_Service gives translated ones.
                value.Name = languageISO == null || string.IsNullOrEmpty(value.LabelId)
                    ? (string)dictEnum.Call("index2Name", i)
                    : Client.CallStaticClassMethod("syslabel", "labelId2String2", value.LabelId, languageISO).ToString();
                axEnum.EnumEntries.Add(value);
            }
            return axEnum;
        }

        public override IEnumerable<AXEnum> GetAxEnums()
        {
            var enums = FindNode("\\Data Dictionary\\Base Enums");
            if (enums == null)
                return new List<AXEnum>();
            // Each Base Enums child node is resolved by name to an id and then read in full, which
            // makes several server calls per enum value.
            return Children(enums).Select(e => GetEnum((int)Client.CallStaticClassMethod("Global", "enumName2Id", e.GetPropertyValue("Name")), null)).ToList();
        }

        public override Dictionary<int, AXEnum> GetAxEnums(IEnumerable<STableMetadata> arg_sTables)
        {
            // Distinct ids mean each enum is read once even when many fields share it, and the
            // dictionary is keyed by enum id.
            return arg_sTables.SelectMany(t => t.Fields).Where(f => f.FieldType == ESFieldType.Enum && f.EnumID != -1)
                .Select(f => f.EnumID).Distinct().ToDictionary(id => id, id => GetEnum(id, null));
        }

        public override List<string> GetEnumNames_Service(List<string> except)
        {
            // A null except list counts as empty; Except also collapses duplicate names and
            // compares them case-sensitively.
            return GetAxEnums().Select(e => e.Name).Except(except ?? new List<string>()).ToList();
        }

        /// <summary>The enums are read by their Id, their values' names as label text in lang.</summary>
        public override List<AXEnum> GetEnumMetadataByName_Service(List<AXEnum> AXEnum, string lang)
        {
            return AXEnum.Select(e => e.Id).Distinct().Select(id => GetEnum(id, lang)).ToList();
        }
        #endregion

        #region Labels, languages, dimensions
        public override List<SLabelMetadata> GetLabelMetadataForLanguageByIDList(string languageISO, List<string> labelIds)
        {
            // One syslabel call is made per id, and results keep the input order; a repeated id
            // gives a repeated entry.
            return labelIds.Select(id => new SLabelMetadata
            {
                ISOLang = languageISO,
                LabelId = id,
                LabelString = Client.CallStaticClassMethod("syslabel", "labelId2String2", id, languageISO).ToString()
            }).ToList();
        }

        public override object GetLabelMetadataForLanguageById_Service(string languageID, List<string> fieldid)
        {
            return GetLabelMetadataForLanguageByIDList(languageID, fieldid);
        }

        public override List<SLangDesc> GetLanguages_Service()
        {
            // Languages are not read here, so the list is always empty.
            return new List<SLangDesc>();
        }

        public override IEnumerable<AXDimension> GetAxDimensions(string companyName, string partitionKey)
        {
            // Callers receive null, not an empty sequence.
            return null;
        }
        #endregion
    }
}
