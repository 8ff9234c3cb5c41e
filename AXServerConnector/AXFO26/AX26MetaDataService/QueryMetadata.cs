using System;

namespace AXServerConnector.AXFO26.AX26MetaDataService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Contracts")]
    public class QueryMetadata : AXFO26.AX26MetaDataService.MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowCheckField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowCrossCompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] CompanyRangesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.QueryDataSourceMetadata[] DataSourcesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnableOnlyModifiedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.QueryFilterMetadata[] FiltersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.QueryGroupByMetadata[] GroupByFieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.QueryHavingFilterMetadata[] HavingFiltersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool JoinPolymorphicTablesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.Literals LiteralsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ModifiedTimeStampField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.QueryOrderByMetadata[] OrderByFieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OriginalAotQueryNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.QueryType QueryTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ReturnFlatDataSetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ReturnOnlyVisibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SearchableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.TimeZonePreference TimeZonePreferenceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitleLabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UserUpdateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ValidTimeStateAsOfDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.ValidTimeStateQueryType ValidTimeStateQueryTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ValidTimeStateValidFromDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ValidTimeStateValidToDateTimeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowCheck {
            get {
                return this.AllowCheckField;
            }
            set {
                if ((this.AllowCheckField.Equals(value) != true)) {
                    this.AllowCheckField = value;
                    this.RaisePropertyChanged("AllowCheck");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowCrossCompany {
            get {
                return this.AllowCrossCompanyField;
            }
            set {
                if ((this.AllowCrossCompanyField.Equals(value) != true)) {
                    this.AllowCrossCompanyField = value;
                    this.RaisePropertyChanged("AllowCrossCompany");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] CompanyRanges {
            get {
                return this.CompanyRangesField;
            }
            set {
                if ((object.ReferenceEquals(this.CompanyRangesField, value) != true)) {
                    this.CompanyRangesField = value;
                    this.RaisePropertyChanged("CompanyRanges");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.QueryDataSourceMetadata[] DataSources {
            get {
                return this.DataSourcesField;
            }
            set {
                if ((object.ReferenceEquals(this.DataSourcesField, value) != true)) {
                    this.DataSourcesField = value;
                    this.RaisePropertyChanged("DataSources");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableOnlyModified {
            get {
                return this.EnableOnlyModifiedField;
            }
            set {
                if ((this.EnableOnlyModifiedField.Equals(value) != true)) {
                    this.EnableOnlyModifiedField = value;
                    this.RaisePropertyChanged("EnableOnlyModified");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.QueryFilterMetadata[] Filters {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.QueryGroupByMetadata[] GroupByFields {
            get {
                return this.GroupByFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.GroupByFieldsField, value) != true)) {
                    this.GroupByFieldsField = value;
                    this.RaisePropertyChanged("GroupByFields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.QueryHavingFilterMetadata[] HavingFilters {
            get {
                return this.HavingFiltersField;
            }
            set {
                if ((object.ReferenceEquals(this.HavingFiltersField, value) != true)) {
                    this.HavingFiltersField = value;
                    this.RaisePropertyChanged("HavingFilters");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool JoinPolymorphicTables {
            get {
                return this.JoinPolymorphicTablesField;
            }
            set {
                if ((this.JoinPolymorphicTablesField.Equals(value) != true)) {
                    this.JoinPolymorphicTablesField = value;
                    this.RaisePropertyChanged("JoinPolymorphicTables");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.Literals Literals {
            get {
                return this.LiteralsField;
            }
            set {
                if ((this.LiteralsField.Equals(value) != true)) {
                    this.LiteralsField = value;
                    this.RaisePropertyChanged("Literals");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ModifiedTimeStamp {
            get {
                return this.ModifiedTimeStampField;
            }
            set {
                if ((this.ModifiedTimeStampField.Equals(value) != true)) {
                    this.ModifiedTimeStampField = value;
                    this.RaisePropertyChanged("ModifiedTimeStamp");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.QueryOrderByMetadata[] OrderByFields {
            get {
                return this.OrderByFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.OrderByFieldsField, value) != true)) {
                    this.OrderByFieldsField = value;
                    this.RaisePropertyChanged("OrderByFields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OriginalAotQueryName {
            get {
                return this.OriginalAotQueryNameField;
            }
            set {
                if ((object.ReferenceEquals(this.OriginalAotQueryNameField, value) != true)) {
                    this.OriginalAotQueryNameField = value;
                    this.RaisePropertyChanged("OriginalAotQueryName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.QueryType QueryType {
            get {
                return this.QueryTypeField;
            }
            set {
                if ((this.QueryTypeField.Equals(value) != true)) {
                    this.QueryTypeField = value;
                    this.RaisePropertyChanged("QueryType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReturnFlatDataSet {
            get {
                return this.ReturnFlatDataSetField;
            }
            set {
                if ((this.ReturnFlatDataSetField.Equals(value) != true)) {
                    this.ReturnFlatDataSetField = value;
                    this.RaisePropertyChanged("ReturnFlatDataSet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReturnOnlyVisible {
            get {
                return this.ReturnOnlyVisibleField;
            }
            set {
                if ((this.ReturnOnlyVisibleField.Equals(value) != true)) {
                    this.ReturnOnlyVisibleField = value;
                    this.RaisePropertyChanged("ReturnOnlyVisible");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Searchable {
            get {
                return this.SearchableField;
            }
            set {
                if ((this.SearchableField.Equals(value) != true)) {
                    this.SearchableField = value;
                    this.RaisePropertyChanged("Searchable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public AXFO26.AX26MetaDataService.TimeZonePreference TimeZonePreference {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TitleLabelId {
            get {
                return this.TitleLabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.TitleLabelIdField, value) != true)) {
                    this.TitleLabelIdField = value;
                    this.RaisePropertyChanged("TitleLabelId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UserUpdate {
            get {
                return this.UserUpdateField;
            }
            set {
                if ((this.UserUpdateField.Equals(value) != true)) {
                    this.UserUpdateField = value;
                    this.RaisePropertyChanged("UserUpdate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ValidTimeStateAsOfDateTime {
            get {
                return this.ValidTimeStateAsOfDateTimeField;
            }
            set {
                if ((this.ValidTimeStateAsOfDateTimeField.Equals(value) != true)) {
                    this.ValidTimeStateAsOfDateTimeField = value;
                    this.RaisePropertyChanged("ValidTimeStateAsOfDateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.ValidTimeStateQueryType ValidTimeStateQueryType {
            get {
                return this.ValidTimeStateQueryTypeField;
            }
            set {
                if ((this.ValidTimeStateQueryTypeField.Equals(value) != true)) {
                    this.ValidTimeStateQueryTypeField = value;
                    this.RaisePropertyChanged("ValidTimeStateQueryType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ValidTimeStateValidFromDateTime {
            get {
                return this.ValidTimeStateValidFromDateTimeField;
            }
            set {
                if ((this.ValidTimeStateValidFromDateTimeField.Equals(value) != true)) {
                    this.ValidTimeStateValidFromDateTimeField = value;
                    this.RaisePropertyChanged("ValidTimeStateValidFromDateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ValidTimeStateValidToDateTime {
            get {
                return this.ValidTimeStateValidToDateTimeField;
            }
            set {
                if ((this.ValidTimeStateValidToDateTimeField.Equals(value) != true)) {
                    this.ValidTimeStateValidToDateTimeField = value;
                    this.RaisePropertyChanged("ValidTimeStateValidToDateTime");
                }
            }
        }
    }
}
