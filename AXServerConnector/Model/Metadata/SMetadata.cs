using System;
using System.Collections.Generic;

namespace AXServerConnector.Model.Metadata
{

    public class AXEnumTranslation
    {
        public AXEnumTranslation()
        {
            // The list starts empty rather than null, so callers can add enum entries without a
            // null check.
            AXEnums = new List<AXEnum>();
        }

        public string Language { get; set; }
        public List<AXEnum> AXEnums { get; set; }
    }

    public class ProgressReportInfo
    {
        /// <summary>
        /// Progress can be shown as AlreadyProcessedSteps out of this total, for example 3 of 12.
        /// </summary>
        public int TotalStepsToProcess { get; set; }

        public EConnectorProgressStatus ProgressStatus { get; set; }
        /// <summary>
        /// Nothing here keeps this at or below TotalStepsToProcess.
        /// </summary>
        public int AlreadyProcessedSteps { get; set; }
        /// <summary>
        /// Both lists stay null until assigned, since this class has no constructor.
        /// </summary>
        public List<string> CurrentStepItems { get; set; }
        public List<string> CurrentStepItems2 { get; set; }
    }

    public class SLabelMetadata
    {
        public string LabelString { get; set; }  

        public string LabelId { get; set; }  

        public string LCID { get; set; }



        public string ISOLang { get; set; }

        public string LabelComment { get; set; }  
    }


    /// <summary>
    /// A value type, so assigning it copies all three fields, and its default has IntValue 0 and
    /// null strings.
    /// </summary>
    public struct SAXEnumValue
    {
        public int IntValue { get; set; }
        public string Name { get; set; }
        public string LabelId { get; set; }
    }

    #region Facade.DataMetadataTypes

    public class STableMetadata
    {
        public STableMetadata()
        {
            // All three collections start empty, so a table with no fields, indices or relations
            // enumerates as empty rather than throwing.
            Fields = new List<SFieldMetadata>();
            Indices = new List<SIndic>();
            TableRelationships = new List<TableRelationship>();
        }

        public string Name { get; set; }
        public string LabelId { get; set; }
        public int ID { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public SClusterIndex ClusterIndex { get; set; }
        public List<SFieldMetadata> Fields { get; set; }
        public bool IsAbstract { get; set; }
        public bool IsTemp { get; set; }
        /// <summary>
        /// Nullable, unlike IsTemp, so null can mean the value was not read rather than false.
        /// </summary>
        public bool? IsTempDb { get; set; }
        public bool IsView { get; set; }
        public string ListPageRef { get; set; } // List page
        public bool OccEnabled { get; set; }
        /// <summary>
        /// Holds a table ID number, not a reference to another STableMetadata.
        /// </summary>
        public int Parent { get; set; }
        public bool HasRecIdIndex { get; set; }
        /// <summary>
        /// Nullable, so null can mean the value was not read, unlike HasCompanySpecificData.
        /// </summary>
        public bool? HasPartitionSpecificData { get; set; }
        public bool HasCompanySpecificData { get; set; }
        public bool Visible { get; set; }
        public List<SIndic> Indices { get; set; }
        public List<TableRelationship> TableRelationships { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public SPrimaryIndex PrimaryIndex { get; set; }
    }

    public class SClusterIndex 
    {
        public SClusterIndex()
        {
            Fields = new List<DataField>();
        }
        public bool AllowDuplicates { get; set; }
        public int ConfigurationKeyId { get; set; }
        public bool Enabled { get; set; }
        public int Id { get; set; }
        public bool IsAlternateKey { get; set; }
        public string IndexName { get; set; }
        public List<DataField> Fields { get; set; }
    }

    public class DataField
    {
        /// <summary>
        /// Data Type (field type) eg. 'string255'.
        /// </summary>
        public ESFieldType DataTypeName { get; set; }

        /// <summary>
        /// LabelId- enter a string that is not longer than 255 characters.
        /// </summary>
        public string LabelId { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// The ID number assigned to the field. This ID number must be unique for each field. 
        /// The ID number can be any integer from 1-4294967295.
        /// If you set this property to a value of zero 0, the ID number will be automatically assigned to the field.
        /// </summary>
        public int FieldId { get; set; }

        public int TableId { get; set; }

        /// <summary>
        /// The table ID of the table that this field relates to. Enter 0 if the mode property is set to Free. 
        /// To find the ID of a table, click an object in the Application Explorer, and then view its Id property.
        /// The table ID for the RFQTable table is 620.
        /// </summary>
        public int TargetTable { get; set; }

        /// <summary>
        /// Callers bind to this property name as spelled, so renaming it breaks them.
        /// </summary>
        public string FiledName { get; set; }

        /// <summary>
        /// Set per index column, since the same DataField type is used for both cluster and
        /// ordinary index fields.
        /// </summary>
        public bool IsIndxColIncl { get; set; }
    }



    public class FieldExtendedProperty
    {
        public int StringSize { get; set; }

    }
    public class FixedFieldRelationship
    {
        public int FieldId { get; set; }
        public int Value { get; set; }
        public int RelationtableId { get; set; }
    }






    
    public class SDataFieldMetadata
    {

        public bool Enabled { get; set; }

        public int FieldId { get; set; }

        public string Name { get; set; }



    #region Constructor

    #endregion// Constructor
}

public class SIndic 
{
    public SIndic()
    {
        // Starts empty rather than null, unlike DataFieldsMetadata on SPrimaryIndex.
        Fields = new List<DataField>();
    }
    #region Public properties

    public bool Enabled { get; set; }

    public int Id { get; set; }

    public string Name { get; set; }

    public List<DataField> Fields { get; set; }
    #endregion// Public properties
}

public class RelatedFieldRelationship
{
    public int FieldId { get; set; }

    /// <summary>Related field ID value set in X++ code</summary>
    public int RelatedFieldId { get; set; }
    public int RelatedTableId { get; set; }
    public string RelationshipSubType { get; set; }
}

public class RelatedFixedFieldRelationship
{
    /// <summary>Related field ID value set in X++ code</summary>
    public int RelatedFieldId { get; set; }
    public int RelatedTableId { get; set; }
    public int Value { get; set; }
}





public class SPrimaryIndex
{
    #region Public properties
    public bool Enabled { get; set; }

    public int Id { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Never created here, so it stays null until assigned.
    /// </summary>
    public List<SDataFieldMetadata>DataFieldsMetadata { get; set; }

    #endregion// Public properties

}

public class TableRelationship
{
    public TableRelationship()
    {
        // All three lists start empty, so a relation with no field links has empty lists rather
        // than null ones.
        RelatedFieldRelationships = new List<RelatedFieldRelationship>();
        RelatedFixedFieldRelationships = new List<RelatedFixedFieldRelationship>();
        FixedFieldRelationships = new List<FixedFieldRelationship>();
    }
    #region Public properties
    public string Name { get; set; }
    public int RelatedTableId { get; set; }
    public bool Validate { get; set; }
    public List<RelatedFieldRelationship> RelatedFieldRelationships { get; set; }
    public List<RelatedFixedFieldRelationship> RelatedFixedFieldRelationships { get; set; }
    public List<FixedFieldRelationship> FixedFieldRelationships { get; set; }
    #endregion// Public properties
}
#endregion // Facade.DataMetadataTypes
}
