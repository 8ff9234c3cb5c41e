namespace AXServerConnector.AXFO26.AX26MetaDataService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDataSourceMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Contracts")]
    public class QueryDataSourceMetadata : AXFO26.AX26MetaDataService.MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.ConcurrencyModel ConcurrencyModelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QueryDataSourceMetadata[] DataSourcesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DynamicFieldListField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.ExpansionType ExpansionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.FetchMode FetchModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.QueryFieldMetadata[] FieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FirstFastField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FirstOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasRelationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.JoinMode JoinModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.OrderMode OrderModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.QueryRangeMetadata[] RangesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QueryRelationMetadata[] RelationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SelectWithRepeatableReadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TableIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXFO26.AX26MetaDataService.UnionType UnionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UpdateField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Company {
            get {
                return this.CompanyField;
            }
            set {
                if ((object.ReferenceEquals(this.CompanyField, value) != true)) {
                    this.CompanyField = value;
                    this.RaisePropertyChanged("Company");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.ConcurrencyModel ConcurrencyModel {
            get {
                return this.ConcurrencyModelField;
            }
            set {
                if ((this.ConcurrencyModelField.Equals(value) != true)) {
                    this.ConcurrencyModelField = value;
                    this.RaisePropertyChanged("ConcurrencyModel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QueryDataSourceMetadata[] DataSources {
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
        public bool DynamicFieldList {
            get {
                return this.DynamicFieldListField;
            }
            set {
                if ((this.DynamicFieldListField.Equals(value) != true)) {
                    this.DynamicFieldListField = value;
                    this.RaisePropertyChanged("DynamicFieldList");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                if ((this.EnabledField.Equals(value) != true)) {
                    this.EnabledField = value;
                    this.RaisePropertyChanged("Enabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.ExpansionType ExpansionType {
            get {
                return this.ExpansionTypeField;
            }
            set {
                if ((this.ExpansionTypeField.Equals(value) != true)) {
                    this.ExpansionTypeField = value;
                    this.RaisePropertyChanged("ExpansionType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.FetchMode FetchMode {
            get {
                return this.FetchModeField;
            }
            set {
                if ((this.FetchModeField.Equals(value) != true)) {
                    this.FetchModeField = value;
                    this.RaisePropertyChanged("FetchMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.QueryFieldMetadata[] Fields {
            get {
                return this.FieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldsField, value) != true)) {
                    this.FieldsField = value;
                    this.RaisePropertyChanged("Fields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FirstFast {
            get {
                return this.FirstFastField;
            }
            set {
                if ((this.FirstFastField.Equals(value) != true)) {
                    this.FirstFastField = value;
                    this.RaisePropertyChanged("FirstFast");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FirstOnly {
            get {
                return this.FirstOnlyField;
            }
            set {
                if ((this.FirstOnlyField.Equals(value) != true)) {
                    this.FirstOnlyField = value;
                    this.RaisePropertyChanged("FirstOnly");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasRelations {
            get {
                return this.HasRelationsField;
            }
            set {
                if ((this.HasRelationsField.Equals(value) != true)) {
                    this.HasRelationsField = value;
                    this.RaisePropertyChanged("HasRelations");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.JoinMode JoinMode {
            get {
                return this.JoinModeField;
            }
            set {
                if ((this.JoinModeField.Equals(value) != true)) {
                    this.JoinModeField = value;
                    this.RaisePropertyChanged("JoinMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelId {
            get {
                return this.LabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.LabelIdField, value) != true)) {
                    this.LabelIdField = value;
                    this.RaisePropertyChanged("LabelId");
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
        public AXFO26.AX26MetaDataService.OrderMode OrderMode {
            get {
                return this.OrderModeField;
            }
            set {
                if ((this.OrderModeField.Equals(value) != true)) {
                    this.OrderModeField = value;
                    this.RaisePropertyChanged("OrderMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.QueryRangeMetadata[] Ranges {
            get {
                return this.RangesField;
            }
            set {
                if ((object.ReferenceEquals(this.RangesField, value) != true)) {
                    this.RangesField = value;
                    this.RaisePropertyChanged("Ranges");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QueryRelationMetadata[] Relations {
            get {
                return this.RelationsField;
            }
            set {
                if ((object.ReferenceEquals(this.RelationsField, value) != true)) {
                    this.RelationsField = value;
                    this.RaisePropertyChanged("Relations");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SelectWithRepeatableRead {
            get {
                return this.SelectWithRepeatableReadField;
            }
            set {
                if ((this.SelectWithRepeatableReadField.Equals(value) != true)) {
                    this.SelectWithRepeatableReadField = value;
                    this.RaisePropertyChanged("SelectWithRepeatableRead");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TableId {
            get {
                return this.TableIdField;
            }
            set {
                if ((this.TableIdField.Equals(value) != true)) {
                    this.TableIdField = value;
                    this.RaisePropertyChanged("TableId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXFO26.AX26MetaDataService.UnionType UnionType {
            get {
                return this.UnionTypeField;
            }
            set {
                if ((this.UnionTypeField.Equals(value) != true)) {
                    this.UnionTypeField = value;
                    this.RaisePropertyChanged("UnionType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Update {
            get {
                return this.UpdateField;
            }
            set {
                if ((this.UpdateField.Equals(value) != true)) {
                    this.UpdateField = value;
                    this.RaisePropertyChanged("Update");
                }
            }
        }
    }
}
