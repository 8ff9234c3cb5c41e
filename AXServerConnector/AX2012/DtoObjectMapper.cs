/*
 * Converts AX 2012 service contracts into the connector's Model types: financial dimensions with
 * their values, enums, data fields, indexes, table relationships, table metadata, language info
 * and labels. Each method creates a new model object, copies the scalar values across, and loops
 * over any nested service collection, converting each element in order. Nothing is shared between
 * calls, so the methods can be called in any order. Most methods catch any exception and rethrow a
 * BI4Exception with code "ERROR_1007", the method's name, the caught message and the caught
 * exception's InnerException. Field type names from the service become ESFieldType values through
 * Enum.Parse, which matches names case-sensitively.
 */
using AXServerConnector.AX2012.AX2012DimensionServices;
using RenveRex.Utility.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AXServerConnector.AX2012
{
    /// <summary>
    /// Has both static and instance methods. The instance methods read no fields, so any instance
    /// gives the same result.
    /// </summary>
    public class DtoObjectMapper
    {
        /// <summary>
        /// Names the dimension from parmDimensionName and appends one AXDimensionValue per element
        /// of dimensionValues, keeping their order. An empty sequence gives a dimension with no
        /// values. This method has no try/catch, so a null argument raises a plain
        /// NullReferenceException rather than a BI4Exception.
        /// </summary>
        public static AXServerConnector.Model.AXDimension GetAXDimension(DimensionContract financialDimension, IEnumerable<DimensionValueContract> dimensionValues)
        {
            var axDimension = new Model.AXDimension(financialDimension.parmDimensionName);
            foreach (var dimensionValue in dimensionValues)
            {
                axDimension.DimensionValues.Add(new AXServerConnector.Model.AXDimensionValue(dimensionValue.parmValue, dimensionValue.parmDescription, dimensionValue.parmActiveFrom, dimensionValue.parmActiveTo));
            }
            return axDimension;
        }

        /// <summary>
        /// Copies the same three values as the one-argument overload and also takes LabelString
        /// from labelMetadata. It is not wrapped in try/catch, so a null labelMetadata throws
        /// directly.
        /// </summary>
        public static Model.Metadata.AXEnum GetEnum(AX2012MetadataService.EnumMetadata enumMetadata, AX2012MetadataService.LabelMetadata labelMetadata)
        {
            var enumResult = new Model.Metadata.AXEnum();
            enumResult.Id = enumMetadata.EnumId;
            enumResult.Name = enumMetadata.Name;
            enumResult.LabelID = enumMetadata.LabelId;
            enumResult.LabelString = labelMetadata.LabelString;
            return enumResult;
        }

        /// <summary>
        /// Leaves LabelString unset. Use the overload above when the label text is needed.
        /// </summary>
        public static Model.Metadata.AXEnum GetEnum(AX2012MetadataService.EnumMetadata enumMetadata)
        {
            try
            {
                var enumResult = new Model.Metadata.AXEnum();

                enumResult.Id = enumMetadata.EnumId;
                enumResult.Name = enumMetadata.Name;
                enumResult.LabelID = enumMetadata.LabelId;

                return enumResult;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1007", ex.Message, ex.InnerException, "DtoObjectMapper.GetEnum");
            }
        }

        /// <summary>
        /// Enum fields are recognised by the type of FieldExtendedProperty, not by FieldType.
        /// </summary>
        public AXServerConnector.Model.Metadata.SFieldMetadata GetFieldMetadata(AX2012MetadataService.DataFieldMetadata srvField)
        {
            try
            {
                var fieldMetadata = new Model.Metadata.SFieldMetadata();
                fieldMetadata.Name = srvField.Name;
                fieldMetadata.LabelId = srvField.LabelId;
                fieldMetadata.FieldID = srvField.FieldId;
                fieldMetadata.TableID = srvField.TableId;

                // When the extended property is EnumFieldExtensionMetadata, FieldType is set to
                // Enum and EnumID is copied from it. Otherwise the name of srvField.FieldType is
                // parsed into ESFieldType. A name with no matching ESFieldType member throws
                // ArgumentException, which the catch turns into ERROR_1007, so the whole field
                // fails to map.
                if (srvField.FieldExtendedProperty is AX2012MetadataService.EnumFieldExtensionMetadata metadata)
                {
                    fieldMetadata.FieldType = Model.Metadata.ESFieldType.Enum;
                    fieldMetadata.EnumID = metadata.EnumId;
                }
                else                
                    fieldMetadata.FieldType = (Model.Metadata.ESFieldType)Enum.Parse(typeof(Model.Metadata.ESFieldType) ,srvField.FieldType.ToString());
                
                fieldMetadata.IsMandatory = srvField.IsMandatory;
                fieldMetadata.IsSecureField = srvField.IsSecureField;
                fieldMetadata.IsSql = srvField.IsSql;
                fieldMetadata.IsSurrogateForeignKey = srvField.IsSurrogateForeignKey;
                fieldMetadata.IsSystemField = srvField.IsSystemField;
                fieldMetadata.IsVisible = srvField.IsVisible;
                fieldMetadata.DataTypeName = srvField.DataTypeName;
                fieldMetadata.Enabled = srvField.Enabled;
                fieldMetadata.DisplayHeight = srvField.DisplayHeight;
                fieldMetadata.DisplayLength = srvField.DisplayLength;
                fieldMetadata.HelpTextId = srvField.HelpTextId;
                return fieldMetadata;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1007", ex.Message, ex.InnerException, "DtoObjectMapper.GetFieldMetadata");
            }
        }

        /// <summary>
        /// Copies the index header, then converts each field of the index. A field whose type
        /// cannot be read falls back to String instead of failing the whole index.
        /// </summary>
        public AXServerConnector.Model.Metadata.SIndic GetIndic(AX2012MetadataService.IndexMetadata itemIndices)
        {
            try
            {
                var index = new Model.Metadata.SIndic();
                index.Enabled = itemIndices.Enabled;
                index.Id = itemIndices.Id;
                index.Name = itemIndices.Name;

                // A null Fields collection throws here, and the outer catch rethrows it as
                // ERROR_1007.
                foreach (var itemDataFieldMetadata in itemIndices.Fields)
                {
                    var datafield = new AXServerConnector.Model.Metadata.DataField();
                    try
                    {
                        if (itemDataFieldMetadata.DataTypeName != null)
                        {
                            // Only the text after the last '.' is parsed, so "System.String"
                            // becomes "String" and maps to ESFieldType.String. With no dot,
                            // LastIndexOf returns -1, the start index becomes 0, and the whole
                            // name is parsed.
                            datafield.DataTypeName = (Model.Metadata.ESFieldType)Enum.Parse(typeof(Model.Metadata.ESFieldType), itemDataFieldMetadata.DataTypeName.ToString().Substring(itemDataFieldMetadata.DataTypeName.LastIndexOf('.') + 1));
                        }
                        else
                        {
                            datafield.DataTypeName = Model.Metadata.ESFieldType.String;
                        }
                    }
                    catch (Exception)
                    {
                        // An unparseable type name is swallowed here and the field is typed as
                        // String.
                        datafield.DataTypeName = Model.Metadata.ESFieldType.String;
                    }
                    datafield.Enabled = itemDataFieldMetadata.Enabled;
                    datafield.FieldId = itemDataFieldMetadata.FieldId;
                    datafield.LabelId = itemDataFieldMetadata.LabelId;
                    datafield.TableId = itemDataFieldMetadata.TableId;
                    datafield.TargetTable = itemDataFieldMetadata.TargetTable;
                    datafield.FiledName = itemDataFieldMetadata.Name;

                    index.Fields.Add(datafield);
                }
                return index;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1007", ex.Message, ex.InnerException, "DtoObjectMapper.GetIndic");
            }
        }

        /// <summary>
        /// Copies the relationship header, then its three lists of fixed, related, and
        /// related-fixed field pairs, each in service order. A null list throws and is rethrown as
        /// ERROR_1007.
        /// </summary>
        internal AXServerConnector.Model.Metadata.TableRelationship GetTableRelations(AX2012MetadataService.TableRelationshipMetadata itemTableRelationships)
        {
            try
            {
                var tableRelationship = new AXServerConnector.Model.Metadata.TableRelationship();
                tableRelationship.Name = itemTableRelationships.Name;
                tableRelationship.RelatedTableId = itemTableRelationships.RelatedTableId;
                tableRelationship.Validate = itemTableRelationships.Validate;

                foreach (var srvFixedFieldRelationship in itemTableRelationships.FixedFieldRelationships)
                {
                    var fixedFieldRelationship = new AXServerConnector.Model.Metadata.FixedFieldRelationship();
                    fixedFieldRelationship.FieldId = srvFixedFieldRelationship.FieldId;
                    fixedFieldRelationship.Value = srvFixedFieldRelationship.Value;
                    tableRelationship.FixedFieldRelationships.Add(fixedFieldRelationship);
                }

                foreach (var srvRelatedFieldRelationship in itemTableRelationships.RelatedFieldRelationships)
                {
                    var relatedFieldRelationship = new Model.Metadata.RelatedFieldRelationship();
                    relatedFieldRelationship.FieldId = srvRelatedFieldRelationship.FieldId;
                    relatedFieldRelationship.RelatedFieldId = srvRelatedFieldRelationship.RelatedFieldId;
                    relatedFieldRelationship.RelatedTableId = srvRelatedFieldRelationship.RelatedTableId;
                    // ToString yields the enum member name, so the model stores the sub-type as
                    // text.
                    relatedFieldRelationship.RelationshipSubType = srvRelatedFieldRelationship.RelationshipSubType.ToString();
                    tableRelationship.RelatedFieldRelationships.Add(relatedFieldRelationship);
                }

                foreach (var srvRelatedFixedFieldRelationship in itemTableRelationships.RelatedFixedFieldRelationships)
                {
                    var relatedFixedFieldRelationship = new Model.Metadata.RelatedFixedFieldRelationship();
                    relatedFixedFieldRelationship.RelatedFieldId = srvRelatedFixedFieldRelationship.RelatedFieldId;
                    relatedFixedFieldRelationship.RelatedTableId = srvRelatedFixedFieldRelationship.RelatedTableId;
                    relatedFixedFieldRelationship.Value = srvRelatedFixedFieldRelationship.Value;
                    tableRelationship.RelatedFixedFieldRelationships.Add(relatedFixedFieldRelationship);
                }

                return tableRelationship;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1007", ex.Message, ex.InnerException, "DtoObjectMapper.GetTableRelations");
            }
        }
        
        /// <summary>
        /// Copies the table's flags and names, then the optional cluster index and primary index.
        /// Any failure, including a cluster field type that does not parse, aborts the whole table
        /// with ERROR_1007.
        /// </summary>
        internal AXServerConnector.Model.Metadata.STableMetadata GetTableMetaData(AX2012MetadataService.TableMetadata SrvMetaData)
        {
            try
            {
                var tableMetadata = new Model.Metadata.STableMetadata();
                tableMetadata.Name = SrvMetaData.Name;
                tableMetadata.ID = SrvMetaData.Id;
                tableMetadata.LabelId = SrvMetaData.LabelId;
                tableMetadata.IsAbstract = SrvMetaData.IsAbstract;
                tableMetadata.IsTemp = SrvMetaData.IsTemp;
                // IsTempDb is always false in this mapping and is not read from SrvMetaData.
                tableMetadata.IsTempDb = false;
                tableMetadata.IsView = SrvMetaData.IsView;
                tableMetadata.ListPageRef = SrvMetaData.ListPageRef;
                tableMetadata.OccEnabled = SrvMetaData.OccEnabled;
                tableMetadata.Parent = SrvMetaData.Parent;
                tableMetadata.HasRecIdIndex = SrvMetaData.HasRecIdIndex;
                tableMetadata.HasCompanySpecificData = SrvMetaData.HasCompanySpecificData;
                tableMetadata.Visible = SrvMetaData.Visible;

                // When ClusterIndex is null, tableMetadata.ClusterIndex is left unset rather than
                // given an empty index.
                if (SrvMetaData.ClusterIndex != null)
                {
                    tableMetadata.ClusterIndex = new Model.Metadata.SClusterIndex()
                    {
                        AllowDuplicates = SrvMetaData.ClusterIndex.AllowDuplicates,
                        ConfigurationKeyId = SrvMetaData.ClusterIndex.ConfigurationKeyId,
                        Enabled = SrvMetaData.ClusterIndex.Enabled,
                        Fields = new List<AXServerConnector.Model.Metadata.DataField>(),
                        Id = SrvMetaData.ClusterIndex.Id,
                        IsAlternateKey = SrvMetaData.ClusterIndex.IsAlternateKey,
                        IndexName = SrvMetaData.ClusterIndex.Name,
                    };

                    // Each DataTypeName has every "System." removed and "Object[]" replaced by
                    // "Object" before parsing, so "System.Object[]" becomes "Object". A null name
                    // is parsed as "String". Unlike GetIndic, there is no per-field fallback here:
                    // a name that does not match an ESFieldType member throws.
                    foreach (var clusterfield in SrvMetaData.ClusterIndex.Fields)
                    {
                        tableMetadata.ClusterIndex.Fields.Add(
                            new AXServerConnector.Model.Metadata.DataField()
                            {
                                DataTypeName = (Model.Metadata.ESFieldType)Enum.Parse(typeof(Model.Metadata.ESFieldType), clusterfield.DataTypeName != null ? clusterfield.DataTypeName.Replace("System.","").Replace("Object[]","Object"):Model.Metadata.ESFieldType.String.ToString()),
                                Enabled = clusterfield.Enabled,
                                FieldId = clusterfield.FieldId,
                                LabelId = clusterfield.LabelId,
                                TableId = clusterfield.TableId,
                                TargetTable = clusterfield.TargetTable,
                                FiledName = clusterfield.Name,
                            }
                         );
                    }
                }

                // A null PrimaryIndex leaves tableMetadata.PrimaryIndex unset.
                if (SrvMetaData.PrimaryIndex != null)
                {

                    tableMetadata.PrimaryIndex = new Model.Metadata.SPrimaryIndex()
                    {
                        Enabled = SrvMetaData.PrimaryIndex.Enabled,
                        Id = SrvMetaData.PrimaryIndex.Id,
                        Name = SrvMetaData.PrimaryIndex.Name
                    };

                    // The list is created before the loop, so an index with zero fields still gets
                    // an empty, non-null DataFieldsMetadata.
                    tableMetadata.PrimaryIndex.DataFieldsMetadata = new List<AXServerConnector.Model.Metadata.SDataFieldMetadata>();

                    // Only Enabled, FieldId and Name are copied for each primary index field.
                    // Type, label and table ids are not carried over.
                    foreach (var item in SrvMetaData.PrimaryIndex.Fields)
                    {
                        Model.Metadata.SDataFieldMetadata srvPrimaryIndexFields = new Model.Metadata.SDataFieldMetadata()
                        {
                            Enabled = item.Enabled,
                            FieldId = item.FieldId,
                            Name = item.Name
                        };
                        tableMetadata.PrimaryIndex.DataFieldsMetadata.Add(srvPrimaryIndexFields);
                    }
                    
                }
                
                return tableMetadata;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1007", ex.Message, ex.InnerException, "DtoObjectMapper.GetTableMetaData");
            }
        }

        /// <summary>
        /// Maps SpecificLcid to LCID and LanguageId to ISOCode. No other values are copied.
        /// </summary>
        internal static Model.Metadata.SLangDesc GetLangDesc(AX2012MetadataService.LanguageInfo srvLanguageInfo)
        {
            try
            {
                var langDesc = new Model.Metadata.SLangDesc();
                langDesc.LCID = srvLanguageInfo.SpecificLcid;
                langDesc.ISOCode = srvLanguageInfo.LanguageId;
                return langDesc;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1007", ex.Message, ex.InnerException, "DtoObjectMapper.GetLangDesc");
            }
        }

        /// <summary>
        /// Tags every label with the same languageISO passed in and keeps the input order. An empty
        /// input gives an empty list. A null input throws and is rethrown as ERROR_1007.
        /// </summary>
        internal static List<Model.Metadata.SLabelMetadata> GetLabelMetaData(List<AX2012MetadataService.LabelMetadata> labelTranslatedList, string languageISO)
        {
            try
            {
                var labelMetadataList = new List<Model.Metadata.SLabelMetadata>();
                foreach (var item in labelTranslatedList)
                {
                    var labelMetadata = new Model.Metadata.SLabelMetadata();
                    labelMetadata.ISOLang = languageISO;
                    labelMetadata.LabelId = item.LabelId;
                    labelMetadata.LabelString = item.LabelString;
                    labelMetadata.LabelComment = item.LabelComment;
                    labelMetadataList.Add(labelMetadata);
                }
                // ToList returns a new list holding the same label objects.
                return labelMetadataList.ToList();
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1007", ex.Message, ex.InnerException, "DtoObjectMapper.GetLabelMetaData");
            }
        }

        /// <summary>
        /// Single-label form of GetLabelMetaData, declared as an instance method. It copies the
        /// same three label values and tags them with languageISO.
        /// </summary>
        internal Model.Metadata.SLabelMetadata GetLabelMetaDataItem(AX2012MetadataService.LabelMetadata labelTranslatedList, string languageISO)
        {
            try
            {
                var labelMetadata = new Model.Metadata.SLabelMetadata();
                labelMetadata.ISOLang = languageISO;
                labelMetadata.LabelId = labelTranslatedList.LabelId;
                labelMetadata.LabelString = labelTranslatedList.LabelString;
                labelMetadata.LabelComment = labelTranslatedList.LabelComment;
                return labelMetadata;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1007", ex.Message, ex.InnerException, "DtoObjectMapper.GetLabelMetaDataItem");
            }
        }

    }
}
