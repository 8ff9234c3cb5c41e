namespace RenveRex.SqlConnector.Smo.ServiceReference1 {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBI4Tables", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/CustomQueryRenveRex", IsWrapped=true)]
    public partial class GetBI4Tables {
        
        public GetBI4Tables() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBI4Tables_Result", WrapperNamespace="urn:microsoft-dynamics-schemas/codeunit/CustomQueryRenveRex", IsWrapped=true)]
    public partial class GetBI4Tables_Result {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:microsoft-dynamics-schemas/codeunit/CustomQueryRenveRex", Order=0)]
        public string return_value;
        
        public GetBI4Tables_Result() {
        }
        
        public GetBI4Tables_Result(string return_value) {
            this.return_value = return_value;
        }
    }
}
