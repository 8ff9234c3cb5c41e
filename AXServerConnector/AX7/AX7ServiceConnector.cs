/*
 * Reads table, enum, label and language metadata and financial dimensions from an AX 7 environment
 * through the AXFO26 proxy clients, and maps their contracts to the model types with
 * DtoObjectMapper. Each call creates a new client on a fresh binding and runs it through the
 * inherited CallClient under its operation name. The metadata calls go through
 * CallMetadataService. The dimension calls also send a CallContext that carries the company and
 * partition key. Enum reads can make a second call that fetches labels for one language and puts
 * label text in place of value names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using AXServerConnector.AXFO26;
using AXServerConnector.AXFO26.AX26DimensionService;
using AXServerConnector.AXFO26.AX26MetaDataService;
using AXServerConnector.Model;
using AXServerConnector.Model.Metadata;
using AXServerConnector.Model.Services;
using RenveRex.Utility.ActionResultReporting;
using RenveRex.Utility.LoggerService;

namespace AXServerConnector.AX7
{
    /// <summary>
    /// Reads metadata and financial dimensions through the SOAP services (https) of a Dynamics
    /// AX 7 / Finance and Operations environment at the configured Url.
    /// </summary>
    public class AX7ServiceConnector : AXServicesConnectorBase
    {
        public AX7ServiceConnector(AXServicesConfig configuration, ILoggerService logger) : base(configuration, logger)
        { }

        protected override Binding CreateBinding()
        {
            // Transport mode means HTTPS. The message size and reader quotas are raised to
            // int.MaxValue so that large metadata replies, such as every table name, are not
            // rejected by the much smaller WCF defaults.
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport) { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            return binding;
        }

        /// <summary>
        /// Builds a new metadata client for each call and passes the operation name to CallClient,
        /// so there is no client state shared between calls.
        /// </summary>
        private T CallMetadataService<T>(string operation, Func<AxMetadataServiceClient, T> call)
        {
            var client = new AxMetadataServiceClient(CreateBinding(), GetEndpointAddress(MetadataServiceName));
            return CallClient(client, operation, () => call(client));
        }

        private CallContext GetCallContext(string companyName, string partitionKey)
        {
            return new CallContext { Company = companyName, PartitionKey = partitionKey };
        }


        #region Tables
        public override List<string> GetAllAXTableNames()
        {
            return CallMetadataService("GetTableNames", c => c.GetTableNames()).ToList();
        }

        public override List<STableMetadata> GetTableMetadataByName_Service(List<string> tableNames)
        {
            var mapper = new DtoObjectMapper();
            // All names go out in one request; the result follows the order the service returns.
            var srvTables = CallMetadataService("GetTableMetadataByName", c => c.GetTableMetadataByName(tableNames.ToArray()));
            var tables = new List<STableMetadata>();
            foreach (var srvTable in srvTables)
            {
                var table = mapper.GetTableMetaData(srvTable);
                // A null Fields, Indices or TableRelationships array counts as empty, so a table
                // without them is still added with empty collections.
                foreach (var srvField in srvTable.Fields ?? new DataFieldMetadata[0])
                    table.Fields.Add(mapper.GetFieldMetadata(srvField));
                foreach (var srvIndex in srvTable.Indices ?? new IndexMetadata[0])
                    table.Indices.Add(mapper.GetIndic(srvIndex));
                foreach (var srvRelation in srvTable.TableRelationships ?? new TableRelationshipMetadata[0])
                    table.TableRelationships.Add(mapper.GetTableRelations(srvRelation));
                tables.Add(table);
            }
            return tables;
        }


        #endregion

        #region Enums
        public override List<string> GetEnumNames_Service(List<string> except)
        {
            // Except is a set operation, so duplicates are dropped as well: names A, B, B, C with
            // except C give A, B. A null except removes nothing.
            return CallMetadataService("GetEnumNames", c => c.GetEnumNames()).Except(except ?? new List<string>()).ToList();
        }

        public override IEnumerable<AXEnum> GetAxEnums()
        {
            // Takes two round trips: all enum names first, then metadata for every name, with no
            // label lookup.
            var names = CallMetadataService("GetEnumNames", c => c.GetEnumNames());
            return CallMetadataService("GetEnumMetadataByName", c => c.GetEnumMetadataByName(names)).Select(DtoObjectMapper.GetEnum).ToList();
        }

        public override Dictionary<int, AXEnum> GetAxEnums(IEnumerable<STableMetadata> arg_sTables)
        {
            // Gathers the distinct EnumIDs of enum-typed fields across all tables and fetches them
            // in one call. ToDictionary throws if two returned enums share an Id.
            var enumIds = arg_sTables.SelectMany(t => t.Fields).Where(f => f.FieldType == ESFieldType.Enum).Select(f => f.EnumID).Distinct().ToArray();
            return GetEnums(enumIds, null).ToDictionary(e => e.Id);
        }

        /// <summary>
        /// The enums are looked up by their Id; their values' names come back as label text in
        /// lang where the value has a label.
        /// </summary>
        public override List<AXEnum> GetEnumMetadataByName_Service(List<AXEnum> AXEnum, string lang)
        {
            // Duplicate Ids are removed before the request, so each enum is fetched only once.
            return GetEnums(AXEnum.Select(e => e.Id).Distinct().ToArray(), lang);
        }

        private List<AXEnum> GetEnums(int[] enumIds, string lang)
        {
            var srvEnums = CallMetadataService("GetEnumMetadataById", c => c.GetEnumMetadataById(enumIds));
            var enums = srvEnums.Select(DtoObjectMapper.GetEnum).ToList();
            // A null lang skips the label call, and the enums keep their service names.
            if (lang != null)
            {
                // Label ids of the enums and of their values go into one list, with empty ones
                // dropped and repeats merged. For enum label L1 and value labels L2, L2 and "",
                // the request is L1, L2.
                var labelIds = enums.Select(e => e.LabelID).Concat(enums.SelectMany(e => e.EnumEntries).Select(v => v.LabelId))
                    .Where(l => !string.IsNullOrEmpty(l)).Distinct().ToArray();
                var labels = CallMetadataService("GetLabelMetadataForLanguageById", c => c.GetLabelMetadataForLanguageById(lang, labelIds))
                    .GroupBy(l => l.LabelId).ToDictionary(g => g.Key, g => g.First().LabelString);
                string text;
                foreach (var axEnum in enums)
                {
                    // The null check comes first because Dictionary lookups throw on a null key.
                    // Unmatched labels leave LabelString unchanged.
                    if (axEnum.LabelID != null && labels.TryGetValue(axEnum.LabelID, out text))
                        axEnum.LabelString = text;
                    // An index loop lets each element be written back, which a foreach over a List
                    // would reject.
                    for (int i = 0; i < axEnum.EnumEntries.Count; i++)
                    {
                        var value = axEnum.EnumEntries[i];
                        if (value.LabelId != null && labels.TryGetValue(value.LabelId, out text))
                        {
                            value.Name = text;
                            // Writing the element back keeps the new Name even if the entry type
                            // is a value type, whose indexer returns a copy.
                            axEnum.EnumEntries[i] = value;
                        }
                    }
                }
            }
            return enums;
        }
        #endregion

        #region Labels and languages
        public override List<SLabelMetadata> GetLabelMetadataForLanguageByIDList(string languageISO, List<string> labelIds)
        {
            var labels = CallMetadataService("GetLabelMetadataForLanguageById", c => c.GetLabelMetadataForLanguageById(languageISO, labelIds.ToArray()));
            // The language goes both to the service and to the mapper, which tags the results with
            // it.
            return DtoObjectMapper.GetLabelMetaData(labels.ToList(), languageISO);
        }


        public override List<SLangDesc> GetLanguages_Service()
        {
            return CallMetadataService("GetLanguages", c => c.GetLanguages()).Select(DtoObjectMapper.GetLangDesc).ToList();
        }
        #endregion

        #region Dimensions
        public override IEnumerable<AXDimension> GetAxDimensions(string companyName, string partitionKey)
        {
            var client = new DimensionServiceClient(CreateBinding(), GetEndpointAddress(DimensionServicesName));
            DimensionContract[] dimensions = null;
            // This proxy returns the array through an out parameter, so the result is read from
            // dimensions after CallClient finishes.
            CallClient(client, "getDimensionsAll", () => client.getDimensionsAll(GetCallContext(companyName, partitionKey), out dimensions));
            return dimensions.Select(d => new AXDimension(d.parmDimensionName, d.parmBackingEntityType)).ToList();
        }

        public override IEnumerable<AXDimensionValue> GetDimensionValues(string companyName, string partitionKey, string dimensionName, int backingEntityType)
        {
            var client = new DimensionValueServiceClient(CreateBinding(), GetEndpointAddress(DimensionServicesName));
            var dimension = new DimensionContract { parmDimensionName = dimensionName, parmBackingEntityType = backingEntityType };
            DimensionValueContract[] values = null;
            CallClient(client, "getDimensionValues", () => client.getDimensionValues(GetCallContext(companyName, partitionKey), dimension, out values));
            // The mapper builds an AXDimension from the request contract and the returned values,
            // and only its value list is returned.
            return DtoObjectMapper.GetAXDimension(dimension, values).DimensionValues;
        }
        #endregion
    }
}
