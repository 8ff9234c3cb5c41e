namespace AXServerConnector.AXFO26.AX26DimensionService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccountStructureContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.SerializableAttribute()]
    public class AccountStructureContract : AXServerConnector.AXFO26.AX26DimensionService.XppObjectBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmDescriptionField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmNameField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmName {
            get {
                return this.parmNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmNameField, value) != true)) {
                    this.parmNameField = value;
                    this.RaisePropertyChanged("parmName");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionValueContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.SerializableAttribute()]
    public class DimensionValueContract : AXServerConnector.AXFO26.AX26DimensionService.XppObjectBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime parmActiveFromField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime parmActiveToField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int parmBackingEntityTypeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmDescriptionField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmDimensionAttributeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmGroupDimensionField;
        
        [System.Runtime.Serialization.OptionalField()]
        private AXServerConnector.AXFO26.AX26DimensionService.NoYes parmIsBlockedForManualEntryField;
        
        [System.Runtime.Serialization.OptionalField()]
        private AXServerConnector.AXFO26.AX26DimensionService.NoYes parmIsSuspendedField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmPersonnelNumberField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmValueField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26DimensionService.NoYes parmIsBlockedForManualEntry {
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26DimensionService.NoYes parmIsSuspended {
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionValidationStatusContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.LedgerDimensionValidationStatusContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.BudgetDimensionValidationStatusContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.BudgetPlanningDimensionValidationStatusContract))]
    [System.SerializableAttribute()]
    public class DimensionValidationStatusContract : AXServerConnector.AXFO26.AX26DimensionService.XppObjectBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime parmActiveFromField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime parmActiveToField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmExpectedDisplayValueField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmInvalidDimensionAttributeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool parmInvalidRequestField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmInvalidStructureField;
        
        [System.Runtime.Serialization.OptionalField()]
        private AXServerConnector.AXFO26.AX26DimensionService.DimensionAttributeValueContract parmInvalidValueField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool parmInvalidValueConstraintNotFoundField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool parmInvalidValueHasPreventedDerivedDimensionChangesField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool parmInvalidValueIsActiveField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool parmInvalidValueIsSuspendedField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool parmInvalidValueIsTotalField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int parmInvalidValueLevelField;
        
        [System.Runtime.Serialization.OptionalField()]
        private AXServerConnector.AXFO26.AX26DimensionService.DimensionStructureChangedError parmStructureChangedErrorField;
        
        [System.Runtime.Serialization.OptionalField()]
        private AXServerConnector.AXFO26.AX26DimensionService.DimensionAttributeValueContract[] parmValidValuesField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string[] parmValidationMessagesField;
        
        [System.Runtime.Serialization.OptionalField()]
        private AXServerConnector.AXFO26.AX26DimensionService.DimensionValidationStatus parmValidationStatusField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmExpectedDisplayValue {
            get {
                return this.parmExpectedDisplayValueField;
            }
            set {
                if ((object.ReferenceEquals(this.parmExpectedDisplayValueField, value) != true)) {
                    this.parmExpectedDisplayValueField = value;
                    this.RaisePropertyChanged("parmExpectedDisplayValue");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmInvalidDimensionAttribute {
            get {
                return this.parmInvalidDimensionAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.parmInvalidDimensionAttributeField, value) != true)) {
                    this.parmInvalidDimensionAttributeField = value;
                    this.RaisePropertyChanged("parmInvalidDimensionAttribute");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidRequest {
            get {
                return this.parmInvalidRequestField;
            }
            set {
                if ((this.parmInvalidRequestField.Equals(value) != true)) {
                    this.parmInvalidRequestField = value;
                    this.RaisePropertyChanged("parmInvalidRequest");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmInvalidStructure {
            get {
                return this.parmInvalidStructureField;
            }
            set {
                if ((object.ReferenceEquals(this.parmInvalidStructureField, value) != true)) {
                    this.parmInvalidStructureField = value;
                    this.RaisePropertyChanged("parmInvalidStructure");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26DimensionService.DimensionAttributeValueContract parmInvalidValue {
            get {
                return this.parmInvalidValueField;
            }
            set {
                if ((object.ReferenceEquals(this.parmInvalidValueField, value) != true)) {
                    this.parmInvalidValueField = value;
                    this.RaisePropertyChanged("parmInvalidValue");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidValueConstraintNotFound {
            get {
                return this.parmInvalidValueConstraintNotFoundField;
            }
            set {
                if ((this.parmInvalidValueConstraintNotFoundField.Equals(value) != true)) {
                    this.parmInvalidValueConstraintNotFoundField = value;
                    this.RaisePropertyChanged("parmInvalidValueConstraintNotFound");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidValueHasPreventedDerivedDimensionChanges {
            get {
                return this.parmInvalidValueHasPreventedDerivedDimensionChangesField;
            }
            set {
                if ((this.parmInvalidValueHasPreventedDerivedDimensionChangesField.Equals(value) != true)) {
                    this.parmInvalidValueHasPreventedDerivedDimensionChangesField = value;
                    this.RaisePropertyChanged("parmInvalidValueHasPreventedDerivedDimensionChanges");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidValueIsActive {
            get {
                return this.parmInvalidValueIsActiveField;
            }
            set {
                if ((this.parmInvalidValueIsActiveField.Equals(value) != true)) {
                    this.parmInvalidValueIsActiveField = value;
                    this.RaisePropertyChanged("parmInvalidValueIsActive");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidValueIsSuspended {
            get {
                return this.parmInvalidValueIsSuspendedField;
            }
            set {
                if ((this.parmInvalidValueIsSuspendedField.Equals(value) != true)) {
                    this.parmInvalidValueIsSuspendedField = value;
                    this.RaisePropertyChanged("parmInvalidValueIsSuspended");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidValueIsTotal {
            get {
                return this.parmInvalidValueIsTotalField;
            }
            set {
                if ((this.parmInvalidValueIsTotalField.Equals(value) != true)) {
                    this.parmInvalidValueIsTotalField = value;
                    this.RaisePropertyChanged("parmInvalidValueIsTotal");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int parmInvalidValueLevel {
            get {
                return this.parmInvalidValueLevelField;
            }
            set {
                if ((this.parmInvalidValueLevelField.Equals(value) != true)) {
                    this.parmInvalidValueLevelField = value;
                    this.RaisePropertyChanged("parmInvalidValueLevel");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26DimensionService.DimensionStructureChangedError parmStructureChangedError {
            get {
                return this.parmStructureChangedErrorField;
            }
            set {
                if ((this.parmStructureChangedErrorField.Equals(value) != true)) {
                    this.parmStructureChangedErrorField = value;
                    this.RaisePropertyChanged("parmStructureChangedError");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26DimensionService.DimensionAttributeValueContract[] parmValidValues {
            get {
                return this.parmValidValuesField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValidValuesField, value) != true)) {
                    this.parmValidValuesField = value;
                    this.RaisePropertyChanged("parmValidValues");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string[] parmValidationMessages {
            get {
                return this.parmValidationMessagesField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValidationMessagesField, value) != true)) {
                    this.parmValidationMessagesField = value;
                    this.RaisePropertyChanged("parmValidationMessages");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26DimensionService.DimensionValidationStatus parmValidationStatus {
            get {
                return this.parmValidationStatusField;
            }
            set {
                if ((this.parmValidationStatusField.Equals(value) != true)) {
                    this.parmValidationStatusField = value;
                    this.RaisePropertyChanged("parmValidationStatus");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionAttributeValueContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.SerializableAttribute()]
    public class DimensionAttributeValueContract : AXServerConnector.AXFO26.AX26DimensionService.XppObjectBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmValueField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmName {
            get {
                return this.parmNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmNameField, value) != true)) {
                    this.parmNameField = value;
                    this.RaisePropertyChanged("parmName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="LedgerDimensionValidationStatusContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.BudgetDimensionValidationStatusContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.BudgetPlanningDimensionValidationStatusContract))]
    [System.SerializableAttribute()]
    public class LedgerDimensionValidationStatusContract : AXServerConnector.AXFO26.AX26DimensionService.DimensionValidationStatusContract {
        
        [System.Runtime.Serialization.OptionalField()]
        private string __k_parmInvalidLedgerChartOfAccountsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool __k_parmInvalidLedgerStructureField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool __k_parmInvalidRequestMainAccountIsRequiredField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string fixedDimensionMainAccountNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string fixedDimensionMainAccountValueField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string invalidFixedDimensionNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string invalidLedgerChartOfAccountsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string invalidLedgerRelationshipField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string invalidLedgerRelationshipLeftAttributeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string invalidLedgerRelationshipLeftValueField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string invalidLedgerRelationshipRightAttributeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string invalidLedgerRelationshipRightValueField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool invalidLedgerStructureField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool invalidRequestMainAccountIsRequiredField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string requiredFixedDimensionValueField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string __k_parmInvalidLedgerChartOfAccounts {
            get {
                return this.__k_parmInvalidLedgerChartOfAccountsField;
            }
            set {
                if ((object.ReferenceEquals(this.__k_parmInvalidLedgerChartOfAccountsField, value) != true)) {
                    this.__k_parmInvalidLedgerChartOfAccountsField = value;
                    this.RaisePropertyChanged("__k_parmInvalidLedgerChartOfAccounts");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool __k_parmInvalidLedgerStructure {
            get {
                return this.__k_parmInvalidLedgerStructureField;
            }
            set {
                if ((this.__k_parmInvalidLedgerStructureField.Equals(value) != true)) {
                    this.__k_parmInvalidLedgerStructureField = value;
                    this.RaisePropertyChanged("__k_parmInvalidLedgerStructure");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool __k_parmInvalidRequestMainAccountIsRequired {
            get {
                return this.__k_parmInvalidRequestMainAccountIsRequiredField;
            }
            set {
                if ((this.__k_parmInvalidRequestMainAccountIsRequiredField.Equals(value) != true)) {
                    this.__k_parmInvalidRequestMainAccountIsRequiredField = value;
                    this.RaisePropertyChanged("__k_parmInvalidRequestMainAccountIsRequired");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string fixedDimensionMainAccountName {
            get {
                return this.fixedDimensionMainAccountNameField;
            }
            set {
                if ((object.ReferenceEquals(this.fixedDimensionMainAccountNameField, value) != true)) {
                    this.fixedDimensionMainAccountNameField = value;
                    this.RaisePropertyChanged("fixedDimensionMainAccountName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string fixedDimensionMainAccountValue {
            get {
                return this.fixedDimensionMainAccountValueField;
            }
            set {
                if ((object.ReferenceEquals(this.fixedDimensionMainAccountValueField, value) != true)) {
                    this.fixedDimensionMainAccountValueField = value;
                    this.RaisePropertyChanged("fixedDimensionMainAccountValue");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string invalidFixedDimensionName {
            get {
                return this.invalidFixedDimensionNameField;
            }
            set {
                if ((object.ReferenceEquals(this.invalidFixedDimensionNameField, value) != true)) {
                    this.invalidFixedDimensionNameField = value;
                    this.RaisePropertyChanged("invalidFixedDimensionName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string invalidLedgerChartOfAccounts {
            get {
                return this.invalidLedgerChartOfAccountsField;
            }
            set {
                if ((object.ReferenceEquals(this.invalidLedgerChartOfAccountsField, value) != true)) {
                    this.invalidLedgerChartOfAccountsField = value;
                    this.RaisePropertyChanged("invalidLedgerChartOfAccounts");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string invalidLedgerRelationship {
            get {
                return this.invalidLedgerRelationshipField;
            }
            set {
                if ((object.ReferenceEquals(this.invalidLedgerRelationshipField, value) != true)) {
                    this.invalidLedgerRelationshipField = value;
                    this.RaisePropertyChanged("invalidLedgerRelationship");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string invalidLedgerRelationshipLeftAttribute {
            get {
                return this.invalidLedgerRelationshipLeftAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.invalidLedgerRelationshipLeftAttributeField, value) != true)) {
                    this.invalidLedgerRelationshipLeftAttributeField = value;
                    this.RaisePropertyChanged("invalidLedgerRelationshipLeftAttribute");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string invalidLedgerRelationshipLeftValue {
            get {
                return this.invalidLedgerRelationshipLeftValueField;
            }
            set {
                if ((object.ReferenceEquals(this.invalidLedgerRelationshipLeftValueField, value) != true)) {
                    this.invalidLedgerRelationshipLeftValueField = value;
                    this.RaisePropertyChanged("invalidLedgerRelationshipLeftValue");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string invalidLedgerRelationshipRightAttribute {
            get {
                return this.invalidLedgerRelationshipRightAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.invalidLedgerRelationshipRightAttributeField, value) != true)) {
                    this.invalidLedgerRelationshipRightAttributeField = value;
                    this.RaisePropertyChanged("invalidLedgerRelationshipRightAttribute");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string invalidLedgerRelationshipRightValue {
            get {
                return this.invalidLedgerRelationshipRightValueField;
            }
            set {
                if ((object.ReferenceEquals(this.invalidLedgerRelationshipRightValueField, value) != true)) {
                    this.invalidLedgerRelationshipRightValueField = value;
                    this.RaisePropertyChanged("invalidLedgerRelationshipRightValue");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool invalidLedgerStructure {
            get {
                return this.invalidLedgerStructureField;
            }
            set {
                if ((this.invalidLedgerStructureField.Equals(value) != true)) {
                    this.invalidLedgerStructureField = value;
                    this.RaisePropertyChanged("invalidLedgerStructure");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool invalidRequestMainAccountIsRequired {
            get {
                return this.invalidRequestMainAccountIsRequiredField;
            }
            set {
                if ((this.invalidRequestMainAccountIsRequiredField.Equals(value) != true)) {
                    this.invalidRequestMainAccountIsRequiredField = value;
                    this.RaisePropertyChanged("invalidRequestMainAccountIsRequired");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string requiredFixedDimensionValue {
            get {
                return this.requiredFixedDimensionValueField;
            }
            set {
                if ((object.ReferenceEquals(this.requiredFixedDimensionValueField, value) != true)) {
                    this.requiredFixedDimensionValueField = value;
                    this.RaisePropertyChanged("requiredFixedDimensionValue");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetDimensionValidationStatusContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.SerializableAttribute()]
    public class BudgetDimensionValidationStatusContract : AXServerConnector.AXFO26.AX26DimensionService.LedgerDimensionValidationStatusContract {
        
        [System.Runtime.Serialization.OptionalField()]
        private AXServerConnector.AXFO26.AX26DimensionService.List dimensionAttributesBudgetEnabledField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26DimensionService.List dimensionAttributesBudgetEnabled {
            get {
                return this.dimensionAttributesBudgetEnabledField;
            }
            set {
                if ((object.ReferenceEquals(this.dimensionAttributesBudgetEnabledField, value) != true)) {
                    this.dimensionAttributesBudgetEnabledField = value;
                    this.RaisePropertyChanged("dimensionAttributesBudgetEnabled");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="List", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Ax.Xpp")]
    [System.SerializableAttribute()]
    public class List : AXServerConnector.AXFO26.AX26DimensionService.XppObjectBase {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetPlanningDimensionValidationStatusContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.SerializableAttribute()]
    public class BudgetPlanningDimensionValidationStatusContract : AXServerConnector.AXFO26.AX26DimensionService.LedgerDimensionValidationStatusContract {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetAccountValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.SerializableAttribute()]
    public class BudgetAccountValidationContract : AXServerConnector.AXFO26.AX26DimensionService.XppObjectBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private AXServerConnector.AXFO26.AX26DimensionService.BudgetAccountContract parmBudgetAccountContractField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime parmValidDateField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26DimensionService.BudgetAccountContract parmBudgetAccountContract {
            get {
                return this.parmBudgetAccountContractField;
            }
            set {
                if ((object.ReferenceEquals(this.parmBudgetAccountContractField, value) != true)) {
                    this.parmBudgetAccountContractField = value;
                    this.RaisePropertyChanged("parmBudgetAccountContract");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionNameValueListContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.DimensionCombinationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.BudgetPlanningContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.LedgerAccountContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.BudgetAccountContract))]
    [System.SerializableAttribute()]
    public class DimensionNameValueListContract : AXServerConnector.AXFO26.AX26DimensionService.XppObjectBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private AXServerConnector.AXFO26.AX26DimensionService.DimensionAttributeValueContract[] parmValuesField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26DimensionService.DimensionAttributeValueContract[] parmValues {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionCombinationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.BudgetPlanningContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.LedgerAccountContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26DimensionService.BudgetAccountContract))]
    [System.SerializableAttribute()]
    public class DimensionCombinationContract : AXServerConnector.AXFO26.AX26DimensionService.DimensionNameValueListContract {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetPlanningContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.SerializableAttribute()]
    public class BudgetPlanningContract : AXServerConnector.AXFO26.AX26DimensionService.DimensionCombinationContract {
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmAccountStructureField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmAccountStructure {
            get {
                return this.parmAccountStructureField;
            }
            set {
                if ((object.ReferenceEquals(this.parmAccountStructureField, value) != true)) {
                    this.parmAccountStructureField = value;
                    this.RaisePropertyChanged("parmAccountStructure");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LedgerAccountContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.SerializableAttribute()]
    public class LedgerAccountContract : AXServerConnector.AXFO26.AX26DimensionService.DimensionCombinationContract {
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmAccountStructureField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string parmMainAccountField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmAccountStructure {
            get {
                return this.parmAccountStructureField;
            }
            set {
                if ((object.ReferenceEquals(this.parmAccountStructureField, value) != true)) {
                    this.parmAccountStructureField = value;
                    this.RaisePropertyChanged("parmAccountStructure");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
    }
}
