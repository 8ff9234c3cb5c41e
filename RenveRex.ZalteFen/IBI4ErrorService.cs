/*
 * Declares the service contract: two HTTP GET operations that return unwrapped XML, and the data
 * contract whose five string members carry one error record.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace RenveRex.ZalteFen {
    [ServiceContract]
    public interface IBI4ErrorService {
        /// <summary>
        /// The template binds the text after "GetOne=" to id, so a request ending in GetOne=E42
        /// passes "E42".
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "GetOne={id}")]
        RenveRexErrors GetOne(string id);

        /// <summary>
        /// GetAll takes no parameters, and its list is serialized as the bare XML body.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "GetAll")]
        List<RenveRexErrors> GetAll();
    }

    [DataContract]
    public class RenveRexErrors {
        /// <summary>
        /// Each property marked DataMember is serialized under its own name.
        /// </summary>
        [DataMember]
        public string ID { get; set; }

        [DataMember]
        public string ErrorCode { get; set; }

        [DataMember]
        public string ErrorDescription { get; set; }

        [DataMember]
        public string ErrorReason { get; set; }

        [DataMember]
        public string ErrorResolution { get; set; }
    }
}
