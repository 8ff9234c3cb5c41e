/*
 * Reads AX 2012 R2 financial dimensions and inherits everything else from the AX 2012 connector.
 * Each override builds a client from the inherited binding and the endpoint for
 * DimensionServicesName. It then runs the proxy call through CallClient under an operation name
 * and maps the returned contracts into model objects.
 */
using System.Collections.Generic;
using System.Linq;
using AXServerConnector.AX2012;
using AXServerConnector.AX2012R2.AX2012R2DimensionService;
using AXServerConnector.Model;
using AXServerConnector.Model.Services;

namespace AXServerConnector.AX2012R2
{
    /// <summary>
    /// AX 2012 R2: the metadata service is read as in AX 2012; the financial dimensions come
    /// through the R2 dimension services.
    /// </summary>
    public class AX2012R2ServiceConnector : AX2012ServiceConnector
    {
        public AX2012R2ServiceConnector(AXServicesConfig configuration) : base(configuration, null)
        { }

        /// <summary>
        /// Hides the base method so calls in this class get the R2 dimension service's CallContext
        /// type. Language stays unset.
        /// </summary>
        private new CallContext GetCallContext(string companyName, string partitionKey)
        {
            return new CallContext { Company = companyName, PartitionKey = partitionKey };
        }

        public override IEnumerable<AXDimension> GetAxDimensions(string companyName, string partitionKey)
        {
            var client = new DimensionServiceClient(CreateBinding(), GetEndpointAddress(DimensionServicesName));
            var dimensions = CallClient(client, "getDimensionsAll", () => client.getDimensionsAll(GetCallContext(companyName, partitionKey)));
            // ToList runs the mapping right away, so callers get a finished list rather than a
            // deferred query over the response.
            return dimensions.Select(d => new AXDimension(d.parmDimensionName, d.parmBackingEntityType)).ToList();
        }

        public override IEnumerable<AXDimensionValue> GetDimensionValues(string companyName, string partitionKey, string dimensionName, int backingEntityType)
        {
            var client = new DimensionValueServiceClient(CreateBinding(), GetEndpointAddress(DimensionServicesName));
            // Only the name and backing entity type identify the dimension, so values from
            // GetAxDimensions can be passed straight back here.
            var dimension = new DimensionContract { parmDimensionName = dimensionName, parmBackingEntityType = backingEntityType };
            var values = CallClient(client, "getDimensionValues", () => client.getDimensionValues(GetCallContext(companyName, partitionKey), dimension));
            return values.Select(v => new AXDimensionValue(v.parmValue, v.parmDescription, v.parmActiveFrom, v.parmActiveTo)).ToList();
        }
    }
}
