namespace RenveRex.SqlConnector.Smo.ServiceReference1 {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CustomQueryRenveRex_PortClient : System.ServiceModel.ClientBase<CustomQueryRenveRex_Port>, CustomQueryRenveRex_Port {
        
        public CustomQueryRenveRex_PortClient() {
        }
        
        public CustomQueryRenveRex_PortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CustomQueryRenveRex_PortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CustomQueryRenveRex_PortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CustomQueryRenveRex_PortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RenveRex.SqlConnector.Smo.ServiceReference1.GetBI4Tables_Result RenveRex.SqlConnector.Smo.ServiceReference1.CustomQueryRenveRex_Port.GetBI4Tables(RenveRex.SqlConnector.Smo.ServiceReference1.GetBI4Tables request) {
            return base.Channel.GetBI4Tables(request);
        }
        
        public string GetBI4Tables() {
            RenveRex.SqlConnector.Smo.ServiceReference1.GetBI4Tables inValue = new RenveRex.SqlConnector.Smo.ServiceReference1.GetBI4Tables();
            RenveRex.SqlConnector.Smo.ServiceReference1.GetBI4Tables_Result retVal = ((RenveRex.SqlConnector.Smo.ServiceReference1.CustomQueryRenveRex_Port)(this)).GetBI4Tables(inValue);
            return retVal.return_value;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenveRex.SqlConnector.Smo.ServiceReference1.GetBI4Tables_Result> RenveRex.SqlConnector.Smo.ServiceReference1.CustomQueryRenveRex_Port.GetBI4TablesAsync(RenveRex.SqlConnector.Smo.ServiceReference1.GetBI4Tables request) {
            return base.Channel.GetBI4TablesAsync(request);
        }
        
        public System.Threading.Tasks.Task<RenveRex.SqlConnector.Smo.ServiceReference1.GetBI4Tables_Result> GetBI4TablesAsync() {
            RenveRex.SqlConnector.Smo.ServiceReference1.GetBI4Tables inValue = new RenveRex.SqlConnector.Smo.ServiceReference1.GetBI4Tables();
            return ((RenveRex.SqlConnector.Smo.ServiceReference1.CustomQueryRenveRex_Port)(this)).GetBI4TablesAsync(inValue);
        }
    }
}
