#pragma warning disable 1591

namespace AXServerConnector.AXFO26.AX26MetaDataService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtRelationshipMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public partial class EdtRelationshipMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedFieldIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private RelatedFixedFieldRelationshipMetadata[] RelatedFixedFieldRelationshipsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedTableIdField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedFieldId {
            get {
                return this.RelatedFieldIdField;
            }
            set {
                if ((this.RelatedFieldIdField.Equals(value) != true)) {
                    this.RelatedFieldIdField = value;
                    this.RaisePropertyChanged("RelatedFieldId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RelatedFixedFieldRelationshipMetadata[] RelatedFixedFieldRelationships {
            get {
                return this.RelatedFixedFieldRelationshipsField;
            }
            set {
                if ((object.ReferenceEquals(this.RelatedFixedFieldRelationshipsField, value) != true)) {
                    this.RelatedFixedFieldRelationshipsField = value;
                    this.RaisePropertyChanged("RelatedFixedFieldRelationships");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedTableId {
            get {
                return this.RelatedTableIdField;
            }
            set {
                if ((this.RelatedTableIdField.Equals(value) != true)) {
                    this.RelatedTableIdField = value;
                    this.RaisePropertyChanged("RelatedTableId");
                }
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtTableReferencesMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public partial class EdtTableReferencesMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EdtTableReferencesFilterMetadata[] FiltersField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RelatedFieldField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TableField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EdtTableReferencesFilterMetadata[] Filters {
            get {
                return this.FiltersField;
            }
            set {
                if ((object.ReferenceEquals(this.FiltersField, value) != true)) {
                    this.FiltersField = value;
                    this.RaisePropertyChanged("Filters");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RelatedField {
            get {
                return this.RelatedFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.RelatedFieldField, value) != true)) {
                    this.RelatedFieldField = value;
                    this.RaisePropertyChanged("RelatedField");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Table {
            get {
                return this.TableField;
            }
            set {
                if ((object.ReferenceEquals(this.TableField, value) != true)) {
                    this.TableField = value;
                    this.RaisePropertyChanged("Table");
                }
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtStringMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public partial class EdtStringMetadata : EdtMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Adjustment AdjustmentField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsMemoFieldField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StringSizeField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Adjustment Adjustment {
            get {
                return this.AdjustmentField;
            }
            set {
                if ((this.AdjustmentField.Equals(value) != true)) {
                    this.AdjustmentField = value;
                    this.RaisePropertyChanged("Adjustment");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMemoField {
            get {
                return this.IsMemoFieldField;
            }
            set {
                if ((this.IsMemoFieldField.Equals(value) != true)) {
                    this.IsMemoFieldField = value;
                    this.RaisePropertyChanged("IsMemoField");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StringSize {
            get {
                return this.StringSizeField;
            }
            set {
                if ((this.StringSizeField.Equals(value) != true)) {
                    this.StringSizeField = value;
                    this.RaisePropertyChanged("StringSize");
                }
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtEnumMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public partial class EdtEnumMetadata : EdtMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EnumControlStyle ControlStyleField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EnumIdField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EnumControlStyle ControlStyle {
            get {
                return this.ControlStyleField;
            }
            set {
                if ((this.ControlStyleField.Equals(value) != true)) {
                    this.ControlStyleField = value;
                    this.RaisePropertyChanged("ControlStyle");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EnumId {
            get {
                return this.EnumIdField;
            }
            set {
                if ((this.EnumIdField.Equals(value) != true)) {
                    this.EnumIdField = value;
                    this.RaisePropertyChanged("EnumId");
                }
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtDateTimeMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public partial class EdtDateTimeMetadata : EdtMetadata {
        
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtDateMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public partial class EdtDateMetadata : EdtMetadata {
        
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtTimeMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public partial class EdtTimeMetadata : EdtMetadata {
        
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtNumberMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EdtRealMetadata))]
    public partial class EdtNumberMetadata : EdtMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AutoNoYes AllowNegativeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DisplaceNegativeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AutoNoYes RotateSignField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AutoNoYes ShowZeroField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SignDisplay SignDisplayField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AutoNoYes AllowNegative {
            get {
                return this.AllowNegativeField;
            }
            set {
                if ((this.AllowNegativeField.Equals(value) != true)) {
                    this.AllowNegativeField = value;
                    this.RaisePropertyChanged("AllowNegative");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DisplaceNegative {
            get {
                return this.DisplaceNegativeField;
            }
            set {
                if ((this.DisplaceNegativeField.Equals(value) != true)) {
                    this.DisplaceNegativeField = value;
                    this.RaisePropertyChanged("DisplaceNegative");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AutoNoYes RotateSign {
            get {
                return this.RotateSignField;
            }
            set {
                if ((this.RotateSignField.Equals(value) != true)) {
                    this.RotateSignField = value;
                    this.RaisePropertyChanged("RotateSign");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AutoNoYes ShowZero {
            get {
                return this.ShowZeroField;
            }
            set {
                if ((this.ShowZeroField.Equals(value) != true)) {
                    this.ShowZeroField = value;
                    this.RaisePropertyChanged("ShowZero");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SignDisplay SignDisplay {
            get {
                return this.SignDisplayField;
            }
            set {
                if ((this.SignDisplayField.Equals(value) != true)) {
                    this.SignDisplayField = value;
                    this.RaisePropertyChanged("SignDisplay");
                }
            }
        }
    }
}

#pragma warning restore 1591
