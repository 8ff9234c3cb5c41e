/*
 * Maps NAV metadata XML, read by XmlSerializer in the MetaObjects namespace, onto plain classes,
 * and turns extension-table deltas into MetaTable models. getMetaTable builds a table from runtime
 * deltas in a fixed order: it copies Normal fields, takes clustered keys from the parent table,
 * parses those keys into field IDs grouped by key size, and then derives lookup fields that point
 * back at the parent table. getMetaTableDeltas builds a simpler table from the fields of a
 * ContentWrite and sets no keys or relations. MetaTableMapper keeps no state, so each call depends
 * only on its arguments.
 */
using RenveRex.Model.Nav;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RenveRex.Model.Dynamics.Nav
{
    /// <summary>
    /// An added field as written in the metadata XML. Each scalar property is one attribute and
    /// TableRelations and CalculationFormula are child elements. An int-typed attribute that is
    /// present but not an integer makes XmlSerializer fail. An absent one leaves 0, and an absent
    /// string attribute or element leaves null.
    /// </summary>
    [XmlRoot(ElementName = "FieldAdd", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class FieldAdd
    {
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }
        [XmlAttribute(AttributeName = "ID")]
        public int ID { get; set; }
        [XmlAttribute(AttributeName = "Datatype")]
        public string Datatype { get; set; }
        [XmlAttribute(AttributeName = "SourceAppId")]
        public string SourceAppId { get; set; }
        [XmlAttribute(AttributeName = "SourceAppVersion")]
        public string SourceAppVersion { get; set; }
        [XmlAttribute(AttributeName = "SourceExtensionType")]
        public string SourceExtensionType { get; set; }
        [XmlAttribute(AttributeName = "CaptionML")]
        public string CaptionML { get; set; }
        [XmlAttribute(AttributeName = "FieldClass")]
        public string FieldClass { get; set; }
        [XmlAttribute(AttributeName = "Editable")]
        public int Editable { get; set; }
        [XmlAttribute(AttributeName = "ObsoleteState")]
        public string ObsoleteState { get; set; }
        [XmlAttribute(AttributeName = "ValidateTableRelation")]
        public int ValidateTableRelation { get; set; }
        [XmlAttribute(AttributeName = "TestTableRelation")]
        public int TestTableRelation { get; set; }
        [XmlAttribute(AttributeName = "SignDisplacement")]
        public int SignDisplacement { get; set; }
        [XmlAttribute(AttributeName = "DataClassification")]
        public string DataClassification { get; set; }
        /// <summary>
        /// A child element, not an attribute, so it stays null when the FieldAdd element has no
        /// TableRelations child.
        /// </summary>
        [XmlElement(ElementName = "TableRelations", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
        public TableRelations TableRelations { get; set; }
        /// <summary>
        /// Parsed as an integer, so a missing DataLength attribute reads as 0 rather than null.
        /// </summary>
        [XmlAttribute(AttributeName = "DataLength")]
        public int DataLength { get; set; }
        [XmlAttribute(AttributeName = "DateFormula")]
        public int DateFormula { get; set; }
        [XmlAttribute(AttributeName = "Numeric")]
        public int Numeric { get; set; }
        [XmlAttribute(AttributeName = "OnValidate")]
        public string OnValidate { get; set; }
        [XmlAttribute(AttributeName = "OptionString")]
        public string OptionString { get; set; }
        [XmlElement(ElementName = "CalculationFormula", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
        public CalculationFormula CalculationFormula { get; set; }
        [XmlAttribute(AttributeName = "OptionCaptionML")]
        public string OptionCaptionML { get; set; }
        [XmlAttribute(AttributeName = "EnumTypeId")]
        public int EnumTypeId { get; set; }
        [XmlAttribute(AttributeName = "EnumTypeName")]
        public string EnumTypeName { get; set; }
    }

    /// <summary>
    /// A relation as it appears in the XML. TableID and FieldID stay strings here and are not
    /// converted to numbers on read.
    /// </summary>
    [XmlRoot(ElementName = "TableRelations", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class TableRelations
    {
        [XmlAttribute(AttributeName = "TableID")]
        public string TableID { get; set; }
        [XmlAttribute(AttributeName = "TableName")]
        public string TableName { get; set; }
        [XmlAttribute(AttributeName = "FieldID")]
        public string FieldID { get; set; }
        /// <summary>
        /// XmlElement on a list means every Filters element sits directly under TableRelations with
        /// no wrapping element, and each one becomes one list item.
        /// </summary>
        [XmlElement(ElementName = "Filters", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
        public List<Filters> Filters { get; set; }
    }

    /// <summary>
    /// Holds the same four attributes as Filter but binds the element name Filters, which occurs
    /// under TableRelations.
    /// </summary>
    [XmlRoot(ElementName = "Filters", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class Filters
    {
        [XmlAttribute(AttributeName = "FilterGroup")]
        public string FilterGroup { get; set; }
        [XmlAttribute(AttributeName = "FieldID")]
        public string FieldID { get; set; }
        [XmlAttribute(AttributeName = "FilterType")]
        public string FilterType { get; set; }
        [XmlAttribute(AttributeName = "FilterValue")]
        public string FilterValue { get; set; }
    }

    /// <summary>
    /// Binds the element name Filter, which occurs inside TableFilters. The attributes match those
    /// of Filters.
    /// </summary>
    [XmlRoot(ElementName = "Filter", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class Filter
    {
        [XmlAttribute(AttributeName = "FilterGroup")]
        public string FilterGroup { get; set; }
        [XmlAttribute(AttributeName = "FieldID")]
        public string FieldID { get; set; }
        [XmlAttribute(AttributeName = "FilterType")]
        public string FilterType { get; set; }
        [XmlAttribute(AttributeName = "FilterValue")]
        public string FilterValue { get; set; }
    }

    /// <summary>
    /// Wrapper element whose repeated Filter children are collected into one list.
    /// </summary>
    [XmlRoot(ElementName = "TableFilters", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class TableFilters
    {
        [XmlElement(ElementName = "Filter", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
        public List<Filter> Filter { get; set; }
    }

    /// <summary>
    /// The formula element of a field. FlowType, ReverseSign, Table and Field are kept as raw
    /// strings, so no value is checked or converted on read.
    /// </summary>
    [XmlRoot(ElementName = "CalculationFormula", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class CalculationFormula
    {
        [XmlElement(ElementName = "TableFilters", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
        public TableFilters TableFilters { get; set; }
        [XmlAttribute(AttributeName = "FlowType")]
        public string FlowType { get; set; }
        [XmlAttribute(AttributeName = "ReverseSign")]
        public string ReverseSign { get; set; }
        [XmlAttribute(AttributeName = "Table")]
        public string Table { get; set; }
        [XmlAttribute(AttributeName = "Field")]
        public string Field { get; set; }
    }

    /// <summary>
    /// A change to an existing target, identified by the TargetID and TargetType strings, carrying
    /// a new CaptionML.
    /// </summary>
    [XmlRoot(ElementName = "FieldChange", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class FieldChange
    {
        [XmlAttribute(AttributeName = "TargetID")]
        public string TargetID { get; set; }
        [XmlAttribute(AttributeName = "TargetType")]
        public string TargetType { get; set; }
        [XmlAttribute(AttributeName = "CaptionML")]
        public string CaptionML { get; set; }
    }

    /// <summary>
    /// Has no fields, so one instance can serve any number of calls, and results never depend on
    /// earlier calls.
    /// </summary>
    public class MetaTableMapper
    {

        public MetaTableMapper() { }

        /// <summary>
        /// Builds the model of an extension table from its runtime deltas. Only Normal fields are
        /// copied. When the extension defines no keys, it takes over the parent's clustered keys.
        /// When no copied field has a table relation, lookup fields are derived from those keys.
        /// </summary>
        public MetaTable getMetaTable(MetadataRuntimeDeltas source, Guid TableGUID, string NavAppObjMDObjectName, Guid IDNavApp, string NavAppTableName, int parentTableID, MetaTable parentTable = null)
        {
            // Unlike getMetaTableDeltas, ID and Name come from source and TableName is not set.
            // FieldGroups gets a bare object, and Fields and Keys start empty so that the steps
            // below can append to them.
            MetaTable artifactClass = new MetaTable()
            {
                ID = source.ID,
                Name = source.Name,
                IsExtensionTable = true,
                TableNameExt = NavAppTableName,
                ParentTableID = parentTableID,
                NavAppID = IDNavApp,
                NavAppObjMDObjectName = NavAppObjMDObjectName,
                Fields = new List<MetaTableField>(),
                FieldGroups = new object(),
                Keys = new List<MetaTableKey>(),
            };

            // When FieldAdd is null no fields are copied. The lookup step below still runs,
            // because All over an empty Fields list is true.
            if (source.FieldAdd != null)
            {
                // Matches FieldClass by upper-casing it, so "Normal" and "NORMAL" are both kept.
                // Fields with a null FieldClass and all other classes are skipped.
                foreach (var item in source.FieldAdd.Where(l => l.FieldClass != null && l.FieldClass.ToUpper() == "NORMAL"))
                {
                    // SourceExtensionType is stored as ExtendedDatatype. TableRelations is not set
                    // from item here, and the lookup step below tests exactly that property.
                    var fieldC = new MetaTableField()
                    {
                        ID = item.ID,
                        Datatype = item.Datatype,
                        DataLength = item.DataLength,
                        FieldClass = item.FieldClass,
                        Name = item.Name,
                        CaptionML = item.CaptionML,
                        SignDisplacement = item.SignDisplacement,
                        Editable = item.Editable,
                        Numeric = item.Numeric,
                        DateFormula = item.DateFormula,
                        ValidateTableRelation = item.ValidateTableRelation,
                        TestTableRelation = item.TestTableRelation,
                        ExtendedDatatype = item.SourceExtensionType,
                        SourceAppId = item.SourceAppId,
                        OptionCaptionML = item.OptionCaptionML,
                        OptionString = item.OptionString,
                        EnumTypeId = item.EnumTypeId,
                        EnumTypeName = item.EnumTypeName
                    };
                    // Copied fields keep the order they have in source, and derived lookup fields
                    // are appended after them.
                    artifactClass.Fields.Add(fieldC);
                }
            }

            // Keys was just created empty, so in practice this runs whenever the parent has keys.
            // Only clustered keys (Clustered == 1) are taken. The same MetaTableKey instances are
            // added, so both tables share them.
            if (artifactClass != null && artifactClass.Keys != null && artifactClass.Keys.Count == 0 &&  parentTable != null && parentTable.Keys != null && parentTable.Keys.Count > 0)
            {
                foreach (var key in parentTable.Keys.Where(l => l.Clustered == 1))
                {
                    artifactClass.Keys.Add(key);
                }
            }

            // Let's try to find out more on primary key of BC table

            var primaryKey = new Dictionary<int, List<int>>();
            var primaryKeys = new List<int>();

            var firstLevelKeys = new List<int>();
            var secondLevelKeys = new List<int>();
            var primaryForCompressKeys = new List<int>();

            // With no keys this loop does nothing, every list stays empty, and no lookup fields
            // are derived.
            foreach (var item in artifactClass.Keys)
            {
                // A key string such as "Field1,Field2" loses its backslashes and is split on
                // commas. Each part then loses the "Field" prefix, giving IDs 1 and 2. A part that
                // is not a number after this makes Int32.Parse throw.
                var fields = item.Key.Replace(@"\", "").Split(',');

                foreach (string f in fields)
                {
                    // Int32.Parse accepts surrounding whitespace, so "Field1, Field2" still gives
                    // 1 and 2, because the second part " 2" parses. Replace removes every
                    // occurrence of "Field" in the part, not only a leading one.
                    int keyID = Int32.Parse(f.Replace("Field", ""));


                    // IDs from single-field keys go to the first-level list, and IDs from
                    // multi-field keys to the second-level list. An ID is listed only once per
                    // list. For example, keys "Field1" and "Field1,Field2" give first [1] and
                    // second [1, 2].
                    if (fields.Count() == 1)
                    {
                        if (!firstLevelKeys.Exists(l => l == keyID))
                        {
                            firstLevelKeys.Add(keyID);
                        }

                    }
                    else if (fields.Count() >= 2)
                    {
                        // The two lists are checked separately, so an ID that is both a
                        // single-field key and part of a multi-field key appears in each.
                        if (!secondLevelKeys.Exists(l => l == keyID))
                        {
                            secondLevelKeys.Add(keyID);
                        }
                    }

                }
            }

            // The dictionary key chooses the relation branch below. Entries 21 and 333 are never
            // filled here, so only 1 and 41 can yield relations, because empty lists are filtered
            // out.
            primaryKey.Add(1, firstLevelKeys);
            // Entries are added in the order 1, 21, 41, 333, and the relation step below works
            // through them in that order.
            primaryKey.Add(21, primaryKeys);
            primaryKey.Add(41, secondLevelKeys);
            primaryKey.Add(333, primaryForCompressKeys);

            //Tohle udela lookup

            if (artifactClass != null && artifactClass.Fields != null && artifactClass.Fields.All(l => l.TableRelations == null))
            {
                // A list is non-empty only if keys were copied from parentTable, so parentTable is
                // non-null whenever its Fields are read below. An ID present under both 1 and 41
                // yields two derived fields with the same ID.
                foreach (var k in primaryKey.Where(l => l.Value.Count > 0))
                {
                    // This is reset for each dictionary entry, so within one entry the FIELD
                    // filter relation is attached to the first matching field only.
                    bool filterIsSet = false;
                    // IDs are handled in list order, so for entry 41 the first ID that matches a
                    // parent field with relations is the one that gets the FIELD filter.
                    foreach (var fID in k.Value)
                    {
                        // For each key field ID, every parent field with relations and the same ID
                        // yields a new field that is appended to this table.
                        foreach (var field in parentTable.Fields.Where(l => l.TableRelations != null))
                        {

                            // Only parent fields whose TableRelations is non-null are scanned. A
                            // key field without relations in the parent produces no derived field.
                            if (fID == field.ID)
                            {
                                // Only ID, Name, Datatype, FieldClass and DataLength are copied
                                // from the parent field. Caption, option and enum values are not
                                // carried over.
                                MetaTableField newField = new MetaTableField()
                                {
                                    ID = fID,
                                    Name = field.Name,
                                    Datatype = field.Datatype,
                                    FieldClass = field.FieldClass,
                                    DataLength = field.DataLength
                                };
                                if (newField.TableRelations == null)
                                {
                                    newField.TableRelations = new List<MetaTableFieldTableRelations>();
                                    // A single-field key becomes a plain relation back to the
                                    // parent table on that field.
                                    if (k.Key == 1)
                                    {
                                        // Relates the field to the same field ID in the parent
                                        // table. FieldID is stored as text because the relation
                                        // type holds it as a string.
                                        newField.TableRelations.Add(new MetaTableFieldTableRelations()
                                        {
                                            TableID = parentTable.ID,
                                            FieldID = field.ID.ToString(),
                                            TableName = parentTable.Name,

                                        });
                                    }
                                    else if (k.Key == 41)
                                    {
                                        //do not set twice the relation to table
                                        if (!filterIsSet)
                                        {
                                            // The filter points at the key field and uses the
                                            // list's second ID as FilterValue. For example, list
                                            // [1, 2] on field 1 gives FieldID "1" and FilterValue
                                            // "2".
                                            var tableRelationFilters = new MetaTableFieldTableRelationsFilters
                                            {
                                                FilterType = "FIELD",
                                                FieldID = fID.ToString(),
                                                FilterValue = k.Value[1].ToString()
                                            };

                                            var filters = new List<MetaTableFieldTableRelationsFilters>();
                                            filters.Add(tableRelationFilters);

                                            newField.TableRelations.Add(new MetaTableFieldTableRelations()
                                            {
                                                TableID = parentTable.ID,
                                                FieldID = field.ID.ToString(),
                                                TableName = parentTable.Name,
                                                Filters = filters
                                            });

                                            // Later IDs of the same entry skip this block. They
                                            // still get the parent's copied relations below and
                                            // are still added as fields. For example, with list
                                            // [1, 2] field 1 gets the FIELD filter, and field 2
                                            // gets only relations copied from the parent.
                                            filterIsSet = true;
                                        }

                                    }
                                    else if (k.Key == 333)
                                    {
                                        // The CONST filter gets a FieldID but no FilterValue,
                                        // unlike the FIELD filter of entry 41.
                                        var tableRelationFilters = new MetaTableFieldTableRelationsFilters
                                        {
                                            FilterType = "CONST",
                                            FieldID = fID.ToString()
                                        };
                                        var filters = new List<MetaTableFieldTableRelationsFilters>();
                                        filters.Add(tableRelationFilters);
                                        newField.TableRelations.Add(new MetaTableFieldTableRelations()
                                        {
                                            TableID = parentTable.ID,
                                            FieldID = field.ID.ToString(),
                                            TableName = parentTable.Name,
                                            Filters = filters
                                        });
                                    }
                                    // The parent field's own relations follow the derived one.
                                    // They are retargeted to the parent table's ID and name, but
                                    // keep their Filters and Conditions lists.
                                    if (field.TableRelations.Count != 0)
                                    {
                                        foreach (var relation in field.TableRelations)
                                        {
                                            newField.TableRelations.Add(new MetaTableFieldTableRelations()
                                            {
                                                TableID = parentTable.ID,
                                                FieldID = field.ID.ToString(),
                                                TableName = parentTable.Name,
                                                Filters = relation.Filters,
                                                Conditions = relation.Conditions
                                            });
                                        }

                                    }

                                }
                                // The field is appended whichever branch ran. The All check above
                                // was evaluated once before the loops, so fields added here do not
                                // stop later iterations.
                                artifactClass.Fields.Add(newField);
                            }
                        }
                    }
                }
            }
            // The table is returned with its copied fields first, any derived lookup fields after
            // them, and the inherited clustered keys.
            return artifactClass;
        }

        /// <summary>
        /// Builds a table from metadata deltas, using parentTableID as its ID and the object name
        /// for every name property. Fields are copied only when the whole ContentWrites chain is
        /// present.
        /// </summary>
        public MetaTable getMetaTableDeltas(MetadataDeltas source, Guid TableGUID, string NavAppObjMDObjectName, Guid IDNavApp, string NavAppTableName, int parentTableID, MetaTable parentTable = null)
        {
            // Declared outside the try so that the table built inside it can be returned after the
            // block.
            MetaTable artifactClass = null;
            try
            {
                // ID and ParentTableID both take parentTableID, and Name, TableName and
                // TableNameExt all take the object name. For example, object name "X" and parent
                // 18 give a table with ID 18 named "X" in all three places.
                artifactClass = new MetaTable()
                {
                    ID = parentTableID,
                    ParentTableID = parentTableID,
                    Name = NavAppObjMDObjectName,
                    NavAppObjMDObjectName = NavAppObjMDObjectName,
                    IsExtensionTable = true,
                    Fields = new List<MetaTableField>(),
                    Keys = new List<MetaTableKey>(),
                    TableName = NavAppObjMDObjectName,
                    TableNameExt = NavAppObjMDObjectName
                };


                // If any link from source down to Field is null, the table is returned with no
                // fields. Keys are never filled in this method.
                if( source != null && source.ContentWrites != null && source.ContentWrites.ContentWrite != null && source.ContentWrites.ContentWrite.Field != null)
                    foreach (var item in source.ContentWrites.ContentWrite.Field)
                    {
                        // Each field is copied flat. No table relations are set, and no fields are
                        // derived from keys, unlike in getMetaTable.
                        artifactClass.Fields.Add(new MetaTableField()
                        {
                            ID = item.ID,
                            Name = item.Name,
                            Enabled = item.Enabled,
                            FieldClass = item.FieldClass,
                            BlankNumbers = item.BlankNumbers,
                            BlankZero = item.BlankZero,
                            Editable = item.Editable,
                            NotBlank = item.NotBlank,
                            Numeric = item.Numeric,
                            DateFormula = item.DateFormula,
                            ClosingDates = item.ClosingDates,
                            Title = item.Title,
                            AutoIncrement = item.AutoIncrement,
                            ValidateTableRelation = item.ValidateTableRelation,
                            ExtendedDatatype = item.ExtendedDatatype,
                            SourceAppId = item.SourceAppId,
                            Datatype = item.Datatype
                        });
                    }




            }
            catch (Exception)
            {
                // Any exception yields an empty MetaTable rather than null or a thrown error.
                return new MetaTable() { };
            }
            // Reached only when building and copying succeeded. A failure returns a new empty
            // MetaTable from the catch instead.
            return artifactClass;
        }
    }
}
