/*
 * Turns table, index, relationship, translation and enum metadata from the AX server connector
 * model into flat row objects, each tagged with a profile number. MetaDataTableProfiles walks
 * every table and builds three kinds of rows: profile 1 rows for each field, profile 5 rows for
 * index fields, and profile 7 rows for each relationship through one of four Profile7Type methods.
 * After the loop it adds profile 2 translation rows for the whole batch. MetaDataEnumProfiles
 * builds profile 3 rows for en-US enum values and then profile 4 rows for every language. All rows
 * go into two public lists that the caller reads afterwards, and they share one running RecID
 * counter, so call order decides the numbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Exceptions;

using RenveRex.Model.Dynamics.AX;

namespace RenveRex.Service.DSMetaData
{
    /// <summary>
    /// Keeps the built rows as instance state, and nothing here clears them. Every public call on
    /// the same instance therefore adds to what earlier calls produced. Failures inside a step are
    /// rethrown as BI4Exception with an error code and the ids being processed.
    /// </summary>
    public class DSMetaDataProfiles
    {
        /// <summary>
        /// Both lists start empty and the RecID counter starts at 1, so the first row built by any
        /// profile gets RecID 1.
        /// </summary>
        public DSMetaDataProfiles(ILoggerService _logger)
        {
            logger = _logger;
            BI4MetaDataTables = new List<BI4MetaDataTable>();
            BI4MetaDataEnums = new List<BI4MetaDataEnum>();
            ProfileRECId = 1;
        }
        /// <summary>
        /// Set to the local DateTime.Now at the start of each public entry point.
        /// </summary>
        public DateTime MeasureStart { get; set; }
        public DateTime MeasureEnd { get; set; }
        TimeSpan MeasureResult { get; set; }
        /// <summary>
        /// Receives profile 1, 2, 5 and 7 rows in the order they are built. A second
        /// MetaDataTableProfiles call on the same instance appends after the first batch.
        /// </summary>
        public List<BI4MetaDataTable> BI4MetaDataTables { get; set; }
        /// <summary>
        /// Receives profile 3 and 4 rows and, like the table list, is only ever appended to.
        /// </summary>
        public List<BI4MetaDataEnum> BI4MetaDataEnums { get; set; }
        protected ILoggerService logger { get; set; }
        /// <summary>
        /// Shared RecID counter for both lists and every profile. Each method stamps the current
        /// value on a new row and then increments it, so ids are unique and ascending within one
        /// instance. For example, a table with three fields gets RecIDs 1 to 3 from profile 1, and
        /// its first index row then takes 4.
        /// </summary>
        int ProfileRECId { get; set; }

        /// <summary>
        /// Entry point for table metadata. Tables are handled in list order, and for each one the
        /// field rows come first, then index rows, then relationship rows. Translation rows for all
        /// tables are added only after the loop. languageInfo and translatedTablFields feed only
        /// that final Profile2 call. Returns true when every step completes; errors surface as
        /// exceptions.
        /// </summary>
        public bool MetaDataTableProfiles(List<AXServerConnector.Model.Metadata.STableMetadata> ListMetaData, List<AXServerConnector.Model.Metadata.SLangDesc> languageInfo, List<TranslationsTablesFields> translatedTablFields,  List<AXServerConnector.Model.Metadata.AXEnumTranslation> ArrayEnumMetaData)
        {
            // Hold the table being processed so the general catch can say which table failed.
            string TableID = "";
            string TableName = "";

            try
            {
                MeasureStart = DateTime.Now;

                int itemTable = 0;

                foreach (AXServerConnector.Model.Metadata.STableMetadata itemMetaTable in ListMetaData)
                {
                    itemTable = itemTable + 1;
                    TableID = itemMetaTable.ID.ToString();
                    TableName = itemMetaTable.Name;

                    // Field and index rows are built only for tables with at least one field. A
                    // table with null or empty Fields skips both Profile1 and Profile5, but its
                    // relationships below are still handled.
                    if (itemMetaTable.Fields != null)
                    {
                        if (itemMetaTable.Fields.Count > 0)
                        {
                            foreach (AXServerConnector.Model.Metadata.SFieldMetadata itemField in itemMetaTable.Fields)
                            {
                                if (Profile1(itemMetaTable, itemField) == false)
                                    return false;
                            }

                            // Profile5 runs once per table after all of its field rows, so index
                            // rows follow the field rows in RecID order.
                            if (Profile5(itemMetaTable) == false)
                                return false;
                        }
                    }

                    if (itemMetaTable.TableRelationships != null)
                    {
                        // Relationship key numbers restart at 1 for each table and are passed
                        // through whichever Profile7Type method handles a relationship; each of
                        // those returns keyNo plus one. These numbers are separate from Profile5's
                        // index key numbers, so a table's first relationship and its cluster index
                        // can both carry KeyNo 1, told apart only by Profile.
                        int keyNo = 1;
                        string TableRelationMetaName = itemMetaTable.Name;
                        foreach (AXServerConnector.Model.Metadata.TableRelationship itemTableRelationshipMetadata in itemMetaTable.TableRelationships)
                        {
                            string TableRelationName = itemTableRelationshipMetadata.Name;
                            // The handler is chosen by which of the three lists are non-empty.
                            // Related fields only go to Type1; adding related fixed fields gives
                            // Type2; all three give Type3; related fields plus fixed fields
                            // without related fixed fields give Type4. A relationship with no
                            // related-field entries matches no branch, produces no rows and uses
                            // no key number. The Count calls expect all three lists to be
                            // non-null.
                            if ((itemTableRelationshipMetadata.RelatedFieldRelationships.Count > 0) && (itemTableRelationshipMetadata.RelatedFixedFieldRelationships.Count == 0) && (itemTableRelationshipMetadata.FixedFieldRelationships.Count == 0))
                            {
                                keyNo = Profile7Type1(ListMetaData, itemMetaTable, itemTableRelationshipMetadata, keyNo);
                                continue;
                            }
                            else if ((itemTableRelationshipMetadata.RelatedFieldRelationships.Count > 0) && (itemTableRelationshipMetadata.RelatedFixedFieldRelationships.Count > 0) && (itemTableRelationshipMetadata.FixedFieldRelationships.Count == 0))
                            {
                                keyNo = Profile7Type2(ListMetaData, itemMetaTable, itemTableRelationshipMetadata, keyNo);
                                continue;
                            }
                            else if ((itemTableRelationshipMetadata.RelatedFieldRelationships.Count > 0) && (itemTableRelationshipMetadata.RelatedFixedFieldRelationships.Count > 0) && (itemTableRelationshipMetadata.FixedFieldRelationships.Count > 0))
                            {
                                keyNo = Profile7Type3(ListMetaData, itemMetaTable, itemTableRelationshipMetadata, keyNo);
                                continue;
                            }
                            else if ((itemTableRelationshipMetadata.RelatedFieldRelationships.Count > 0) && (itemTableRelationshipMetadata.RelatedFixedFieldRelationships.Count == 0) && (itemTableRelationshipMetadata.FixedFieldRelationships.Count > 0))
                            {
                                keyNo = Profile7Type4(ListMetaData, itemMetaTable, itemTableRelationshipMetadata, keyNo);
                                continue;
                            }
                        }
                    }
                }

                // Runs once after all tables rather than per table, so every translation row has a
                // higher RecID than any field, index or relationship row from this call.
                Profile2(translatedTablFields, languageInfo);
            }
            catch (BI4Exception bie) { throw bie; }
            catch (Exception exception)
            {
                // Exceptions already wrapped by the profile methods pass through the catch above
                // with their own codes. Anything else becomes ERROR_1023, with a message that
                // joins the current table id, its name and the original message.
                string message = string.Format("TableID {0} TableName {1}{2}"
                    , TableID
                    , TableName
                    , exception.Message
                    , Environment.NewLine);
                throw new BI4Exception("ERROR_1023", message, exception.InnerException, "DSMetaDataProfiles.MetaDataTableProfiles");
            }

            return true;
        }
        /// <summary>
        /// Builds one profile 1 row for a single field of a table and advances the RecID counter.
        /// It returns true or throws. Any failure, such as a null DataTypeName, is rethrown as
        /// ERROR_1013 with the table and field ids and names.
        /// </summary>
        bool Profile1(AXServerConnector.Model.Metadata.STableMetadata itemMetaTable, AXServerConnector.Model.Metadata.SFieldMetadata itemField)
        {
            try
            {
                // FieldIsDescription is 1 when the data type name, with every "System." removed,
                // equals "STRING" ignoring case: "System.String" gives 1 and "System.Int32" gives
                // 0. DataTypeName always stores the name with "System." removed, so "System.Int32"
                // is stored as "Int32".
                BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                {
                    Profile = 1,
                    RecID = ProfileRECId,
                    Table = itemMetaTable.ID,
                    TableName = itemMetaTable.Name,
                    Field = itemField.FieldID,
                    FieldName = itemField.Name,
                    EnumId = itemField.EnumID,
                    FieldType = itemField.FieldType.ToString(),
                    FieldLen = itemField.DisplayLength,
                    FieldIsDescription = itemField.DataTypeName.Replace("System.", "").ToUpper() == "String".ToUpper() ? 1 : 0,
                    DataTypeName = (itemField.DataTypeName.Replace("System.", "").ToUpper() == "String".ToUpper()) || (itemField.DataTypeName.ToUpper() == "CODE".ToUpper()) ? itemField.DataTypeName.Replace("System.", "") : itemField.DataTypeName.Replace("System.", "")
                };

                // The row is added before the counter moves on, so its RecID is the value the
                // counter held while the row was built.
                BI4MetaDataTables.Add(BI4MetaData);
                ProfileRECId++;
            }
            catch (Exception ex)
            {
                string error = string.Format("TableId {0} TableName {1}{5}FieldId {2} FieldName {3}{5}Message {4}",itemMetaTable.ID,itemMetaTable.Name, itemField.FieldID, itemField.Name, ex.Message,Environment.NewLine);
                throw new BI4Exception("ERROR_1013", error, ex.InnerException, "DSMetaDataProfiles.Profile1");
            }
            return true;
        }
        /// <summary>
        /// Builds profile 2 translation rows. For each selected language it walks the translation
        /// entries whose Language exactly equals that language's ISO code. It produces one
        /// table-level row per table and one row per translated field. Selecting the same language
        /// twice produces its rows twice. Failures are rethrown as ERROR_1014.
        /// </summary>
        bool Profile2(List<TranslationsTablesFields> tranTblFld, List<AXServerConnector.Model.Metadata.SLangDesc> languageInfoSelected)
        {
            // Track the entry being processed so the catch can report it.
            string TableName = string.Empty;
            string TableId = string.Empty;
            string FieldName = string.Empty;
            string FieldId = string.Empty;
            string itemLang = string.Empty;

            try
            {
                foreach (AXServerConnector.Model.Metadata.SLangDesc itemSelLang in languageInfoSelected)
                {
                    itemLang = string.Format("{0}-{1}", itemSelLang.ISOCode, itemSelLang.LCID);

                    foreach (TranslationsTablesFields itemTransTableField in tranTblFld.Where(l => l.Language == itemSelLang.ISOCode))
                    {
                        TableName = itemTransTableField.TableName;
                        TableId = (itemTransTableField.TableId).ToString();
                        // A table translation row is produced for the first entry of each table
                        // within the current selected language.
                        if (tranTblFld.FindIndex(l => l.Language == itemSelLang.ISOCode && l.TableId == itemTransTableField.TableId) == tranTblFld.IndexOf(itemTransTableField))
                        {
                            TableId = (itemTransTableField.TableId).ToString();
                            TableName = itemTransTableField.TableName;

                            // The table row puts the table translation in Translation and leaves
                            // FieldName unset, but Field still takes this entry's FieldId.
                            // Language is the entry's own LanguageID, not the selected language's
                            // LCID. The test above compares the position of the first matching
                            // entry with this entry's position from IndexOf. So for entries A
                            // (table 10), B (table 10) and C (table 20) in one language, only A
                            // and C produce table rows.
                            BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                            {
                                Profile = 2,
                                RecID = ProfileRECId,
                                TableName = itemTransTableField.TableName,
                                Table = itemTransTableField.TableId,
                                Field = itemTransTableField.FieldId,
                                Language = itemTransTableField.LanguageID,
                                Translation = itemTransTableField.TableTransValue
                            };

                            BI4MetaDataTables.Add(BI4MetaData);

                            ProfileRECId = ProfileRECId + 1;
                        }
                        // A field row is added only when the entry has a non-empty field
                        // translation and a non-zero FieldId. One entry can therefore produce a
                        // table row and then a field row: entry A above, with FieldId 5 and a
                        // field translation, yields both, table row first.
                        if (itemTransTableField.FieldTransValue != string.Empty && itemTransTableField.FieldId != 0)
                        {
                            FieldId = (itemTransTableField.FieldId).ToString();
                            FieldName = itemTransTableField.FieldName;
                            BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                            {
                                Profile = 2,
                                RecID = ProfileRECId,
                                TableName = itemTransTableField.TableName,
                                Table = itemTransTableField.TableId,
                                Field = itemTransTableField.FieldId,
                                FieldName = itemTransTableField.FieldName,
                                Language = itemTransTableField.LanguageID,
                                Translation = itemTransTableField.FieldTransValue
                            };

                            BI4MetaDataTables.Add(BI4MetaData);

                            ProfileRECId = ProfileRECId + 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string error = string.Format("TableId {0} TableName {1}{5}FieldId {2} FieldName {3}{5}Message {4}", TableId, TableName, FieldId, FieldName, ex.Message,Environment.NewLine);
                throw new BI4Exception("ERROR_1014", error, ex.InnerException, "DSMetaDataProfiles.Profile2");
            }
            return true;
        }
        /// <summary>
        /// Builds profile 5 rows for a table's indexes. The enabled fields of the cluster index
        /// come first, under KeyNo 1. The fields of each other enabled index follow, under KeyNo 2,
        /// 3 and so on. It returns true or throws; failures are rethrown as ERROR_1017 with the
        /// field that was last being handled.
        /// </summary>
        bool Profile5(AXServerConnector.Model.Metadata.STableMetadata itemMetaTable)
        {
            string TableID = itemMetaTable.ID.ToString();
            string TableName = itemMetaTable.Name;
            string FieldId = string.Empty;
            string FieldName = string.Empty;
            string ErrType = string.Empty;
            int keyNo = 1;

            try
            {
                // -1 stands for no primary index, so IsClusteredIndex below is true only when the
                // cluster index id equals the primary index id.
                int idPrimIndex = -1;
                if (itemMetaTable.PrimaryIndex != null)
                    idPrimIndex = itemMetaTable.PrimaryIndex.Id;


                if (itemMetaTable.ClusterIndex != null)
                {
                    int keyFieldSequenceNo = 1;

                    // Only Enabled fields of the cluster index are listed. KeyFieldSequenceNo
                    // counts from 1 among those fields, so a disabled field leaves no gap in the
                    // sequence.
                    foreach (AXServerConnector.Model.Metadata.DataField itemClusterIndexField in itemMetaTable.ClusterIndex.Fields.Where(l => l.Enabled))
                    {
                        FieldId = (itemClusterIndexField.FieldId).ToString();
                        ErrType = "ClusterIndex";
                        int fieldID = itemClusterIndexField.FieldId;
                        // Field is looked up in the table's own field list and becomes 0 when no
                        // field has that id. FieldName comes from the index entry itself
                        // (FiledName, as spelled).
                        BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                        {
                            Profile = 5,
                            RecID = ProfileRECId,
                            TableName = itemMetaTable.Name,
                            Table = itemMetaTable.ID,
                            Field = itemMetaTable.Fields.Where(p => p.FieldID == fieldID).Select(o => o.FieldID).FirstOrDefault(),
                            FieldName = itemClusterIndexField.FiledName,
                            IsClusteredIndex = itemMetaTable.ClusterIndex.Id == idPrimIndex,
                            KeyNo = keyNo,
                            KeyFieldSequenceNo = keyFieldSequenceNo,
                            IsIndIncCol = itemClusterIndexField.IsIndxColIncl

                        };
                        BI4MetaDataTables.Add(BI4MetaData);

                        ProfileRECId = ProfileRECId + 1;

                        keyFieldSequenceNo = keyFieldSequenceNo + 1;
                    }
                }

                FieldId = string.Empty;
                ErrType = string.Empty;
                // This increment happens even when there is no cluster index, so other indexes
                // always start at KeyNo 2. A cluster index plus two other enabled indexes gives
                // keys 1, 2 and 3.
                keyNo = keyNo + 1;

                // Indices is enumerated without a null check, so a null list throws and is
                // reported as ERROR_1017.
                foreach (AXServerConnector.Model.Metadata.SIndic itemIndic in itemMetaTable.Indices)
                {
                    ErrType = "Indices";
                    if (itemIndic.Enabled)
                    {
                        // Non-cluster indexes are listed only when the table has a cluster index.
                        // The cluster index itself is skipped here by id, since it was already
                        // emitted. Fields of these indexes are not filtered by Enabled, and
                        // IsClusteredIndex keeps its default.
                        if (itemMetaTable.ClusterIndex != null)
                        {
                            if (itemMetaTable.ClusterIndex.Id != itemIndic.Id)
                            {
                                int keyFieldSequenceNo = 1;

                                foreach (AXServerConnector.Model.Metadata.DataField itemField in itemIndic.Fields)
                                {
                                    int fieldID = itemField.FieldId;
                                    // FieldName here holds the index field id as text, and only
                                    // for the error message.
                                    FieldName = (itemField.FieldId).ToString();
                                    BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                                    {
                                        Profile = 5,
                                        RecID = ProfileRECId,
                                        TableName = itemMetaTable.Name,
                                        Table = itemMetaTable.ID,
                                        Field = itemMetaTable.Fields.Where(p => p.FieldID == fieldID).Select(o => o.FieldID).FirstOrDefault(),
                                        FieldName = itemField.FiledName,
                                        KeyNo = keyNo,
                                        KeyFieldSequenceNo = keyFieldSequenceNo,
                                        IsIndIncCol = itemField.IsIndxColIncl

                                    };
                                    BI4MetaDataTables.Add(BI4MetaData);

                                    ProfileRECId = ProfileRECId + 1;

                                    keyFieldSequenceNo = keyFieldSequenceNo + 1;
                                }

                                // The key number advances once per emitted index, so disabled
                                // indexes and the cluster index use no number here.
                                keyNo = keyNo + 1;
                            }
                        }
                    }
                }
                FieldName = string.Empty;
                ErrType = string.Empty;
            }
            catch (Exception ex)
            {
                // The message reports the cluster index field id and the other index's field id
                // separately, each holding whatever was set when the failure happened. Both are
                // reset after their loops, so the one not involved shows empty.
                string error = string.Format("TableId: {0} TableName: {1}{6}ClusterIndexField:{2}{6}IndiceField{3}{6}ErrorType {4}{6}{5}"
                    , itemMetaTable.ID
                    , itemMetaTable.Name
                    , FieldId
                    , FieldName
                    , ErrType
                    , ex.Message
                    , Environment.NewLine);

                throw new BI4Exception("ERROR_1017", error, ex.InnerException, "DSMetaDataProfiles.Profile5");
            }
            return true;
        }
        /// <summary>
        /// Handles relationships made only of related-field pairs, building one profile 7 row per
        /// pair with ConditionType "1". Each row links a field of this table to a field of the
        /// related table. All rows share the incoming keyNo, and the method returns keyNo plus one
        /// for the caller's next relationship. Failures are rethrown as ERROR_1018.
        /// </summary>
        int Profile7Type1(List<AXServerConnector.Model.Metadata.STableMetadata> AXMetaData, AXServerConnector.Model.Metadata.STableMetadata itemMetaTable, AXServerConnector.Model.Metadata.TableRelationship itemTableRelationshipMetadata, int keyNo)
        {
            string TableName = itemMetaTable.Name;
            string TableID = itemMetaTable.ID.ToString();
            string TableRelTableId = string.Empty;
            string TableRelFieldId = string.Empty;

            try
            {
                // Select with an index numbers the pairs from 0, so KeyFieldSequenceNo here is
                // zero-based, unlike the one-based sequence in Profile5.
                foreach (var itemRelatedFieldRelationshipMetadata in itemTableRelationshipMetadata.RelatedFieldRelationships.Select((value, index) => new { value, index }))
                {
                    TableRelTableId = (itemRelatedFieldRelationshipMetadata.value.RelatedTableId).ToString();
                    TableRelFieldId = (itemRelatedFieldRelationshipMetadata.value.RelatedFieldId).ToString();
                    // The field name is looked up by FieldId in this table's fields; when none
                    // matches, FirstOrDefault yields null.
                    string FieldName = itemMetaTable.Fields.Where(p => p.FieldID == itemRelatedFieldRelationshipMetadata.value.FieldId).Select(a => a.Name).FirstOrDefault();
                    // Only this handler fills FieldType, and it uses the relationship sub type as
                    // text.
                    BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                    {
                        Profile = 7,
                        RecID = ProfileRECId,
                        TableName = itemMetaTable.Name,
                        Table = itemMetaTable.ID,
                        Field = itemRelatedFieldRelationshipMetadata.value.FieldId,
                        FieldName = FieldName,
                        FieldType = itemRelatedFieldRelationshipMetadata.value.RelationshipSubType.ToString(),
                        FieldLen = 0,
                        FieldIsDescription = 0,
                        RelationTable = itemRelatedFieldRelationshipMetadata.value.RelatedTableId,
                        RelationField = itemRelatedFieldRelationshipMetadata.value.RelatedFieldId,
                        Language = 0,
                        KeyNo = keyNo,
                        KeyFieldSequenceNo = itemRelatedFieldRelationshipMetadata.index,
                        ConditionType = "1"
                    };
                    BI4MetaDataTables.Add(BI4MetaData);
                    ProfileRECId = ProfileRECId + 1;
                }

                keyNo = keyNo + 1;

                // Cleared so that a failure after the loop is not reported with the last pair's
                // ids.
                TableRelTableId = string.Empty;
                TableRelFieldId = string.Empty;
            }
            catch (Exception ex)
            {
                string error = string.Format("TableId {0} TableName {1}{5}TableRelationTableId {2}{5}TableRelationFieldId {3}{5}{4}"
                    , TableID
                    , TableName
                    , TableRelTableId
                    , TableRelFieldId
                    , ex.Message
                    , Environment.NewLine );
                throw new BI4Exception("ERROR_1018", error, ex.InnerException, "DSMetaDataProfile.Profile7Type1");
            }

            return keyNo;
        }
        /// <summary>
        /// Handles relationships with related-field pairs plus related fixed-field conditions. Pair
        /// rows get ConditionType "21", followed by fixed-value rows with "22", all under one
        /// keyNo. Each group numbers its own KeyFieldSequenceNo from 0, so two pairs and one fixed
        /// condition give sequences 0, 1 and 0. Failures are rethrown as ERROR_1019.
        /// </summary>
        int Profile7Type2(List<AXServerConnector.Model.Metadata.STableMetadata> AXMetaData, AXServerConnector.Model.Metadata.STableMetadata itemMetaTable, AXServerConnector.Model.Metadata.TableRelationship itemTableRelation, int keyNo)
        {
            string TableName = itemMetaTable.Name;
            string TableID = itemMetaTable.ID.ToString();
            string TableRelTableId = string.Empty;
            string TableRelFieldId = string.Empty;

            try
            {

                foreach (var itemRelatedFieldRelationshipMetadata in itemTableRelation.RelatedFieldRelationships.Select((value, index) => new { value, index }))
                {
                    TableRelTableId = (itemRelatedFieldRelationshipMetadata.value.RelatedTableId).ToString();
                    TableRelFieldId = (itemRelatedFieldRelationshipMetadata.value.RelatedFieldId).ToString();
                    BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                    {
                        Profile = 7,
                        RecID = ProfileRECId,
                        TableName = itemMetaTable.Name,
                        Table = itemMetaTable.ID,
                        Field = itemRelatedFieldRelationshipMetadata.value.FieldId,
                        FieldName = itemMetaTable.Fields.Where(p => p.FieldID == itemRelatedFieldRelationshipMetadata.value.FieldId).Select(o => o.Name).FirstOrDefault(),
                        FieldLen = 0,
                        FieldIsDescription = 0,
                        RelationTable = itemRelatedFieldRelationshipMetadata.value.RelatedTableId,
                        RelationField = itemRelatedFieldRelationshipMetadata.value.RelatedFieldId,
                        Language = 0,
                        KeyNo = keyNo,
                        KeyFieldSequenceNo = itemRelatedFieldRelationshipMetadata.index,
                        ConditionType = "21"
                    };
                    BI4MetaDataTables.Add(BI4MetaData);
                    ProfileRECId = ProfileRECId + 1;
                }

                TableRelTableId = string.Empty;
                TableRelFieldId = string.Empty;

                foreach (var itemRelatedFixedFieldRelationshipMetadata in itemTableRelation.RelatedFixedFieldRelationships.Select((value, index) => new { value, index }))
                {
                    TableRelTableId = (itemRelatedFixedFieldRelationshipMetadata.value.RelatedTableId).ToString();
                    TableRelFieldId = (itemRelatedFixedFieldRelationshipMetadata.value.RelatedFieldId).ToString();
                    // Related fixed-field rows have Field 0 and no FieldName. The condition is
                    // described by the related table and field plus ConditionValue, which is the
                    // fixed value as text.
                    BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                    {
                        Profile = 7,
                        RecID = ProfileRECId,
                        TableName = itemMetaTable.Name,
                        Table = itemMetaTable.ID,
                        Field = 0,
                        FieldLen = 0,
                        FieldIsDescription = 0,
                        RelationTable = itemRelatedFixedFieldRelationshipMetadata.value.RelatedTableId,
                        RelationField = itemRelatedFixedFieldRelationshipMetadata.value.RelatedFieldId,
                        Language = 0,
                        KeyNo = keyNo,
                        KeyFieldSequenceNo = itemRelatedFixedFieldRelationshipMetadata.index,
                        ConditionValue = itemRelatedFixedFieldRelationshipMetadata.value.Value.ToString(),
                        ConditionType = "22"
                    };
                    BI4MetaDataTables.Add(BI4MetaData);
                    ProfileRECId = ProfileRECId + 1;
                }

                keyNo = keyNo + 1;
                TableRelTableId = string.Empty;
                TableRelFieldId = string.Empty;
            }
            catch (Exception ex)
            {
                string error = string.Format("TableId {0} TableName {1}{5}TableRelationTableId {2}{5}TableRelationFieldId {3}{5}{4}"
                    , TableID
                    , TableName
                    , TableRelTableId
                    , TableRelFieldId
                    , ex.Message
                    , Environment.NewLine);
                throw new BI4Exception("ERROR_1019", error, ex.InnerException, "DSMetaDataProfile.Profile7Type2");
            }

            return keyNo;
        }

        /// <summary>
        /// Handles relationships with all three lists filled, building rows in a fixed order under
        /// one keyNo. Related-field pairs ("31") come first, then related fixed-field conditions
        /// ("32"), then fixed conditions on this table's own fields ("33"). Each group's sequence
        /// starts at 0. ErrType names the group in progress for the ERROR_1020 message.
        /// </summary>
        int Profile7Type3(List<AXServerConnector.Model.Metadata.STableMetadata> AXMetaData, AXServerConnector.Model.Metadata.STableMetadata itemTableMetadata, AXServerConnector.Model.Metadata.TableRelationship itemTableRelationshipMetadata, int keyNo)
        {
            string TableName = itemTableMetadata.Name;
            string TableID = itemTableMetadata.ID.ToString();
            string TableRelTableId = string.Empty;
            string TableRelFieldId = string.Empty;
            string ErrType = string.Empty;
            try
            {

                foreach (var itemRelatedFieldRelationshipMetadata in itemTableRelationshipMetadata.RelatedFieldRelationships.Select((value, index) => new { value, index }))
                {
                    TableRelTableId = (itemRelatedFieldRelationshipMetadata.value.RelatedTableId).ToString();
                    TableRelFieldId = (itemRelatedFieldRelationshipMetadata.value.RelatedFieldId).ToString();
                    ErrType = "RelatedFieldRelationships";
                    BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                    {
                        Profile = 7,
                        RecID = ProfileRECId,
                        TableName = itemTableMetadata.Name,
                        Table = itemTableMetadata.ID,
                        Field = itemRelatedFieldRelationshipMetadata.value.FieldId,
                        FieldName = itemTableMetadata.Fields.Where(p => p.FieldID == itemRelatedFieldRelationshipMetadata.value.FieldId).Select(o => o.Name).FirstOrDefault(),
                        FieldLen = 0,
                        FieldIsDescription = 0,
                        RelationTable = itemRelatedFieldRelationshipMetadata.value.RelatedTableId,
                        RelationField = itemRelatedFieldRelationshipMetadata.value.RelatedFieldId,
                        Language = 0,
                        KeyNo = keyNo,
                        KeyFieldSequenceNo = itemRelatedFieldRelationshipMetadata.index,
                        ConditionType = "31"
                    };
                    BI4MetaDataTables.Add(BI4MetaData);
                    ProfileRECId = ProfileRECId + 1;
                }

                TableRelTableId = string.Empty;
                TableRelFieldId = string.Empty;

                foreach (var itemRelatedFixedFieldRelationshipMetadata in itemTableRelationshipMetadata.RelatedFixedFieldRelationships.Select((value, index) => new { value, index }))
                {
                    TableRelTableId = (itemRelatedFixedFieldRelationshipMetadata.value.RelatedTableId).ToString();
                    TableRelFieldId = (itemRelatedFixedFieldRelationshipMetadata.value.RelatedFieldId).ToString();
                    ErrType = "RelatedFixedFieldRelationships";
                    BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                    {
                        Profile = 7,
                        RecID = ProfileRECId,
                        TableName = itemTableMetadata.Name,
                        Table = itemTableMetadata.ID,
                        Field = 0,
                        FieldLen = 0,
                        FieldIsDescription = 0,
                        RelationTable = itemRelatedFixedFieldRelationshipMetadata.value.RelatedTableId,
                        RelationField = itemRelatedFixedFieldRelationshipMetadata.value.RelatedFieldId,
                        Language = 0,
                        KeyNo = keyNo,
                        KeyFieldSequenceNo = itemRelatedFixedFieldRelationshipMetadata.index,
                        ConditionValue = itemRelatedFixedFieldRelationshipMetadata.value.Value.ToString(),
                        ConditionType = "32"
                    };
                    BI4MetaDataTables.Add(BI4MetaData);
                    ProfileRECId = ProfileRECId + 1;
                }

                TableRelTableId = string.Empty;
                TableRelFieldId = string.Empty;

                foreach (var itemFixedFieldRelationshipMetadata in itemTableRelationshipMetadata.FixedFieldRelationships.Select((value, index) => new { value, index }))
                {
                    // In this loop the two error-context variables hold this table's field id and
                    // the fixed value, not a related table and field.
                    TableRelTableId = (itemFixedFieldRelationshipMetadata.value.FieldId).ToString();
                    TableRelFieldId = (itemFixedFieldRelationshipMetadata.value.Value).ToString();
                    ErrType = "FixedFieldRelationships";
                    // Fixed conditions apply to this table's own field, so Field and FieldName
                    // describe that field while RelationTable and RelationField stay 0.
                    BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                    {
                        Profile = 7,
                        RecID = ProfileRECId,
                        TableName = itemTableMetadata.Name,
                        Table = itemTableMetadata.ID,
                        Field = itemFixedFieldRelationshipMetadata.value.FieldId,
                        FieldName = itemTableMetadata.Fields.Where(p => p.FieldID == itemFixedFieldRelationshipMetadata.value.FieldId).Select(o => o.Name).FirstOrDefault(),
                        FieldLen = 0,
                        FieldIsDescription = 0,
                        RelationTable = 0,
                        RelationField = 0,
                        Language = 0,
                        KeyNo = keyNo,
                        KeyFieldSequenceNo = itemFixedFieldRelationshipMetadata.index,
                        ConditionValue = itemFixedFieldRelationshipMetadata.value.Value.ToString(),
                        ConditionType = "33"
                    };
                    BI4MetaDataTables.Add(BI4MetaData);
                    ProfileRECId = ProfileRECId + 1;
                }

                keyNo = keyNo + 1;

                TableRelTableId = string.Empty;
                TableRelFieldId = string.Empty;
            }
            catch (Exception ex)
            {
                string error = string.Format("TableId {0} TableName {1}{6}Error type{2}{6}TableRelationTableId {3}{6}TableRelationFieldId {4}{6}Message {5}"
                    , TableID
                    , TableName
                    , ErrType
                    , TableRelTableId
                    , TableRelFieldId
                    , ex.Message
                    , Environment.NewLine
            );
                throw new BI4Exception("ERROR_1020", error, ex.InnerException, "DSMetaDataProfile.Profile7Type3");
            }

            return keyNo;
        }

        /// <summary>
        /// Handles relationships with related-field pairs and fixed conditions on this table's
        /// fields but no related fixed fields. Pair rows get "41" and fixed rows get "42", all
        /// under one keyNo with sequences from 0. Only this handler sets RelationTableName, using
        /// the relationship's name. Failures are rethrown as ERROR_1021.
        /// </summary>
        int Profile7Type4(List<AXServerConnector.Model.Metadata.STableMetadata> AXMetaData, AXServerConnector.Model.Metadata.STableMetadata itemTableMetadata, AXServerConnector.Model.Metadata.TableRelationship itemTableRelationshipMetadata, int keyNo)
        {
            string TableName = itemTableMetadata.Name;
            string TableID = itemTableMetadata.ID.ToString();
            string TableRelTableId = string.Empty;
            string TableRelFieldId = string.Empty;
            string ErrType = string.Empty;
            // Keeps the related table id of the last pair visited, which the fixed-condition rows
            // below reuse.
            int RelatedTableId = 0;

            try
            {
                foreach (var itemRelatedFieldRelationshipMetadata in itemTableRelationshipMetadata.RelatedFieldRelationships.Select((value, index) => new { value, index }))
                {
                    RelatedTableId = itemRelatedFieldRelationshipMetadata.value.RelatedTableId;
                    TableRelTableId = (itemRelatedFieldRelationshipMetadata.value.RelatedTableId).ToString();
                    TableRelFieldId = (itemRelatedFieldRelationshipMetadata.value.RelatedFieldId).ToString();
                    ErrType = "RelatedFieldRelationships";
                    BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                    {
                        Profile = 7,
                        RecID = ProfileRECId,
                        TableName = itemTableMetadata.Name,
                        Table = itemTableMetadata.ID,
                        Field = itemRelatedFieldRelationshipMetadata.value.FieldId,
                        FieldName = itemTableMetadata.Fields.Where(p => p.FieldID == itemRelatedFieldRelationshipMetadata.value.FieldId).Select(o => o.Name).FirstOrDefault(),
                        FieldLen = 0,
                        FieldIsDescription = 0,
                        RelationTableName = itemTableRelationshipMetadata.Name,
                        RelationTable = itemRelatedFieldRelationshipMetadata.value.RelatedTableId,
                        RelationField = itemRelatedFieldRelationshipMetadata.value.RelatedFieldId,
                        Language = 0,
                        KeyNo = keyNo,
                        KeyFieldSequenceNo = itemRelatedFieldRelationshipMetadata.index,
                        ConditionType = "41"
                    };
                    BI4MetaDataTables.Add(BI4MetaData);
                    ProfileRECId = ProfileRECId + 1;
                }

                TableRelTableId = string.Empty;
                TableRelFieldId = string.Empty;

                foreach (var itemFixedFieldRelationshipMetadata in itemTableRelationshipMetadata.FixedFieldRelationships.Select((value, index) => new { value, index }))
                {
                    TableRelTableId = (itemFixedFieldRelationshipMetadata.value.FieldId).ToString();
                    TableRelFieldId = (itemFixedFieldRelationshipMetadata.value.Value).ToString();
                    ErrType = "FixedFieldRelationships";
                    // RelationTable comes from the last pair's related table. The caller only
                    // sends relationships with at least one pair, so this value is set by now. For
                    // example, pairs pointing to tables 100 and then 200 make every fixed row
                    // carry 200.
                    BI4MetaDataTable BI4MetaData = new BI4MetaDataTable()
                    {
                        Profile = 7,
                        RecID = ProfileRECId,
                        TableName = itemTableMetadata.Name,
                        Table = itemTableMetadata.ID,
                        Field = itemFixedFieldRelationshipMetadata.value.FieldId,
                        FieldName = itemTableMetadata.Fields.Where(p => p.FieldID == itemFixedFieldRelationshipMetadata.value.FieldId).Select(o => o.Name).FirstOrDefault(),
                        FieldLen = 0,
                        FieldIsDescription = 0,
                        RelationTable = RelatedTableId,
                        RelationField = 0,
                        RelationTableName = itemTableRelationshipMetadata.Name,
                        Language = 0,
                        KeyNo = keyNo,
                        KeyFieldSequenceNo = itemFixedFieldRelationshipMetadata.index,
                        ConditionValue = itemFixedFieldRelationshipMetadata.value.Value.ToString(),
                        ConditionType = "42"
                    };
                    BI4MetaDataTables.Add(BI4MetaData);
                    ProfileRECId = ProfileRECId + 1;
                }

                TableRelTableId = string.Empty;
                TableRelFieldId = string.Empty;
                keyNo = keyNo + 1;
            }
            catch (Exception ex)
            {
                string error = string.Format("TableId {0} TableName {1}{6}Error type{2}{6}TableRelationTableId {3}{6}TableRelationFieldId {4}{6}Message {5}"
                    , TableID
                    , TableName
                    , ErrType
                    , TableRelTableId
                    , TableRelFieldId
                    , ex.Message
                    , Environment.NewLine);
                throw new BI4Exception("ERROR_1021", error, ex.InnerException, "DSMetaDataProfile.Profile7Type4");
            }

            return keyNo;
        }

        /// <summary>
        /// Entry point for enum metadata. It runs Profile3 and then Profile4 over the same enum
        /// translations, so all profile 3 rows come before profile 4 rows in BI4MetaDataEnums and
        /// in RecID order. RecIDs continue from wherever the shared counter stands, for example
        /// after a table call on the same instance. Returns true when both complete.
        /// </summary>
        public bool MetaDataEnumProfiles(List<AXServerConnector.Model.Metadata.SLangDesc> languageInfo, List<TranslationsTablesFields> translatedTablFields, List<AXServerConnector.Model.Metadata.AXEnumTranslation> ArrayEnumMetaData)
        {
            string EnumId = string.Empty;

            try
            {
                MeasureStart = DateTime.Now;

                int itemTable = 0;

                if (Profile3(ArrayEnumMetaData, languageInfo) == false)
                    return false;
                if (Profile4(ArrayEnumMetaData, languageInfo) == false)
                    return false;
            }
            catch (BI4Exception bie) { throw bie; }
            catch (Exception exception)
            {
                // Errors already wrapped by Profile3 or Profile4 pass through unchanged; any other
                // error becomes ERROR_1022 carrying the original message.
                throw new BI4Exception("ERROR_1022", exception.Message, exception.InnerException, "DSMetaDataProfiles.MetaDataEnumProfiles");
            }

            return true;
        }

        /// <summary>
        /// Builds one profile 3 row per enum value, for the en-US translation set only. Enums are
        /// ordered by Id and values keep their stored order. It returns true or throws; failures
        /// are rethrown as ERROR_1015 with the enum and value being processed.
        /// </summary>
        bool Profile3(List<AXServerConnector.Model.Metadata.AXEnumTranslation> ArrayEnumMetaData, List<AXServerConnector.Model.Metadata.SLangDesc> languageInfo)
        {
            string EnumId = string.Empty;
            string EnumName = string.Empty;
            string Integer = string.Empty;
            string OptText = string.Empty;

            try
            {
                foreach (AXServerConnector.Model.Metadata.AXEnumTranslation itemEnumMetaData in ArrayEnumMetaData)
                {

                    // Matched ignoring case, so "en-US" and "EN-US" both qualify. If several
                    // translation sets are en-US, each one produces its own rows.
                    if (itemEnumMetaData.Language.ToUpper() == "EN-US")
                    {
                        foreach (AXServerConnector.Model.Metadata.AXEnum itemAXEnum in itemEnumMetaData.AXEnums.OrderBy(l => l.Id))
                        {
                            EnumId = (itemAXEnum.Id).ToString();
                            EnumName = itemAXEnum.Name;
                            foreach (AXServerConnector.Model.Metadata.SAXEnumValue itemAXEnumValue in itemAXEnum.EnumEntries)
                            {
                                Integer = (itemAXEnumValue.IntValue).ToString();
                                OptText = itemAXEnumValue.Name;
                                // Language is the LCID of the first selected language whose ISO
                                // code exactly equals the set's language; with no match it is 0.
                                BI4MetaDataEnum BI4MetaData = new BI4MetaDataEnum()
                                {
                                    Profile = 3,
                                    RecID = ProfileRECId,
                                    Language = languageInfo.Where(l => l.ISOCode == itemEnumMetaData.Language).Select(f => f.LCID).FirstOrDefault(),
                                    EnumId = itemAXEnum.Id,
                                    EnumName = itemAXEnum.Name,
                                    OptionInteger = itemAXEnumValue.IntValue,
                                    OptionText = itemAXEnumValue.Name
                                };
                                BI4MetaDataEnums.Add(BI4MetaData);
                                ProfileRECId = ProfileRECId + 1;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string error = string.Format("EnumId {0} EnumName {1}{5}EnumOptionInteger {2}{5}EnumOptionText {3}{5}{4}"
                    , EnumId
                    , EnumName
                    , Integer
                    , OptText
                    , ex.Message
                    , Environment.NewLine);
                throw new BI4Exception("ERROR_1015", error, ex.InnerException, "DSMetaDataProfiles.Profile3");
            }

            return true;
        }
        /// <summary>
        /// Builds one profile 4 row per enum value for every translation set, including en-US, so
        /// en-US values appear both here and in Profile3. Language comes from the same exact ISO
        /// code lookup, with 0 when there is no match. Failures are rethrown as ERROR_1016 with the
        /// language, enum and value in progress.
        /// </summary>
        bool Profile4(List<AXServerConnector.Model.Metadata.AXEnumTranslation> ArrayEnumMetaData, List<AXServerConnector.Model.Metadata.SLangDesc> languageInfo)
        {
            string EnumId = string.Empty;
            string EnumName = string.Empty;
            string Translation = string.Empty;
            string Integer = string.Empty;
            string OptText = string.Empty;
            string Language = string.Empty;


            try
            {
                foreach (AXServerConnector.Model.Metadata.AXEnumTranslation itemAXEnumTran in ArrayEnumMetaData)
                {

                    Language = itemAXEnumTran.Language;

                    foreach (AXServerConnector.Model.Metadata.AXEnum itemAXEn in itemAXEnumTran.AXEnums.OrderBy(l => l.Id))
                    {
                        EnumId = (itemAXEn.Id).ToString();
                        EnumName = itemAXEn.Name;
                        // An index loop is used so that the first value can be picked out below.
                        for (int i = 0; i < itemAXEn.EnumEntries.Count; i++)
                        {
                            Integer = (itemAXEn.EnumEntries[i].IntValue).ToString();
                            OptText = itemAXEn.EnumEntries[i].Name;
                            BI4MetaDataEnum BI4MetaData = new BI4MetaDataEnum()
                            {
                                Profile = 4,
                                RecID = ProfileRECId,
                                OptionInteger = itemAXEn.EnumEntries[i].IntValue,
                                OptionText = itemAXEn.EnumEntries[i].Name,
                                EnumId = itemAXEn.Id,
                                EnumName = itemAXEn.Name,
                                Language =  languageInfo.Where(l => l.ISOCode == itemAXEnumTran.Language).Select(f => f.LCID).FirstOrDefault()
                            };
                            // The enum's label goes only on the row for its first value, so each
                            // enum carries its label once per language. An enum with no values
                            // produces no rows, so its label is not recorded. For values 0, 1 and
                            // 2 in one language, only the row for value 0 has Translation set.
                            if (i == 0)
                                BI4MetaData.Translation = itemAXEn.LabelString;

                            BI4MetaDataEnums.Add(BI4MetaData);
                            ProfileRECId = ProfileRECId + 1;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                string error = string.Format("Translation {0}{6}EnumId {1}{6}EnumName {2}{6}Enum OptionInteger {3}{6}Enum OptionText {4}{6}{5}"
                                            , Language
                                            , EnumId
                                            , EnumName
                                            , Integer
                                            , OptText
                                            , ex.Message
                                            , Environment.NewLine);
                throw new BI4Exception("ERROR_1016", error, ex.InnerException, "DSMetaDataProfiles.Profile4");
            }

            return true;
        }

    }

}
