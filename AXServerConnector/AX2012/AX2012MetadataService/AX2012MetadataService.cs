namespace AXServerConnector.AX2012.AX2012MetadataService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "LabelMetadata", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class LabelMetadata : MetadataBase
    {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelCommentField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelStringField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelComment
        {
            get
            {
                return this.LabelCommentField;
            }
            set
            {
                if ((object.ReferenceEquals(this.LabelCommentField, value) != true))
                {
                    this.LabelCommentField = value;
                    this.RaisePropertyChanged("LabelComment");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelId
        {
            get
            {
                return this.LabelIdField;
            }
            set
            {
                if ((object.ReferenceEquals(this.LabelIdField, value) != true))
                {
                    this.LabelIdField = value;
                    this.RaisePropertyChanged("LabelId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelString
        {
            get
            {
                return this.LabelStringField;
            }
            set
            {
                if ((object.ReferenceEquals(this.LabelStringField, value) != true))
                {
                    this.LabelStringField = value;
                    this.RaisePropertyChanged("LabelString");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "EdtRelationshipMetadata", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class EdtRelationshipMetadata : MetadataBase
    {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedFieldIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<RelatedFixedFieldRelationshipMetadata> RelatedFixedFieldRelationshipsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedTableIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedFieldId
        {
            get
            {
                return this.RelatedFieldIdField;
            }
            set
            {
                if ((this.RelatedFieldIdField.Equals(value) != true))
                {
                    this.RelatedFieldIdField = value;
                    this.RaisePropertyChanged("RelatedFieldId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<RelatedFixedFieldRelationshipMetadata> RelatedFixedFieldRelationships
        {
            get
            {
                return this.RelatedFixedFieldRelationshipsField;
            }
            set
            {
                if ((object.ReferenceEquals(this.RelatedFixedFieldRelationshipsField, value) != true))
                {
                    this.RelatedFixedFieldRelationshipsField = value;
                    this.RaisePropertyChanged("RelatedFixedFieldRelationships");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedTableId
        {
            get
            {
                return this.RelatedTableIdField;
            }
            set
            {
                if ((this.RelatedTableIdField.Equals(value) != true))
                {
                    this.RelatedTableIdField = value;
                    this.RaisePropertyChanged("RelatedTableId");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "EdtTableReferencesMetadata", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Serv" +
        "ices.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class EdtTableReferencesMetadata : MetadataBase
    {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<EdtTableReferencesFilterMetadata> FiltersField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RelatedFieldField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TableField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<EdtTableReferencesFilterMetadata> Filters
        {
            get
            {
                return this.FiltersField;
            }
            set
            {
                if ((object.ReferenceEquals(this.FiltersField, value) != true))
                {
                    this.FiltersField = value;
                    this.RaisePropertyChanged("Filters");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RelatedField
        {
            get
            {
                return this.RelatedFieldField;
            }
            set
            {
                if ((object.ReferenceEquals(this.RelatedFieldField, value) != true))
                {
                    this.RelatedFieldField = value;
                    this.RaisePropertyChanged("RelatedField");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Table
        {
            get
            {
                return this.TableField;
            }
            set
            {
                if ((object.ReferenceEquals(this.TableField, value) != true))
                {
                    this.TableField = value;
                    this.RaisePropertyChanged("Table");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtDateTimeMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class EdtDateTimeMetadata : EdtMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DateDay DateDayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DateFormat DateFormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DateMonth DateMonthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DateYear DateYearField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MaxDateLabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TimeFormat TimeFormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AutoNoYes TimeHoursField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AutoNoYes TimeMinuteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AutoNoYes TimeSecondsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TimeSeparator TimeSeparatorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TimeZonePreference TimeZonePreferenceField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateDay DateDay {
            get {
                return this.DateDayField;
            }
            set {
                if ((this.DateDayField.Equals(value) != true)) {
                    this.DateDayField = value;
                    this.RaisePropertyChanged("DateDay");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateFormat DateFormat {
            get {
                return this.DateFormatField;
            }
            set {
                if ((this.DateFormatField.Equals(value) != true)) {
                    this.DateFormatField = value;
                    this.RaisePropertyChanged("DateFormat");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateMonth DateMonth {
            get {
                return this.DateMonthField;
            }
            set {
                if ((this.DateMonthField.Equals(value) != true)) {
                    this.DateMonthField = value;
                    this.RaisePropertyChanged("DateMonth");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateYear DateYear {
            get {
                return this.DateYearField;
            }
            set {
                if ((this.DateYearField.Equals(value) != true)) {
                    this.DateYearField = value;
                    this.RaisePropertyChanged("DateYear");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MaxDateLabelId {
            get {
                return this.MaxDateLabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.MaxDateLabelIdField, value) != true)) {
                    this.MaxDateLabelIdField = value;
                    this.RaisePropertyChanged("MaxDateLabelId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TimeFormat TimeFormat {
            get {
                return this.TimeFormatField;
            }
            set {
                if ((this.TimeFormatField.Equals(value) != true)) {
                    this.TimeFormatField = value;
                    this.RaisePropertyChanged("TimeFormat");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AutoNoYes TimeHours {
            get {
                return this.TimeHoursField;
            }
            set {
                if ((this.TimeHoursField.Equals(value) != true)) {
                    this.TimeHoursField = value;
                    this.RaisePropertyChanged("TimeHours");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AutoNoYes TimeMinute {
            get {
                return this.TimeMinuteField;
            }
            set {
                if ((this.TimeMinuteField.Equals(value) != true)) {
                    this.TimeMinuteField = value;
                    this.RaisePropertyChanged("TimeMinute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AutoNoYes TimeSeconds {
            get {
                return this.TimeSecondsField;
            }
            set {
                if ((this.TimeSecondsField.Equals(value) != true)) {
                    this.TimeSecondsField = value;
                    this.RaisePropertyChanged("TimeSeconds");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TimeSeparator TimeSeparator {
            get {
                return this.TimeSeparatorField;
            }
            set {
                if ((this.TimeSeparatorField.Equals(value) != true)) {
                    this.TimeSeparatorField = value;
                    this.RaisePropertyChanged("TimeSeparator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TimeZonePreference TimeZonePreference {
            get {
                return this.TimeZonePreferenceField;
            }
            set {
                if ((this.TimeZonePreferenceField.Equals(value) != true)) {
                    this.TimeZonePreferenceField = value;
                    this.RaisePropertyChanged("TimeZonePreference");
                }
            }
        }
    }
}
