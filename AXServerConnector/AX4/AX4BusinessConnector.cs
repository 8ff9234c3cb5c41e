/*
 * Reads metadata from an AX 4 server through the Business Connector: dimension, base-enum and
 * table names from the Application Object Tree, table and field details, enum values and label
 * texts. Methods that open a session call ConnectToBusinessConnector, which closes and replaces
 * the shared axClient. GetAxEnums with a table list and GetLabelMetadataForLanguageByIDList open
 * no session and reuse whatever one is open, so a connecting call has to come first. Tree walks
 * wrap nodes in Axapta4ObjectWrapper and step with GetFirstChild and GetNextSibling until a node's
 * value is null. The connection tests and the service methods return fixed results without
 * contacting the server.
 */
using RenveRex.Utility.ActionResultReporting;
using Microsoft.Dynamics;
using Microsoft.Dynamics.BusinessConnectorNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using AXServerConnector.Model.BusinessConnector;
using AXServerConnector.Model;

namespace AXServerConnector.AX4
{
    public class AX4BusinessConnector : AXBusinessConnectorBase
    {
        /// <summary>
        /// The one session shared by every method on this instance. Each connecting call closes and
        /// replaces it, so overlapping calls on one instance would share and swap out the same
        /// session.
        /// </summary>
        private Axapta axClient;

        /// <summary>
        /// Completes with false and makes no call to the server.
        /// </summary>
        public override async System.Threading.Tasks.Task<bool> GetTableMetadataByNameOptimized(List<string> tableNames)
        {
            return false;
        }


        public AX4BusinessConnector(AXBusinessConnectorConfig configuration) : base(configuration)
        {
            
        }

        #region Connection Methods
        /// <summary>
        /// Logs off before disposing so the server-side session ends before the local client is
        /// released. axClient is set back to null afterwards.
        /// </summary>
        protected void CloseConnection()
        {
            if (axClient != null)
            {
                axClient.Logoff();
                axClient.Dispose();
                axClient = null;
            }
        }

        /// <summary>
        /// Reports failure without attempting any connection, so callers see this AX version as
        /// unavailable.
        /// </summary>
        public override ConnectionTestResult CanConnectToService()
        {
            return new ConnectionTestResult(false) { Target = "AX4 Business Connector", Error = "This AX version is no longer supported." };
        }

        public override ConnectionTestResult CanConnectToMetaDataService()
        {
            return new ConnectionTestResult(false) { Target = "AX4 Metadata Connector", Error = "This AX version is no longer supported." };
        }

        /// <summary>
        /// Closes any earlier session before replacing axClient. An empty user name or zero-length
        /// password selects the integrated logon; otherwise explicit credentials are used. Failures
        /// surface as AxaptaException, and the method never returns false.
        /// </summary>
        protected bool ConnectToBusinessConnector(string company)
        {
            try
            {
                CloseConnection();
                axClient = new Axapta();
                // Password.Length is read directly, so configuration.Password has to be non-null
                // when the user name is set.
                if (string.IsNullOrWhiteSpace(configuration.UserName) || configuration.Password.Length == 0)
                {
                    // One logon, to the given company, server address and local configuration.
                    axClient.Logon(company, null, configuration.Address, configuration.AXBCLocalConfiguration);
                }
                else
                {
                    NetworkCredential credentials = new NetworkCredential(configuration.UserName, configuration.Password, configuration.Domain);
                    axClient.LogonAs(null, null, credentials, company, null, configuration.Address, configuration.AXBCLocalConfiguration);
                }
                return true;
            }
            catch (AxaptaException exc)
            {
                throw exc;
            }
        }

        #endregion

        #region Metadata queries
        /// <summary>
        /// Reads the node's Label property, which holds a label ID rather than text, and resolves
        /// it to text through the syslabel class's labelId2String method on the server.
        /// </summary>
        private string GetLabelString(IAxaptaObjectWrapper axaptaObject)
        {

            var labelProperty = axaptaObject.GetPropertyValue("Label");
            return axClient.CallStaticClassMethod("syslabel", "labelId2String", labelProperty).ToString();
        }

        /// <summary>
        /// Walks the Dimension extended data type: the type's own label, then the label of every
        /// child of its first child node. The list is returned once a session has been opened.
        /// </summary>
        public override IEnumerable<AXDimension> GetAxDimensions(string companyName, string partitionKey)
        {
            if (ConnectToBusinessConnector(companyName))
            {
                var AXDimensions = new List<AXDimension>();
                // With an AOT path, findNode returns the node object, or null when nothing exists
                // at that path; the null check below covers that case.
                var dimensionTypeNode = axClient.CallStaticClassMethod("TreeNode", "findNode", "\\Data Dictionary\\Extended Data Types\\Dimension");
                if (dimensionTypeNode != null)
                {
                    var translatedValue = new Axapta4ObjectWrapper(dimensionTypeNode as AxaptaObject);
                    string labelValue = GetLabelString(translatedValue);
                    AXDimension dim = new AXDimension(labelValue.ToString());
                    AXDimensions.Add(dim);
                    // Only the first child's children are read as individual dimensions. Any
                    // further children of the type node are not visited.
                    var GroupDimNode = translatedValue.GetFirstChild();
                    if (GroupDimNode != null)
                    {
                        var IndividualDimNode = GroupDimNode.GetFirstChild();
                        if (IndividualDimNode != null)
                        {
                            labelValue = GetLabelString(IndividualDimNode);
                            dim = new AXDimension(labelValue.ToString());
                            AXDimensions.Add(dim);

                            var NextSibling = IndividualDimNode.GetNextSibling();
                            // The walk ends when a sibling wrapper holds null, which marks the end
                            // of the AOT child list.
                            for (var child = NextSibling; child != null && child.ObjectValue != null; child = child.GetNextSibling())
                            {
                                labelValue = GetLabelString(child);
                                dim = new AXDimension(labelValue.ToString());
                                AXDimensions.Add(dim);
                            }
                        }
                    }
                }
                return AXDimensions;
            }

            return null;
        }


        /// <summary>
        /// Lists every base enum under the Base Enums node with its name and resolved label text.
        /// The session is opened with a null company.
        /// </summary>
        public override IEnumerable<Model.Metadata.AXEnum> GetAxEnums()
        {
            var AXEnums = new List<Model.Metadata.AXEnum>();
            if (ConnectToBusinessConnector(null))
            {
                var baseEnumsNode = axClient.CallStaticClassMethod("TreeNode", "findNode", "\\Data Dictionary\\Base Enums");
                if (baseEnumsNode != null)
                {

                    var translatedValue = new Axapta4ObjectWrapper(baseEnumsNode as AxaptaObject);
                    // The first child is read before the loop because the loop starts from that
                    // child's next sibling.
                    IAxaptaObjectWrapper firstChild = translatedValue.GetFirstChild();
                    var nameProperty = firstChild.GetPropertyValue("Name");
                    string labelValue = GetLabelString(firstChild);
                    Model.Metadata.AXEnum enumMetadata = new Model.Metadata.AXEnum();
                    enumMetadata.Name = nameProperty.ToString();
                    enumMetadata.LabelString = labelValue.ToString();
                    AXEnums.Add(enumMetadata);
                    var nextSibling = firstChild.GetNextSibling();
                    for (var child = nextSibling; child != null && child.ObjectValue != null; child = child.GetNextSibling())
                    {
                        nameProperty = child.GetPropertyValue("Name");
                        labelValue = GetLabelString(child);
                        enumMetadata = new Model.Metadata.AXEnum();
                        enumMetadata.Name = nameProperty.ToString();
                        enumMetadata.LabelString = labelValue.ToString();
                        AXEnums.Add(enumMetadata);
                    }
                }
            }
            return AXEnums;
        }

        /// <summary>
        /// Builds a translation options template marked with source version "4.0" and an empty
        /// table list.
        /// </summary>
        protected override RenveRex.Model.Modules.Translations.TranslationOptions CreateTranslationOptionsFile()
        {
            RenveRex.Model.Modules.Translations.TranslationOptions transObjTemplate = new RenveRex.Model.Modules.Translations.TranslationOptions();
            transObjTemplate.LanvoTorSourceVersion = "4.0";
            transObjTemplate.Tables = new List<RenveRex.Model.Modules.Translations.TranslationOptionTable>();
            return transObjTemplate;
        }

        /// <summary>
        /// Collects the name of each child of the Tables node, in AOT order. Logging runs only when
        /// m_logger is set and does not change the result.
        /// </summary>
        public override List<string> GetAllAXTableNames()
        {
            List<string> axDictTableNames = new List<string>();

            if (m_logger != null)
                m_logger.LogInfo("INFO_200", "Fetching table names from AOT..");
            if (ConnectToBusinessConnector(null))
            {

                var axTablesNode = axClient.CallStaticClassMethod("TreeNode", "findNode", "\\Data Dictionary\\Tables");
                if (axTablesNode != null)
                {
                    var tableListNode = new Axapta4ObjectWrapper(axTablesNode as AxaptaObject);
                    if (m_logger != null)
                    {
                        // AOTchildNodeCount returns a primitive, so its number is read from the
                        // wrapper's ObjectValue.
                        var tableCount = tableListNode.Call("AOTchildNodeCount");
                        m_logger.LogInfo("INFO_200", string.Format("Total table count:{0}", tableCount.ObjectValue));
                    }
                    var firstChild = tableListNode.GetFirstChild();
                    var nameProperty = firstChild.GetPropertyValue("Name");
                    axDictTableNames.Add(nameProperty.ToString());
                    var tableProps = firstChild.Call("AOTgetProperties");
                    var nextSibling = firstChild.GetNextSibling();
                    // tableIndex counts only the siblings after the first table, so it matches
                    // each name's position in axDictTableNames. For example, the first sibling is
                    // logged at index 1 and sits at list index 1, because the first table is at 0.
                    int tableIndex = 0;
                    for (var child = nextSibling; child != null && child.ObjectValue != null; child = child.GetNextSibling())
                    {
                        nameProperty = child.GetPropertyValue("Name");
                        axDictTableNames.Add(nameProperty.ToString());
                        tableIndex++;
                        if (m_logger != null)
                        {
                            var tableCount = tableListNode.Call("AOTchildNodeCount");
                            m_logger.LogInfo("INFO_200", string.Format("Registered new table:'{0}' at index: {1}", nameProperty.ToString(), tableIndex));
                        }
                    }
                }
            }
            return axDictTableNames;
        }

        #region Table meta
        /// <summary>
        /// Looks up each requested table by its full AOT path. Names with no node are skipped, so
        /// the result can be shorter than tableNames, but it keeps their order.
        /// </summary>
        public override List<Model.Metadata.STableMetadata> GetTablesMetadata(IEnumerable<string> tableNames)
        {
            var Tables = new List<Model.Metadata.STableMetadata>();
            if (ConnectToBusinessConnector(null))
            {
                foreach (string tableName in tableNames)
                {


                    var axTablesNode = axClient.CallStaticClassMethod("TreeNode", "findNode", string.Format("\\Data Dictionary\\Tables\\{0}", tableName));
                    if (axTablesNode != null)
                    {
                        var table = new Axapta4ObjectWrapper(axTablesNode as AxaptaObject);
                        var name = table.GetPropertyValue("Name");
                        // The ID comes from tableName2Id applied to the node's Name. It serves
                        // both as the result's ID and as the argument for DictTable, which later
                        // resolves the field IDs.
                        var tableId = axClient.CallStaticClassMethod("Global", "tableName2Id", name);
                        AxaptaObject dictTable = axClient.CreateAxaptaObject("DictTable", tableId);
                        // LabelId stores the raw label ID, not the resolved text.
                        var labelId = (table.GetPropertyValue("Label")).ToString();
                        var labelValue = GetLabelString(table);
                        string axLabel = labelValue.ToString();
                        // This is an unboxing cast, so tableId has to come back as a boxed int or
                        // the cast throws InvalidCastException.
                        int axIndex = (int)tableId;
                        string axName = dictTable.Call("name").ToString();
                        Model.Metadata.STableMetadata axTableMetadata = new Model.Metadata.STableMetadata
                        {
                            ID = axIndex,
                            Name = axName,
                            LabelId = labelId
                        };

                        // The Fields child holds one node per field, and the loop walks them until
                        // a sibling holds null.
                        var fields = table.Call("AOTfindChild", "Fields");
                        for (var field = fields.GetFirstChild(); field.ObjectValue != null; field = field.GetNextSibling())
                        {
                            var fieldName = (field.GetPropertyValue("Name")).ToString();
                            int fieldIndex = (int)dictTable.Call("fieldName2Id", fieldName);
                            // Mandatory and Visible arrive as property text and become true only
                            // for the exact string "Yes"; any other text gives false.
                            var mandatory = (field.GetPropertyValue("Mandatory")).ToString();
                            var axtype = (field.GetPropertyValue("Type")).ToString();
                            var visible = (field.GetPropertyValue("Visible")).ToString();
                            var fieldLabel = (field.GetPropertyValue("Label")).ToString();
                            
                            // A value of -1 means no enum. It remains for non-enum fields and
                            // whenever enumName2Id returns null.
                            int axEnumId = -1;
                            var axfType = this.TranslateStringFieldTypeToEnumValue(axtype);
                            if(axfType == Model.Metadata.ESFieldType.Enum){
                                var enumType = field.GetPropertyValue("EnumType");
                                if(enumType != null){
                                    var axEnumIndex = axClient.CallStaticClassMethod("Global", "enumName2Id", enumType);
                                    if (axEnumIndex != null)
                                    {
                                        axEnumId = (int)axEnumIndex;
                                    }
                                }
                            }
                            Model.Metadata.SFieldMetadata axFMetadata = new Model.Metadata.SFieldMetadata
                            {
                                FieldID = fieldIndex,
                                Name = fieldName,
                                DataTypeName = axtype,
                                IsMandatory = mandatory == "Yes",
                                IsVisible = visible == "Yes",
                                LabelId = fieldLabel,
                                FieldType = axfType,
                                EnumID = axEnumId
                            };
                            axTableMetadata.Fields.Add(axFMetadata);
                        }
                        Tables.Add(axTableMetadata);

                    }


                }
            }
            return Tables;
        }



        /// <summary>
        /// Maps the AOT Type text to ESFieldType by a case-insensitive name match. When the parse
        /// fails, TryParse sets value to default(ESFieldType), so an unknown type name yields the
        /// enum's zero value.
        /// </summary>
        private Model.Metadata.ESFieldType TranslateStringFieldTypeToEnumValue(string fieldtype)
        {
            Model.Metadata.ESFieldType value = (Model.Metadata.ESFieldType)100;
            bool successfulSerialization = Enum.TryParse<Model.Metadata.ESFieldType>(fieldtype, ignoreCase:true, out value);
            return value;
        }
        #endregion

        #region Enum Meta
        /// <summary>
        /// Builds one AXEnum for each distinct enum ID referenced by Enum fields of the given
        /// tables, keyed by that ID. It uses axClient as left by the last connecting call, such as
        /// GetTablesMetadata, and opens no session itself.
        /// </summary>
        public override Dictionary<int, Model.Metadata.AXEnum> GetAxEnums(IEnumerable<Model.Metadata.STableMetadata> arg_sTables)
        {
            Dictionary<int, Model.Metadata.AXEnum> EnumDict = new Dictionary<int, Model.Metadata.AXEnum>();
            var referencedEnums = new List<int>();
            foreach (var sTable in arg_sTables)
            {
                foreach (var sField in sTable.Fields)
                {
                    if (sField.FieldType == Model.Metadata.ESFieldType.Enum)
                        referencedEnums.Add(sField.EnumID);
                }
            }
            // Distinct keeps each ID once, so EnumDict.Add below never meets a duplicate key. For
            // example, fields with IDs 5, 7 and 5 give entries 5 and 7.
            var distinctEnumIndices = referencedEnums.Distinct().ToList();
            var AXEnumMetadatas = new List<Model.Metadata.AXEnum>();
            foreach (var eid in distinctEnumIndices)
            {
                var de = axClient.CreateAxaptaObject("DictEnum", eid);
                var name = de.Call("name");
                var label = (string)de.Call("label");
                // values returns the number of enum elements. The loop below reads them by
                // position, from 0 to count-1, through the index2 methods.
                int count = (int)de.Call("values");
                Model.Metadata.AXEnum axe = new Model.Metadata.AXEnum()
                {
                    Name = name.ToString(),
                    LabelID = label.ToString(),
                    Id = eid
                };
                for(int i = 0; i < count; i++)
                {
                    Model.Metadata.SAXEnumValue axv = default(Model.Metadata.SAXEnumValue);
                    axv.IntValue = (int)de.Call("index2Value", i);
                    axv.LabelId = (string)de.Call("index2LabelId", i);
                    axv.Name = (string)de.Call("index2Name", i);
                    axe.EnumEntries.Add(axv);
                }
                EnumDict.Add(eid, axe);

            }
            return EnumDict;
        }
        #endregion


        #region Label Meta
        /// <summary>
        /// Resolves each label ID to text for languageISO through syslabel's labelId2String2, with
        /// one server call per ID. Input order and duplicates are kept, and the current axClient
        /// session is used without connecting.
        /// </summary>
        public override List<Model.Metadata.SLabelMetadata> GetLabelMetadataForLanguageByIDList(string languageISO, List<string> labelIds)
        {
            List<Model.Metadata.SLabelMetadata> labelMetaData = new List<Model.Metadata.SLabelMetadata>();
            foreach (string lid in labelIds)
            {
                Model.Metadata.SLabelMetadata labelMetadata = new Model.Metadata.SLabelMetadata();
                labelMetadata.ISOLang = languageISO;
                labelMetadata.LabelId = lid;
                var labelValue = (axClient.CallStaticClassMethod("syslabel", "labelId2String2", lid, languageISO)).ToString();
                labelMetadata.LabelString = labelValue;
                labelMetaData.Add(labelMetadata);


            }
            return labelMetaData;
        }

        #endregion
        #endregion

        #region SOAP Service API Mocks
        /// <summary>
        /// None of these service methods calls the server; each returns an empty list or a new bare
        /// object.
        /// </summary>
        public override object GetLabelMetadataForLanguageById_Service(string languageID, List<string> fieldid)
        {
            return new object();
        }
        public override List<Model.Metadata.STableMetadata> GetTableMetadataByName_Service(List<string> tableNames)
        {

            return new List<Model.Metadata.STableMetadata>();
        }
        public override List<string> GetEnumNames_Service(List<string> except)
        {

            return new List<string>();
        }
        public override List<Model.Metadata.AXEnum> GetEnumMetadataByName_Service(List<Model.Metadata.AXEnum> AXEnum, string lang)
        {
            return new List<Model.Metadata.AXEnum>();
        }
        public override List<Model.Metadata.SLangDesc> GetLanguages_Service()
        {
            return new List<Model.Metadata.SLangDesc>();
        }

        #endregion
    }
}
