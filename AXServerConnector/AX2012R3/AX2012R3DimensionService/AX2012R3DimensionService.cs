namespace AXServerConnector.AX2012R3.AX2012R3DimensionService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionValidationStatusListContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    [System.SerializableAttribute()]
    public class DimensionValidationStatusListContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionValidationStatusContract[] parmValidationStatusContractsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionValidationStatusContract[] parmValidationStatusContracts {
            get {
                return this.parmValidationStatusContractsField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValidationStatusContractsField, value) != true)) {
                    this.parmValidationStatusContractsField = value;
                    this.RaisePropertyChanged("parmValidationStatusContracts");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionValueContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    [System.SerializableAttribute()]
    public class DimensionValueContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmActiveFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmActiveToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int parmBackingEntityTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDimensionAttributeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmGroupDimensionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012R3.AX2012R3DimensionService.NoYes parmIsBlockedForManualEntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012R3.AX2012R3DimensionService.NoYes parmIsSuspendedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmPersonnelNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmActiveFrom {
            get {
                return this.parmActiveFromField;
            }
            set {
                if ((this.parmActiveFromField.Equals(value) != true)) {
                    this.parmActiveFromField = value;
                    this.RaisePropertyChanged("parmActiveFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmActiveTo {
            get {
                return this.parmActiveToField;
            }
            set {
                if ((this.parmActiveToField.Equals(value) != true)) {
                    this.parmActiveToField = value;
                    this.RaisePropertyChanged("parmActiveTo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int parmBackingEntityType {
            get {
                return this.parmBackingEntityTypeField;
            }
            set {
                if ((this.parmBackingEntityTypeField.Equals(value) != true)) {
                    this.parmBackingEntityTypeField = value;
                    this.RaisePropertyChanged("parmBackingEntityType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDescription {
            get {
                return this.parmDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.parmDescriptionField, value) != true)) {
                    this.parmDescriptionField = value;
                    this.RaisePropertyChanged("parmDescription");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDimensionAttribute {
            get {
                return this.parmDimensionAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.parmDimensionAttributeField, value) != true)) {
                    this.parmDimensionAttributeField = value;
                    this.RaisePropertyChanged("parmDimensionAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmGroupDimension {
            get {
                return this.parmGroupDimensionField;
            }
            set {
                if ((object.ReferenceEquals(this.parmGroupDimensionField, value) != true)) {
                    this.parmGroupDimensionField = value;
                    this.RaisePropertyChanged("parmGroupDimension");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012R3.AX2012R3DimensionService.NoYes parmIsBlockedForManualEntry {
            get {
                return this.parmIsBlockedForManualEntryField;
            }
            set {
                if ((this.parmIsBlockedForManualEntryField.Equals(value) != true)) {
                    this.parmIsBlockedForManualEntryField = value;
                    this.RaisePropertyChanged("parmIsBlockedForManualEntry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012R3.AX2012R3DimensionService.NoYes parmIsSuspended {
            get {
                return this.parmIsSuspendedField;
            }
            set {
                if ((this.parmIsSuspendedField.Equals(value) != true)) {
                    this.parmIsSuspendedField = value;
                    this.RaisePropertyChanged("parmIsSuspended");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmPersonnelNumber {
            get {
                return this.parmPersonnelNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.parmPersonnelNumberField, value) != true)) {
                    this.parmPersonnelNumberField = value;
                    this.RaisePropertyChanged("parmPersonnelNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmValue {
            get {
                return this.parmValueField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValueField, value) != true)) {
                    this.parmValueField = value;
                    this.RaisePropertyChanged("parmValue");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LedgerAccountContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    [System.SerializableAttribute()]
    public class LedgerAccountContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmMainAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionAttributeValueContract[] parmValuesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmMainAccount {
            get {
                return this.parmMainAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.parmMainAccountField, value) != true)) {
                    this.parmMainAccountField = value;
                    this.RaisePropertyChanged("parmMainAccount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionAttributeValueContract[] parmValues {
            get {
                return this.parmValuesField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValuesField, value) != true)) {
                    this.parmValuesField = value;
                    this.RaisePropertyChanged("parmValues");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LedgerAccountListValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    [System.SerializableAttribute()]
    public class LedgerAccountListValidationContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LedgerAccountValidationContract[] parmValidationContractsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LedgerAccountValidationContract[] parmValidationContracts {
            get {
                return this.parmValidationContractsField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValidationContractsField, value) != true)) {
                    this.parmValidationContractsField = value;
                    this.RaisePropertyChanged("parmValidationContracts");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LedgerAccountValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    [System.SerializableAttribute()]
    public class LedgerAccountValidationContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LedgerAccountContract parmLedgerAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmValidDateField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LedgerAccountContract parmLedgerAccount {
            get {
                return this.parmLedgerAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.parmLedgerAccountField, value) != true)) {
                    this.parmLedgerAccountField = value;
                    this.RaisePropertyChanged("parmLedgerAccount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmValidDate {
            get {
                return this.parmValidDateField;
            }
            set {
                if ((this.parmValidDateField.Equals(value) != true)) {
                    this.parmValidDateField = value;
                    this.RaisePropertyChanged("parmValidDate");
                }
            }
        }
    }
}

namespace AXServerConnector.AX2012R3.AX2012R3DimensionService {
    using System.Diagnostics;
    using System.ComponentModel;
    using System;
    using System.ServiceModel;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DimensionServiceClient : System.ServiceModel.ClientBase<DimensionService>, DimensionService {
        
        public DimensionServiceClient() {
        }
        
        public DimensionServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DimensionServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DimensionServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DimensionServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetDimensionsAllResponse AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionService.getDimensionsAll(AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetDimensionsAllRequest request) {
            return base.Channel.getDimensionsAll(request);
        }
        
        public AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionContract[] getDimensionsAll(AXServerConnector.AX2012R3.AX2012R3DimensionService.CallContext CallContext) {
            AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetDimensionsAllRequest inValue = new AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetDimensionsAllRequest();
            inValue.CallContext = CallContext;
            AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetDimensionsAllResponse retVal = ((AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionService)(this)).getDimensionsAll(inValue);
            return retVal.response;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetActiveDimensionsFromLedgerResponse AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionService.getActiveDimensionsFromLedger(AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetActiveDimensionsFromLedgerRequest request) {
            return base.Channel.getActiveDimensionsFromLedger(request);
        }
        
        public AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionContract[] getActiveDimensionsFromLedger(AXServerConnector.AX2012R3.AX2012R3DimensionService.CallContext CallContext) {
            AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetActiveDimensionsFromLedgerRequest inValue = new AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetActiveDimensionsFromLedgerRequest();
            inValue.CallContext = CallContext;
            AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetActiveDimensionsFromLedgerResponse retVal = ((AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionService)(this)).getActiveDimensionsFromLedger(inValue);
            return retVal.response;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetDimensionsResponse AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionService.getDimensions(AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetDimensionsRequest request) {
            return base.Channel.getDimensions(request);
        }
        
        public AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionContract[] getDimensions(AXServerConnector.AX2012R3.AX2012R3DimensionService.CallContext CallContext, AXServerConnector.AX2012R3.AX2012R3DimensionService.AccountStructureContract _accountStructureContract) {
            AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetDimensionsRequest inValue = new AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetDimensionsRequest();
            inValue.CallContext = CallContext;
            inValue._accountStructureContract = _accountStructureContract;
            AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionServiceGetDimensionsResponse retVal = ((AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionService)(this)).getDimensions(inValue);
            return retVal.response;
        }
    }
}
namespace AXServerConnector.AX2012R3.AX2012R3DimensionService {
    using System.Diagnostics;
    using System.ComponentModel;
    using System;
    using System.ServiceModel;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DimensionValueServiceClient : System.ServiceModel.ClientBase<DimensionValueService>, DimensionValueService {
        
        public DimensionValueServiceClient() {
        }
        
        public DimensionValueServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DimensionValueServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DimensionValueServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DimensionValueServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueServiceGetDimensionValuesResponse AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueService.getDimensionValues(AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueServiceGetDimensionValuesRequest request) {
            return base.Channel.getDimensionValues(request);
        }
        
        public AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueContract[] getDimensionValues(AXServerConnector.AX2012R3.AX2012R3DimensionService.CallContext CallContext, AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionContract _dimensionContract) {
            AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueServiceGetDimensionValuesRequest inValue = new AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueServiceGetDimensionValuesRequest();
            inValue.CallContext = CallContext;
            inValue._dimensionContract = _dimensionContract;
            AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueServiceGetDimensionValuesResponse retVal = ((AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueService)(this)).getDimensionValues(inValue);
            return retVal.response;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueServiceCreateDimensionValueResponse AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueService.createDimensionValue(AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueServiceCreateDimensionValueRequest request) {
            return base.Channel.createDimensionValue(request);
        }
        
        public bool createDimensionValue(AXServerConnector.AX2012R3.AX2012R3DimensionService.CallContext CallContext, AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueContract _dimensionValueContract) {
            AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueServiceCreateDimensionValueRequest inValue = new AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueServiceCreateDimensionValueRequest();
            inValue.CallContext = CallContext;
            inValue._dimensionValueContract = _dimensionValueContract;
            AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueServiceCreateDimensionValueResponse retVal = ((AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionValueService)(this)).createDimensionValue(inValue);
            return retVal.response;
        }
    }
}
namespace AXServerConnector.AX2012R3.AX2012R3DimensionService {
    using System.Diagnostics;
    using System.ComponentModel;
    using System;
    using System.ServiceModel;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class FinancialDimensionBalanceServiceClient : System.ServiceModel.ClientBase<FinancialDimensionBalanceService>, FinancialDimensionBalanceService {
        
        public FinancialDimensionBalanceServiceClient() {
        }
        
        public FinancialDimensionBalanceServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FinancialDimensionBalanceServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FinancialDimensionBalanceServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FinancialDimensionBalanceServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AXServerConnector.AX2012R3.AX2012R3DimensionService.FinancialDimensionBalanceServiceGetBalanceResponse AXServerConnector.AX2012R3.AX2012R3DimensionService.FinancialDimensionBalanceService.getBalance(AXServerConnector.AX2012R3.AX2012R3DimensionService.FinancialDimensionBalanceServiceGetBalanceRequest request) {
            return base.Channel.getBalance(request);
        }
        
        public AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionSetBalanceContract getBalance(AXServerConnector.AX2012R3.AX2012R3DimensionService.CallContext CallContext, AXServerConnector.AX2012R3.AX2012R3DimensionService.DimensionSetContract _dimensionSet) {
            AXServerConnector.AX2012R3.AX2012R3DimensionService.FinancialDimensionBalanceServiceGetBalanceRequest inValue = new AXServerConnector.AX2012R3.AX2012R3DimensionService.FinancialDimensionBalanceServiceGetBalanceRequest();
            inValue.CallContext = CallContext;
            inValue._dimensionSet = _dimensionSet;
            AXServerConnector.AX2012R3.AX2012R3DimensionService.FinancialDimensionBalanceServiceGetBalanceResponse retVal = ((AXServerConnector.AX2012R3.AX2012R3DimensionService.FinancialDimensionBalanceService)(this)).getBalance(inValue);
            return retVal.response;
        }
    }
}
