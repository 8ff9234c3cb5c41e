/*
 * Echoes the caller's string together with the client address and port taken from the incoming WCF
 * message properties. It must run inside a WCF operation call, because it reads
 * OperationContext.Current.
 */
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
    

namespace RenveRex.Utility.Intranet
{
    public class ComputerInfo
    {

        public string ProcessTyped(string str)
        {
            OperationContext ctx = OperationContext.Current;
            MessageProperties prop = ctx.IncomingMessageProperties;
            RemoteEndpointMessageProperty endpoint =
               prop[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;

            return string.Format("You said: '{0}'. Connected from {1}:{2}",
               str, endpoint.Address, endpoint.Port);
        }

     
    }
}
