namespace RenveRex.LicensingService.CrmLicenseService {
    // The message contracts of licenseSoap (document/literal, bodies in http://tempuri.org/).

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SaveDeploymentsRequest {
        /// <summary>
        /// IsWrapped=false places this member directly under the SOAP body, so its Name is the
        /// operation element the service expects.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SaveDeployments", Namespace="http://tempuri.org/", Order=0)]
        public SaveDeploymentsRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SaveDeploymentsRequestBody {
        /// <summary>
        /// EmitDefaultValue=false omits the element entirely when the key is null instead of
        /// sending an empty or nil element.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string licenseKey;
        /// <summary>
        /// Order keeps licenseKey ahead of deployments in the body; all deployments travel as one
        /// string.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string deployments;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SaveDeploymentsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SaveDeploymentsResponse", Namespace="http://tempuri.org/", Order=0)]
        public SaveDeploymentsResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SaveDeploymentsResponseBody {
        /// <summary>
        /// Without EmitDefaultValue=false, a false result is still written rather than omitted.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool SaveDeploymentsResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ReadDeploymentsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ReadDeployments", Namespace="http://tempuri.org/", Order=0)]
        public ReadDeploymentsRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ReadDeploymentsRequestBody {
        /// <summary>
        /// A null key is left out of the request.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string licenseKey;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ReadDeploymentsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ReadDeploymentsResponse", Namespace="http://tempuri.org/", Order=0)]
        public ReadDeploymentsResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ReadDeploymentsResponseBody {
        /// <summary>
        /// A null result string is left out of the reply.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ReadDeploymentsResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ReadProductListRequest {
        /// <summary>
        /// Its body contract has no members and no namespace, so the operation element is sent
        /// empty.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ReadProductList", Namespace="http://tempuri.org/", Order=0)]
        public ReadProductListRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ReadProductListRequestBody {
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ReadProductListResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ReadProductListResponse", Namespace="http://tempuri.org/", Order=0)]
        public ReadProductListResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ReadProductListResponseBody {
        /// <summary>
        /// A null list string is left out of the reply.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ReadProductListResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class MakeLicenseRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MakeLicense", Namespace="http://tempuri.org/", Order=0)]
        public MakeLicenseRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class MakeLicenseRequestBody {
        /// <summary>
        /// A null key is left out of the request.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string licenseKey;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class MakeLicenseResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MakeLicenseResponse", Namespace="http://tempuri.org/", Order=0)]
        public MakeLicenseResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class MakeLicenseResponseBody {
        /// <summary>
        /// The license comes back as a single string and is omitted when null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string MakeLicenseResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class InstallationsCountRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="InstallationsCount", Namespace="http://tempuri.org/", Order=0)]
        public InstallationsCountRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class InstallationsCountRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string licenseKey;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class InstallationsCountResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="InstallationsCountResponse", Namespace="http://tempuri.org/", Order=0)]
        public InstallationsCountResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class InstallationsCountResponseBody {
        /// <summary>
        /// A count of 0 is still written, because EmitDefaultValue is not turned off here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int InstallationsCountResult;
    }
}
