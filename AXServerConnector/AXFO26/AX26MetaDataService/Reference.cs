namespace AXServerConnector.AXFO26.AX26MetaDataService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigKeyMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata.Contracts")]
    public partial class ConfigKeyMetadata : AXFO26.AX26MetaDataService.MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfigurationKeyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfigurationKeyId {
            get {
                return this.ConfigurationKeyIdField;
            }
            set {
                if ((this.ConfigurationKeyIdField.Equals(value) != true)) {
                    this.ConfigurationKeyIdField = value;
                    this.RaisePropertyChanged("ConfigurationKeyId");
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MetadataBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ServiceGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ServiceNodeReferenceMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ClassMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ClassMethodMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ClassMethodParameterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.WebControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.WebPageDefinitionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EnumMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EnumEntryMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.LabelMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.RelatedFixedFieldRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtTableReferencesMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtTableReferencesFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtStringMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtEnumMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtDateTimeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtDateMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtTimeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtNumberMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EdtRealMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.DimensionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.DimensionAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.DimensionFocusMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.TableMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.FieldGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.FieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.FieldExtensionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.EnumFieldExtensionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.StringFieldExtensionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.LookupRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.DataFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ArrayFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.DimensionAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.TableRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.FixedFieldRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.RelatedFieldRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.CalculatedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.IndexMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataSourceMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataFieldMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryArrayFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionDenormalizedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionAccountStructureFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionAttributeValueDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionAccountStructureDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryCalculatedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryEnumAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryEnumLabelFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryEnumSymbolFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataRangeMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryArrayFieldRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionAttributeRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionDenormalizedRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryRelationMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataFilterMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryArrayFieldFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionAttributeFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionDenormalizedFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataGroupByMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryArrayFieldGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataHavingFilterMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryArrayFieldHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionAttributeHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionDenormalizedHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataOrderByMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDataOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryArrayFieldOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionAttributeOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.QueryDimensionDenormalizedOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.MenuMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.MenuItemMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.MenuDisplayMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.MenuActionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.MenuOutputMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.WebMenuMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.WebMenuItemMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.WebMenuUrlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.WebMenuActionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ServiceMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ServiceOperationMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.InfoPartMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.InfoPartGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.InfoPartFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.InfoPartActionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ListPageMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.FormControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.MenuItemButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.MenuButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.CommandButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.FieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.DataFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ReferenceFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.CalculatedFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ActionPaneTabControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ButtonGroupControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.CustomFilterGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ActionPaneControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.PartReferenceMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.FormPartMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.CueMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.CueGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.CueReferenceMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXFO26.AX26MetaDataService.ConfigKeyMetadata))]
    public partial class MetadataBase : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime MetadataCreatedDateTimeField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime MetadataCreatedDateTime {
            get {
                return this.MetadataCreatedDateTimeField;
            }
            set {
                if ((this.MetadataCreatedDateTimeField.Equals(value) != true)) {
                    this.MetadataCreatedDateTimeField = value;
                    this.RaisePropertyChanged("MetadataCreatedDateTime");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
