/*
 * Converts data contracts from the dimension and metadata services into the connector's own model
 * types. Each method builds a new model object, copies scalar properties across and walks any
 * child collections in their source order. The class has no fields, so its static and instance
 * methods share no state and can be called in any order. Apart from GetAXDimension and the
 * two-argument GetEnum, every method catches any exception and rethrows it as a BI4Exception with
 * code "ERROR_1007", the caught message, its inner exception and a "DtoObjectMapper.<method>"
 * location string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AXServerConnector.AXFO26.AX26DimensionService;
using RenveRex.Utility.Exceptions;
using AXServerConnector.AXFO26.AX26MetaDataService;
using AXServerConnector.Model;
using AXServerConnector.Model.Metadata;

namespace AXServerConnector.AXFO26
{
    public class DtoObjectMapper
    {
        /// <summary>
        /// Builds a dimension named after parmDimensionName and appends one AXDimensionValue per
        /// contract, carrying its value, description and active-from/active-to dates. An empty
        /// sequence gives a dimension with no values. There is no try/catch, so a null argument
        /// surfaces as the raw exception rather than ERROR_1007.
        /// </summary>
        public static AXDimension GetAXDimension(DimensionContract financialDimension, IEnumerable<DimensionValueContract> dimensionValues)
        {
            AXDimension axDimension = new AXDimension(financialDimension.parmDimensionName);

            foreach (DimensionValueContract dimensionValue in dimensionValues)
            {
                axDimension.DimensionValues.Add(new AXDimensionValue(dimensionValue.parmValue, dimensionValue.parmDescription, dimensionValue.parmActiveFrom, dimensionValue.parmActiveTo));
            }

            return axDimension;
        }

        /// <summary>
        /// Copies the enum's id, name and label id, and takes the display text from the separately
        /// supplied label. Entries are not mapped here, unlike the single-argument overload. A null
        /// argument throws unwrapped.
        /// </summary>
        public static AXEnum GetEnum(EnumMetadata enumMetadata, LabelMetadata labelMetadata)
        {
            AXEnum enumerated = new AXEnum();
            enumerated.Id = enumMetadata.EnumId;
            enumerated.Name = enumMetadata.Name;
            enumerated.LabelID = enumMetadata.LabelId;

            enumerated.LabelString = labelMetadata.LabelString;

            return enumerated;
        }

        /// <summary>
        /// Maps the enum together with all of its entries, but leaves LabelString unset. Each entry
        /// keeps its integer value, label id and name.
        /// </summary>
        public static AXEnum GetEnum(EnumMetadata enumMetadata)
        {
            try
            {
                AXEnum aXEnum = new AXEnum();
                aXEnum.Id = enumMetadata.EnumId;
                aXEnum.Name = enumMetadata.Name;
                aXEnum.LabelID = enumMetadata.LabelId;

                // Entries are appended in the order the service lists them. An empty Entries list
                // yields an enum with no entries.
                foreach (EnumEntryMetadata item in enumMetadata.Entries)
                {
                    SAXEnumValue sAXEnumValue = default(SAXEnumValue);
                    sAXEnumValue.IntValue = item.Value;
                    sAXEnumValue.LabelId = item.LabelId;
                    sAXEnumValue.Name = item.Name;
                    aXEnum.EnumEntries.Add(sAXEnumValue);
                }

                return aXEnum;
            }
            catch (Exception errorException)
            {
                // Any failure, for example a null Entries collection, is reported as ERROR_1007
                // tagged with this method.
                throw new BI4Exception("ERROR_1007", errorException.Message, errorException.InnerException, "DtoObjectMapper.GetEnum");
            }
        }

        /// <summary>
        /// Produces a field description. The field type comes either from the server's FieldType
        /// name or, for enum-backed fields, is forced to Enum with the enum id attached.
        /// </summary>
        public SFieldMetadata GetFieldMetadata(DataFieldMetadata srvField)
        {
            try
            {
                SFieldMetadata sFieldMetadata = new SFieldMetadata();
                sFieldMetadata.Name = srvField.Name;
                sFieldMetadata.LabelId = srvField.LabelId;
                sFieldMetadata.FieldID = srvField.FieldId;
                sFieldMetadata.TableID = srvField.TableId;

                // Non-enum fields are parsed by name, so the text of FieldType must match an
                // ESFieldType member exactly, since Enum.Parse is case-sensitive here. For
                // example, a FieldType printing as "Int64" needs a member named Int64. Any other
                // name throws and the whole mapping fails with ERROR_1007.
                if (!(srvField.FieldExtendedProperty is EnumFieldExtensionMetadata))
                {
                    sFieldMetadata.FieldType = (ESFieldType)Enum.Parse(typeof(ESFieldType), srvField.FieldType.ToString());
                }
                else
                {
                    object fieldExtendedProperty = srvField.FieldExtendedProperty;
                    EnumFieldExtensionMetadata enumFieldExtensionMetadata = fieldExtendedProperty as EnumFieldExtensionMetadata;

                    // Enum-backed fields get FieldType Enum and carry EnumID. That id is the key
                    // to look up the matching enum mapped by GetEnum.
                    if (enumFieldExtensionMetadata != null)
                    {
                        sFieldMetadata.FieldType = ESFieldType.Enum;
                        sFieldMetadata.EnumID = enumFieldExtensionMetadata.EnumId;
                    }
                }

                // The remaining flags and display settings are copied unchanged for every field
                // type.
                sFieldMetadata.IsMandatory = srvField.IsMandatory;
                sFieldMetadata.IsSecureField = srvField.IsSecureField;
                sFieldMetadata.IsSql = srvField.IsSql;
                sFieldMetadata.IsSurrogateForeignKey = srvField.IsSurrogateForeignKey;
                sFieldMetadata.IsSystemField = srvField.IsSystemField;
                sFieldMetadata.IsVisible = srvField.IsVisible;
                sFieldMetadata.DataTypeName = srvField.DataTypeName;
                sFieldMetadata.Enabled = srvField.Enabled;
                sFieldMetadata.DisplayHeight = srvField.DisplayHeight;
                sFieldMetadata.DisplayLength = srvField.DisplayLength;
                sFieldMetadata.HelpTextId = srvField.HelpTextId;

                return sFieldMetadata;
            }
            catch (Exception errorException)
            {
                throw new BI4Exception("ERROR_1007", errorException.Message, errorException.InnerException, "DtoObjectMapper.GetFieldMetadata");
            }
        }

        /// <summary>
        /// Maps an index and each of its fields in order. Fields whose type cannot be resolved get
        /// Unknnown instead of failing the index.
        /// </summary>
        public SIndic GetIndic(IndexMetadata itemIndices)
        {
            try
            {
                SIndic sIndic = new SIndic();
                sIndic.Enabled = itemIndices.Enabled;
                sIndic.Id = itemIndices.Id;
                sIndic.Name = itemIndices.Name;

                foreach (DataFieldMetadata field in itemIndices.Fields)
                {
                    DataField dataField = new DataField();

                    try
                    {
                        // Only the text after the last dot is parsed, so "System.Int32" is read as
                        // "Int32". A name without a dot is used whole, because LastIndexOf returns
                        // -1 and Substring starts at 0.
                        if (field.DataTypeName != null)
                            dataField.DataTypeName = ((ESFieldType)Enum.Parse(typeof(ESFieldType), field.DataTypeName.ToString().Substring(field.DataTypeName.LastIndexOf('.') + 1)));
                        else
                            dataField.DataTypeName = ESFieldType.Unknnown;
                    }
                    catch (Exception)
                    {
                        // This inner catch keeps one unparseable field from aborting the index.
                        // Only that field falls back to Unknnown.
                        dataField.DataTypeName = ESFieldType.Unknnown;
                    }

                    dataField.Enabled = field.Enabled;
                    dataField.FieldId = field.FieldId;
                    dataField.LabelId = field.LabelId;
                    dataField.TableId = field.TableId;
                    dataField.TargetTable = field.TargetTable;
                    dataField.FiledName = field.Name;

                    // Fields are added in the index's own order, which keeps key-column order
                    // intact.
                    sIndic.Fields.Add(dataField);
                }

                return sIndic;
            }
            catch (Exception errorException)
            {
                // Failures outside the per-field catch, such as a null Fields collection, still
                // fail the whole index with ERROR_1007.
                throw new BI4Exception("ERROR_1007", errorException.Message, errorException.InnerException, "DtoObjectMapper.GetIndic");
            }
        }

        /// <summary>
        /// Copies a relationship's name, related table id and Validate flag, then its three
        /// condition lists. Fixed-field conditions hold a field id and a value. Related-field
        /// conditions link a field id to a field in a related table. Related-fixed conditions hold
        /// a related table, a field and a value. A null list in the source throws and is wrapped as
        /// ERROR_1007, while an empty one gives an empty list.
        /// </summary>
        internal TableRelationship GetTableRelations(TableRelationshipMetadata itemTableRelationships)
        {
            try
            {
                TableRelationship tableRelationship = new TableRelationship();
                tableRelationship.Name = itemTableRelationships.Name;
                tableRelationship.RelatedTableId = itemTableRelationships.RelatedTableId;
                tableRelationship.Validate = itemTableRelationships.Validate;

                foreach (FixedFieldRelationshipMetadata srvFixedFieldRelationship in itemTableRelationships.FixedFieldRelationships)
                {
                    FixedFieldRelationship fixedFieldRelationship = new FixedFieldRelationship();
                    fixedFieldRelationship.FieldId = srvFixedFieldRelationship.FieldId;
                    fixedFieldRelationship.Value = srvFixedFieldRelationship.Value;
                    tableRelationship.FixedFieldRelationships.Add(fixedFieldRelationship);
                }

                foreach (RelatedFieldRelationshipMetadata srvRelatedFieldRelationship in itemTableRelationships.RelatedFieldRelationships)
                {
                    RelatedFieldRelationship relatedFieldRelationship = new RelatedFieldRelationship();
                    relatedFieldRelationship.FieldId = srvRelatedFieldRelationship.FieldId;
                    relatedFieldRelationship.RelatedFieldId = srvRelatedFieldRelationship.RelatedFieldId;
                    relatedFieldRelationship.RelatedTableId = srvRelatedFieldRelationship.RelatedTableId;
                    // The subtype is stored as its name text rather than as the service enum. This
                    // keeps the model independent of the service's enum type.
                    relatedFieldRelationship.RelationshipSubType = srvRelatedFieldRelationship.RelationshipSubType.ToString();
                    tableRelationship.RelatedFieldRelationships.Add(relatedFieldRelationship);
                }

                foreach (RelatedFixedFieldRelationshipMetadata srvRelatedFixedFieldRelationship in itemTableRelationships.RelatedFixedFieldRelationships)
                {
                    RelatedFixedFieldRelationship relatedFixedFieldRelationship = new RelatedFixedFieldRelationship();
                    relatedFixedFieldRelationship.RelatedFieldId = srvRelatedFixedFieldRelationship.RelatedFieldId;
                    relatedFixedFieldRelationship.RelatedTableId = srvRelatedFixedFieldRelationship.RelatedTableId;
                    relatedFixedFieldRelationship.Value = srvRelatedFixedFieldRelationship.Value;
                    tableRelationship.RelatedFixedFieldRelationships.Add(relatedFixedFieldRelationship);
                }

                return tableRelationship;
            }
            catch (Exception errorException)
            {
                throw new BI4Exception("ERROR_1007", errorException.Message, errorException.InnerException, "DtoObjectMapper.GetTableRelations");
            }
        }

        /// <summary>
        /// Copies the table's identity and its abstract, temp, view, company and partition flags.
        /// It then maps the cluster index and the primary index, each only when the server supplies
        /// one.
        /// </summary>
        internal STableMetadata GetTableMetaData(TableMetadata SrvMetaData)
        {
            try
            {
                STableMetadata sTableMetadata = new STableMetadata();
                sTableMetadata.Name = SrvMetaData.Name;
                sTableMetadata.ID = SrvMetaData.Id;
                sTableMetadata.LabelId = SrvMetaData.LabelId;
                sTableMetadata.IsAbstract = SrvMetaData.IsAbstract;
                sTableMetadata.IsTemp = SrvMetaData.IsTemp;
                sTableMetadata.IsTempDb = SrvMetaData.IsTempDb;
                sTableMetadata.IsView = SrvMetaData.IsView;
                sTableMetadata.ListPageRef = SrvMetaData.ListPageRef;
                sTableMetadata.OccEnabled = SrvMetaData.OccEnabled;
                sTableMetadata.Parent = SrvMetaData.Parent;
                sTableMetadata.HasRecIdIndex = SrvMetaData.HasRecIdIndex;
                sTableMetadata.HasPartitionSpecificData = SrvMetaData.HasPartitionSpecificData;
                sTableMetadata.HasCompanySpecificData = SrvMetaData.HasCompanySpecificData;
                sTableMetadata.Visible = SrvMetaData.Visible;

                // A table without a cluster index leaves ClusterIndex at its default.
                if (SrvMetaData.ClusterIndex != null)
                {
                    // The cluster index gets a fresh, empty Fields list here. The loop below fills
                    // it.
                    sTableMetadata.ClusterIndex = new SClusterIndex
                    {
                        AllowDuplicates = SrvMetaData.ClusterIndex.AllowDuplicates,
                        ConfigurationKeyId = SrvMetaData.ClusterIndex.ConfigurationKeyId,
                        Enabled = SrvMetaData.ClusterIndex.Enabled,
                        Fields = new List<DataField>(),
                        Id = SrvMetaData.ClusterIndex.Id,
                        IsAlternateKey = SrvMetaData.ClusterIndex.IsAlternateKey,
                        IndexName = SrvMetaData.ClusterIndex.Name
                    };

                    // Cluster index fields keep their source order. Each field takes its enabled
                    // flag, ids, label, target table and name.
                    foreach (DataFieldMetadata field in SrvMetaData.ClusterIndex.Fields)
                    {
                        List<DataField> fields = sTableMetadata.ClusterIndex.Fields;
                        DataField dataField = new DataField();
                        // DataTypeName is normalised into an ESFieldType member name by dropping
                        // every "System." and turning "Object[]" into "Object", so "System.String"
                        // is parsed as "String". A null type name maps to Unknnown.
                        // Unlike GetIndic, a name with no matching member is not caught here, so
                        // the whole table mapping fails with ERROR_1007.
                        dataField.DataTypeName = ((ESFieldType)Enum.Parse(typeof(ESFieldType), field.DataTypeName != null ? field.DataTypeName.Replace("System.", "").Replace("Object[]", "Object") : ESFieldType.Unknnown.ToString()));
                        dataField.Enabled = field.Enabled;
                        dataField.FieldId = field.FieldId;
                        dataField.LabelId = field.LabelId;
                        dataField.TableId = field.TableId;
                        dataField.TargetTable = field.TargetTable;
                        dataField.FiledName = field.Name;
                        fields.Add(dataField);
                    }
                }

                // A table without a primary index leaves PrimaryIndex at its default.
                if (SrvMetaData.PrimaryIndex != null)
                {
                    sTableMetadata.PrimaryIndex = new SPrimaryIndex
                    {
                        Enabled = SrvMetaData.PrimaryIndex.Enabled,
                        Id = SrvMetaData.PrimaryIndex.Id,
                        Name = SrvMetaData.PrimaryIndex.Name
                    };
                    // DataFieldsMetadata is created explicitly before the loop adds to it. Without
                    // it the first Add would fail whenever the index has fields.
                    sTableMetadata.PrimaryIndex.DataFieldsMetadata = new List<SDataFieldMetadata>();

                    // Primary index fields keep only their enabled flag, field id and name. No
                    // type parsing happens here, so an unknown data type cannot make this part
                    // fail.
                    foreach (DataFieldMetadata primaryIndexField in SrvMetaData.PrimaryIndex.Fields)
                    {
                        SDataFieldMetadata item = new SDataFieldMetadata
                        {
                            Enabled = primaryIndexField.Enabled,
                            FieldId = primaryIndexField.FieldId,
                            Name = primaryIndexField.Name
                        };
                        sTableMetadata.PrimaryIndex.DataFieldsMetadata.Add(item);
                    }
                }

                // The cluster and primary index handling are independent, so a table may come back
                // with either, both or neither.
                return sTableMetadata;
            }
            catch (Exception errorException)
            {
                throw new BI4Exception("ERROR_1007", errorException.Message, errorException.InnerException, "DtoObjectMapper.GetTableMetaData");
            }
        }

        /// <summary>
        /// Maps a language to its locale id, taken from SpecificLcid, and its ISO code, taken from
        /// LanguageId.
        /// </summary>
        internal static SLangDesc GetLangDesc(LanguageInfo srvLanguageInfo)
        {
            try
            {
                SLangDesc sLangDesc = new SLangDesc();
                sLangDesc.LCID = srvLanguageInfo.SpecificLcid;
                sLangDesc.ISOCode = srvLanguageInfo.LanguageId;
                return sLangDesc;
            }
            catch (Exception errorException)
            {
                throw new BI4Exception("ERROR_1007", errorException.Message, errorException.InnerException, "DtoObjectMapper.GetLangDesc");
            }
        }

        /// <summary>
        /// Converts a batch of labels and stamps the languageISO argument on every item. All labels
        /// passed in one call are therefore recorded as that language, whatever language they were
        /// actually in. An empty input returns an empty list, and a null input is wrapped as
        /// ERROR_1007.
        /// </summary>
        internal static List<SLabelMetadata> GetLabelMetaData(List<LabelMetadata> labelTranslatedList, string languageISO)
        {
            try
            {
                List<SLabelMetadata> list = new List<SLabelMetadata>();

                foreach (LabelMetadata labelTranslated in labelTranslatedList)
                {
                    SLabelMetadata sLabelMetadata = new SLabelMetadata();
                    sLabelMetadata.ISOLang = languageISO;
                    sLabelMetadata.LabelId = labelTranslated.LabelId;
                    sLabelMetadata.LabelString = labelTranslated.LabelString;
                    sLabelMetadata.LabelComment = labelTranslated.LabelComment;
                    list.Add(sLabelMetadata);
                }

                // ToList returns a new copy of the list built above. Callers receive a list that
                // this method no longer references.
                return list.ToList();
            }
            catch (Exception errorException)
            {
                throw new BI4Exception("ERROR_1007", errorException.Message, errorException.InnerException, "DtoObjectMapper.GetLabelMetaData");
            }
        }

        /// <summary>
        /// Single-label form of GetLabelMetaData, with the same field mapping and the same language
        /// stamping. When SLabelMetadata gains or changes a field, both methods need the same
        /// change to keep their results consistent.
        /// </summary>
        internal SLabelMetadata GetLabelMetaDataItem(LabelMetadata labelTranslatedList, string languageISO)
        {
            try
            {
                SLabelMetadata sLabelMetadata = new SLabelMetadata();
                sLabelMetadata.ISOLang = languageISO;
                sLabelMetadata.LabelId = labelTranslatedList.LabelId;
                sLabelMetadata.LabelString = labelTranslatedList.LabelString;
                sLabelMetadata.LabelComment = labelTranslatedList.LabelComment;
                return sLabelMetadata;
            }
            catch (Exception errorException)
            {
                // Failures, for example a null label, are reported as ERROR_1007 under this
                // method's name.
                throw new BI4Exception("ERROR_1007", errorException.Message, errorException.InnerException, "DtoObjectMapper.GetLabelMetaDataItem");
            }
        }
    }
}
