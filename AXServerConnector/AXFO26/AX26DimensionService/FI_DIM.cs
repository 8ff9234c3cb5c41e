using System.Diagnostics;
using System.Xml.Serialization;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace AXServerConnector.AXFO26.AX26DimensionService {

	#region AccountContracts

	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="BudgetAccountContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
	public class BudgetAccountContract : DimensionCombinationContract {
		
		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private string parmAccountStructureField;
		
		[System.Runtime.Serialization.DataMemberAttribute()]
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
	#endregion

	#region DimensionValidationContracts
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="BudgetAccountListValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
	public class BudgetAccountListValidationContract : XppObjectBase {
		
		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private BudgetAccountValidationContract[] parmValidationContractsField;
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public BudgetAccountValidationContract[] parmValidationContracts {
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

	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="DimensionValidationStatusListContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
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
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="BudgetPlanningValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
	public class BudgetPlanningValidationContract : XppObjectBase {
		
		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private BudgetPlanningContract parmBudgetPlanningContractField;
		
		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private System.DateTime parmValidDateField;
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public BudgetPlanningContract parmBudgetPlanningContract {
			get {
				return this.parmBudgetPlanningContractField;
			}
			set {
				if ((object.ReferenceEquals(this.parmBudgetPlanningContractField, value) != true)) {
					this.parmBudgetPlanningContractField = value;
					this.RaisePropertyChanged("parmBudgetPlanningContract");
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
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="BudgetPlanAccountListValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
	public class BudgetPlanAccountListValidationContract : XppObjectBase {
		
		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private BudgetPlanningValidationContract[] parmValidationContractsField;
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public BudgetPlanningValidationContract[] parmValidationContracts {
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
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="LedgerAccountValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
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
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="LedgerAccountListValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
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
		getActiveDimensionsFromLedgerResponse AXServerConnector.AXFO26.AX26DimensionService.DimensionService.getActiveDimensionsFromLedger(getActiveDimensionsFromLedger request) {
			return base.Channel.getActiveDimensionsFromLedger(request);
		}
		
		public Infolog getActiveDimensionsFromLedger(CallContext CallContext, out DimensionContract[] result) {
			getActiveDimensionsFromLedger inValue = new getActiveDimensionsFromLedger();
			inValue.CallContext = CallContext;
			getActiveDimensionsFromLedgerResponse retVal = ((AXServerConnector.AXFO26.AX26DimensionService.DimensionService)(this)).getActiveDimensionsFromLedger(inValue);
			result = retVal.result;
			return retVal.Infolog;
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<getActiveDimensionsFromLedgerResponse> AXServerConnector.AXFO26.AX26DimensionService.DimensionService.getActiveDimensionsFromLedgerAsync(getActiveDimensionsFromLedger request) {
			return base.Channel.getActiveDimensionsFromLedgerAsync(request);
		}
		
		public System.Threading.Tasks.Task<getActiveDimensionsFromLedgerResponse> getActiveDimensionsFromLedgerAsync(CallContext CallContext) {
			getActiveDimensionsFromLedger inValue = new getActiveDimensionsFromLedger();
			inValue.CallContext = CallContext;
			return ((AXServerConnector.AXFO26.AX26DimensionService.DimensionService)(this)).getActiveDimensionsFromLedgerAsync(inValue);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		getDimensionsResponse AXServerConnector.AXFO26.AX26DimensionService.DimensionService.getDimensions(getDimensions request) {
			return base.Channel.getDimensions(request);
		}
		
		public Infolog getDimensions(CallContext CallContext, AccountStructureContract _accountStructureContract, out DimensionContract[] result) {
			getDimensions inValue = new getDimensions();
			inValue.CallContext = CallContext;
			inValue._accountStructureContract = _accountStructureContract;
			getDimensionsResponse retVal = ((AXServerConnector.AXFO26.AX26DimensionService.DimensionService)(this)).getDimensions(inValue);
			result = retVal.result;
			return retVal.Infolog;
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<getDimensionsResponse> AXServerConnector.AXFO26.AX26DimensionService.DimensionService.getDimensionsAsync(getDimensions request) {
			return base.Channel.getDimensionsAsync(request);
		}
		
		public System.Threading.Tasks.Task<getDimensionsResponse> getDimensionsAsync(CallContext CallContext, AccountStructureContract _accountStructureContract) {
			getDimensions inValue = new getDimensions();
			inValue.CallContext = CallContext;
			inValue._accountStructureContract = _accountStructureContract;
			return ((AXServerConnector.AXFO26.AX26DimensionService.DimensionService)(this)).getDimensionsAsync(inValue);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		getDimensionsAllResponse AXServerConnector.AXFO26.AX26DimensionService.DimensionService.getDimensionsAll(getDimensionsAll request) {
			return base.Channel.getDimensionsAll(request);
		}
		
		public Infolog getDimensionsAll(CallContext CallContext, out DimensionContract[] result) {
			getDimensionsAll inValue = new getDimensionsAll();
			inValue.CallContext = CallContext;
			getDimensionsAllResponse retVal = ((AXServerConnector.AXFO26.AX26DimensionService.DimensionService)(this)).getDimensionsAll(inValue);
			result = retVal.result;
			return retVal.Infolog;
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<getDimensionsAllResponse> AXServerConnector.AXFO26.AX26DimensionService.DimensionService.getDimensionsAllAsync(getDimensionsAll request) {
			return base.Channel.getDimensionsAllAsync(request);
		}
		
		public System.Threading.Tasks.Task<getDimensionsAllResponse> getDimensionsAllAsync(CallContext CallContext) {
			getDimensionsAll inValue = new getDimensionsAll();
			inValue.CallContext = CallContext;
			return ((AXServerConnector.AXFO26.AX26DimensionService.DimensionService)(this)).getDimensionsAllAsync(inValue);
		}
	}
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
		createDimensionValueResponse AXServerConnector.AXFO26.AX26DimensionService.DimensionValueService.createDimensionValue(createDimensionValue request) {
			return base.Channel.createDimensionValue(request);
		}
		
		public Infolog createDimensionValue(CallContext CallContext, DimensionValueContract _dimensionValueContract, out bool result) {
			createDimensionValue inValue = new createDimensionValue();
			inValue.CallContext = CallContext;
			inValue._dimensionValueContract = _dimensionValueContract;
			createDimensionValueResponse retVal = ((AXServerConnector.AXFO26.AX26DimensionService.DimensionValueService)(this)).createDimensionValue(inValue);
			result = retVal.result;
			return retVal.Infolog;
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<createDimensionValueResponse> AXServerConnector.AXFO26.AX26DimensionService.DimensionValueService.createDimensionValueAsync(createDimensionValue request) {
			return base.Channel.createDimensionValueAsync(request);
		}
		
		public System.Threading.Tasks.Task<createDimensionValueResponse> createDimensionValueAsync(CallContext CallContext, DimensionValueContract _dimensionValueContract) {
			createDimensionValue inValue = new createDimensionValue();
			inValue.CallContext = CallContext;
			inValue._dimensionValueContract = _dimensionValueContract;
			return ((AXServerConnector.AXFO26.AX26DimensionService.DimensionValueService)(this)).createDimensionValueAsync(inValue);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		getDimensionValuesResponse AXServerConnector.AXFO26.AX26DimensionService.DimensionValueService.getDimensionValues(getDimensionValues request) {
			return base.Channel.getDimensionValues(request);
		}
		
		public Infolog getDimensionValues(CallContext CallContext, DimensionContract _dimensionContract, out DimensionValueContract[] result) {
			getDimensionValues inValue = new getDimensionValues();
			inValue.CallContext = CallContext;
			inValue._dimensionContract = _dimensionContract;
			getDimensionValuesResponse retVal = ((AXServerConnector.AXFO26.AX26DimensionService.DimensionValueService)(this)).getDimensionValues(inValue);
			result = retVal.result;
			return retVal.Infolog;
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<getDimensionValuesResponse> AXServerConnector.AXFO26.AX26DimensionService.DimensionValueService.getDimensionValuesAsync(getDimensionValues request) {
			return base.Channel.getDimensionValuesAsync(request);
		}
		
		public System.Threading.Tasks.Task<getDimensionValuesResponse> getDimensionValuesAsync(CallContext CallContext, DimensionContract _dimensionContract) {
			getDimensionValues inValue = new getDimensionValues();
			inValue.CallContext = CallContext;
			inValue._dimensionContract = _dimensionContract;
			return ((AXServerConnector.AXFO26.AX26DimensionService.DimensionValueService)(this)).getDimensionValuesAsync(inValue);
		}
	}
	#endregion
}
