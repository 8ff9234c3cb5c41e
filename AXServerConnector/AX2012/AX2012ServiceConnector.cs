/*
 * Reads table, enum, label and language metadata and financial dimensions from the AOS through WCF
 * clients that are created for each call. CreateBinding supplies one net.tcp binding, and
 * GetEndpointAddress supplies the endpoint for each service. Each call is handed to the base
 * CallClient together with an operation name. Metadata calls go through CallMetadataService.
 * Dimension calls build their own clients and send a CallContext that carries the company and
 * partition. Service DTOs are turned into model types by DtoObjectMapper, and both id-based enum
 * lookups share GetEnums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using AXServerConnector.AX2012.AX2012DimensionServices;
using AXServerConnector.AX2012.AX2012MetadataService;
using AXServerConnector.Model;
using AXServerConnector.Model.Metadata;
using AXServerConnector.Model.Services;
using RenveRex.Utility.ActionResultReporting;
using RenveRex.Utility.LoggerService;

namespace AXServerConnector.AX2012
{
    /// <summary>
    /// Reads metadata through the AX 2012 metadata service and financial dimensions through the
    /// dimension services (AIF, net.tcp) of the configured AOS.
    /// </summary>
    public class AX2012ServiceConnector : AXServicesConnectorBase
    {
        public AX2012ServiceConnector(AXServicesConfig configuration, ILoggerService logger) : base(configuration, logger)
        { }

        protected override Binding CreateBinding()
        {
            // Uses transport security over net.tcp. The message size and reader quotas are raised
            // to int.MaxValue so that large replies, such as metadata for many tables or enums,
            // are not rejected by the default WCF limits.
            var binding = new NetTcpBinding(SecurityMode.Transport) { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            return binding;
        }

        /// <summary>
        /// Builds a new client and binding on every call and gives CallClient the operation name
        /// plus a closure over that client.
        /// </summary>
        protected T CallMetadataService<T>(string operation, Func<AxMetadataServiceClient, T> call)
        {
            var client = new AxMetadataServiceClient(CreateBinding(), GetEndpointAddress(MetadataServiceName));
            return CallClient(client, operation, () => call(client));
        }

        /// <summary>
        /// Sets only Company and PartitionKey, so the Language member of the context stays null.
        /// </summary>
        protected CallContext GetCallContext(string companyName, string partitionKey)
        {
            return new CallContext { Company = companyName, PartitionKey = partitionKey };
        }


        #region Tables
        public override List<string> GetAllAXTableNames()
        {
            return CallMetadataService("GetTableNames", c => c.GetTableNames());
        }

        public override List<STableMetadata> GetTableMetadataByName_Service(List<string> tableNames)
        {
            var mapper = new DtoObjectMapper();
            // The service tables are mapped in the order the service returns them.
            var srvTables = CallMetadataService("GetTableMetadataByName", c => c.GetTableMetadataByName(tableNames));
            var tables = new List<STableMetadata>();
            foreach (var srvTable in srvTables)
            {
                var table = mapper.GetTableMetaData(srvTable);
                // Fields, indices and relationships are mapped one by one into the mapped table. A
                // null collection from the service counts as empty.
                foreach (var srvField in srvTable.Fields ?? new List<DataFieldMetadata>())
                    table.Fields.Add(mapper.GetFieldMetadata(srvField));
                foreach (var srvIndex in srvTable.Indices ?? new List<IndexMetadata>())
                    table.Indices.Add(mapper.GetIndic(srvIndex));
                foreach (var srvRelation in srvTable.TableRelationships ?? new List<TableRelationshipMetadata>())
                    table.TableRelationships.Add(mapper.GetTableRelations(srvRelation));
                tables.Add(table);
            }
            return tables;
        }


        #endregion

        #region Enums
        public override List<string> GetEnumNames_Service(List<string> except)
        {
            // Except also removes duplicates, and a null list removes nothing. For example, names
            // [A, B, A] except [B] gives [A].
            return CallMetadataService("GetEnumNames", c => c.GetEnumNames()).Except(except ?? new List<string>()).ToList();
        }

        public override IEnumerable<AXEnum> GetAxEnums()
        {
            // Makes two round trips, first for the names and then for their metadata. No label
            // text is resolved here.
            var names = CallMetadataService("GetEnumNames", c => c.GetEnumNames());
            return CallMetadataService("GetEnumMetadataByName", c => c.GetEnumMetadataByName(names)).Select(e => DtoObjectMapper.GetEnum(e)).ToList();
        }

        public override Dictionary<int, AXEnum> GetAxEnums(IEnumerable<STableMetadata> arg_sTables)
        {
            // Only fields of type Enum contribute ids, and each id is kept once. ToDictionary
            // throws if the service returns two enums with the same Id. A null language skips
            // label lookup.
            var enumIds = arg_sTables.SelectMany(t => t.Fields).Where(f => f.FieldType == ESFieldType.Enum).Select(f => f.EnumID).Distinct().ToList();
            return GetEnums(enumIds, null).ToDictionary(e => e.Id);
        }

        /// <summary>
        /// The enums are looked up by their Id; their values' names come back as label text in
        /// lang where the value has a label.
        /// </summary>
        public override List<AXEnum> GetEnumMetadataByName_Service(List<AXEnum> AXEnum, string lang)
        {
            // Only the Ids of the passed enums are used, and their other contents are replaced by
            // fresh service data.
            return GetEnums(AXEnum.Select(e => e.Id).Distinct().ToList(), lang);
        }

        /// <summary>
        /// Fetches the enums by id. When lang is given, it resolves every label id they use in a
        /// single call and puts the label text in place of the names. With lang null the label map
        /// stays empty, so the service names are kept.
        /// </summary>
        private List<AXEnum> GetEnums(List<int> enumIds, string lang)
        {
            var srvEnums = CallMetadataService("GetEnumMetadataById", c => c.GetEnumMetadataById(enumIds));
            var labels = new Dictionary<string, string>();
            if (lang != null)
            {
                // Collects the label ids of the enums and of their entries, dropping empty ids and
                // duplicates so that one request covers them all.
                var labelIds = srvEnums.Select(e => e.LabelId).Concat(srvEnums.SelectMany(e => e.Entries ?? new List<EnumEntryMetadata>()).Select(v => v.LabelId))
                    .Where(l => !string.IsNullOrEmpty(l)).Distinct().ToList();
                // If the service returns the same label id twice, the later text wins.
                foreach (var label in CallMetadataService("GetLabelMetadataForLanguageById", c => c.GetLabelMetadataForLanguageById(lang, labelIds)))
                    labels[label.LabelId] = label.LabelString;
            }
            var enums = new List<AXEnum>();
            foreach (var srvEnum in srvEnums)
            {
                var axEnum = DtoObjectMapper.GetEnum(srvEnum);
                string text;
                // The null check is needed because Dictionary.TryGetValue throws on a null key.
                if (srvEnum.LabelId != null && labels.TryGetValue(srvEnum.LabelId, out text))
                    axEnum.LabelString = text;
                foreach (var entry in srvEnum.Entries ?? new List<EnumEntryMetadata>())
                {
                    var value = default(SAXEnumValue);
                    value.IntValue = entry.Value;
                    value.LabelId = entry.LabelId;
                    // The entry name becomes the label text only when the entry's label was
                    // resolved. Otherwise the service's own entry name is kept.
                    value.Name = entry.LabelId != null && labels.TryGetValue(entry.LabelId, out text) ? text : entry.Name;
                    axEnum.EnumEntries.Add(value);
                }
                enums.Add(axEnum);
            }
            return enums;
        }
        #endregion

        #region Labels and languages
        public override List<SLabelMetadata> GetLabelMetadataForLanguageByIDList(string languageISO, List<string> labelIds)
        {
            var labels = CallMetadataService("GetLabelMetadataForLanguageById", c => c.GetLabelMetadataForLanguageById(languageISO, labelIds));
            // The language is also passed to the mapper along with the returned labels.
            return DtoObjectMapper.GetLabelMetaData(labels, languageISO);
        }


        public override List<SLangDesc> GetLanguages_Service()
        {
            return CallMetadataService("GetLanguages", c => c.GetLanguages()).Select(DtoObjectMapper.GetLangDesc).ToList();
        }
        #endregion

        #region Dimensions
        public override IEnumerable<AXDimension> GetAxDimensions(string companyName, string partitionKey)
        {
            // Both dimension clients use the same DimensionServicesName endpoint.
            var client = new DimensionServiceClient(CreateBinding(), GetEndpointAddress(DimensionServicesName));
            var dimensions = CallClient(client, "getDimensionsAll", () => client.getDimensionsAll(GetCallContext(companyName, partitionKey)));
            // Only the dimension name and the backing entity type are carried into the model.
            return dimensions.Select(d => new AXDimension(d.parmDimensionName, d.parmBackingEntityType)).ToList();
        }

        public override IEnumerable<AXDimensionValue> GetDimensionValues(string companyName, string partitionKey, string dimensionName, int backingEntityType)
        {
            var client = new DimensionValueServiceClient(CreateBinding(), GetEndpointAddress(DimensionServicesName));
            // The request contract is passed to the mapper as well, so the returned values belong
            // to a dimension built from the requested name and type.
            var dimension = new DimensionContract { parmDimensionName = dimensionName, parmBackingEntityType = backingEntityType };
            var values = CallClient(client, "getDimensionValues", () => client.getDimensionValues(GetCallContext(companyName, partitionKey), dimension));
            return DtoObjectMapper.GetAXDimension(dimension, values).DimensionValues;
        }
        #endregion
    }
}
