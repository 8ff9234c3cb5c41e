#pragma warning disable 1591

namespace AXServerConnector.AXFO26.AX26MetaDataService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtRealMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Contracts")]
    public class EdtRealMetadata : AXServerConnector.AXFO26.AX26MetaDataService.EdtNumberMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AXFO26.AX26MetaDataService.AutoNoYes AutoInsSeparatorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AXFO26.AX26MetaDataService.DecimalSeparator DecimalSeparatorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AXFO26.AX26MetaDataService.AutoNoYes FormatMstField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCurrencyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumberOfDecimalsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AXFO26.AX26MetaDataService.ThousandSeparator ThousandSeparatorField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public AutoNoYes AutoInsSeparator {
            get {
                return this.AutoInsSeparatorField;
            }
            set {
                if ((this.AutoInsSeparatorField.Equals(value) != true)) {
                    this.AutoInsSeparatorField = value;
                    this.RaisePropertyChanged("AutoInsSeparator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DecimalSeparator DecimalSeparator {
            get {
                return this.DecimalSeparatorField;
            }
            set {
                if ((this.DecimalSeparatorField.Equals(value) != true)) {
                    this.DecimalSeparatorField = value;
                    this.RaisePropertyChanged("DecimalSeparator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AutoNoYes FormatMst {
            get {
                return this.FormatMstField;
            }
            set {
                if ((this.FormatMstField.Equals(value) != true)) {
                    this.FormatMstField = value;
                    this.RaisePropertyChanged("FormatMst");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCurrency {
            get {
                return this.IsCurrencyField;
            }
            set {
                if ((this.IsCurrencyField.Equals(value) != true)) {
                    this.IsCurrencyField = value;
                    this.RaisePropertyChanged("IsCurrency");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumberOfDecimals {
            get {
                return this.NumberOfDecimalsField;
            }
            set {
                if ((this.NumberOfDecimalsField.Equals(value) != true)) {
                    this.NumberOfDecimalsField = value;
                    this.RaisePropertyChanged("NumberOfDecimals");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ThousandSeparator ThousandSeparator {
            get {
                return this.ThousandSeparatorField;
            }
            set {
                if ((this.ThousandSeparatorField.Equals(value) != true)) {
                    this.ThousandSeparatorField = value;
                    this.RaisePropertyChanged("ThousandSeparator");
                }
            }
        }
    }
}

#pragma warning restore 1591
