/*
 * Shared plumbing for the connectors that reach AX through web services. A subclass supplies the
 * binding and the service operations. CallClient applies the configured credentials, runs the call
 * through CallService to map failures to connector exceptions, and then aborts the client. The two
 * connection tests run a dimensions call and a languages call, and any exception becomes a failed
 * ConnectionTestResult. The list-based table metadata and label lookups forward to the subclass's
 * service methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using AXServerConnector.Model.Metadata;
using RenveRex.Utility.ActionResultReporting;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;

namespace AXServerConnector.Model.Services
{
    /// <summary>
    /// Base of the connectors that call the AX web services. Each service's endpoint is the
    /// configured Url followed by the service name; the credentials follow AXSecurityType.
    /// </summary>
    public abstract class AXServicesConnectorBase : AXConnectorBase
    {
        /// <summary>
        /// Service names that GetEndpointAddress appends to the configured Url. For example, a Url
        /// ending in /Services gives .../Services/MetadataService.
        /// </summary>
        protected const string MetadataServiceName = "MetadataService";
        protected const string DimensionServicesName = "FinancialDimensionServices";

        protected AXServicesConnectorBase(AXServicesConfig configuration, ILoggerService logger) : base(configuration, logger)
        { }

        /// <summary>
        /// This is null when config holds another config type, because the cast uses as. The
        /// constructor itself only accepts AXServicesConfig.
        /// </summary>
        protected AXServicesConfig servicesConfig
        {
            get
            {
                return config as AXServicesConfig;
            }
        }

        protected abstract Binding CreateBinding();

        protected EndpointAddress GetEndpointAddress(string serviceName)
        {
            // TrimEnd first drops any trailing slashes, so ".../Services/" and ".../Services" both
            // give ".../Services/MetadataService". A null Url throws here.
            return new EndpointAddress(servicesConfig.Url.TrimEnd('/') + "/" + serviceName);
        }

        protected void SetCredentials(ClientCredentials credentials)
        {
            // Only SpecificUser sets a Windows credential. CurrentUser and Certificate leave the
            // client's credentials as they are.
            if (servicesConfig.AXSecurityType == EAXServicesConfigSecurityType.SpecificUser)
                credentials.Windows.ClientCredential = new NetworkCredential(servicesConfig.UserName, servicesConfig.Password, servicesConfig.Domain);
        }

        /// <summary>
        /// Runs one service call: a fault the service returns becomes AXServiceOperationException,
        /// a service that cannot be reached AXServiceConnectionException.
        /// </summary>
        protected T CallService<T>(string operation, Func<T> call)
        {
            // FaultException derives from CommunicationException, so its catch must come first;
            // otherwise service faults would be reported as connection failures. TimeoutException
            // is not a CommunicationException and needs its own catch. All three keep the
            // operation name and the original exception.
            try
            {
                return call();
            }
            catch (FaultException ex)
            {
                throw new AXServiceOperationException("ERROR_245", ex.Message, ex, operation);
            }
            catch (CommunicationException ex)
            {
                throw new AXServiceConnectionException("ERROR_245", ex.Message, ex, operation);
            }
            catch (TimeoutException ex)
            {
                throw new AXServiceConnectionException("ERROR_245", ex.Message, ex, operation);
            }
        }

        /// <summary>Runs one call of a service client with the configured credentials, then closes it.</summary>
        protected T CallClient<TChannel, T>(ClientBase<TChannel> client, string operation, Func<T> call) where TChannel : class
        {
            // The credentials must be set before the call opens the channel.
            SetCredentials(client.ClientCredentials);
            try
            {
                return CallService(operation, call);
            }
            finally
            {
                // Abort runs in finally, both after success and after any exception. The client is
                // therefore not usable afterwards, and each call needs a new one.
                client.Abort();
            }
        }

        private ConnectionTestResult TestConnection(string target, Action call)
        {
            try
            {
                call();
                // The call's result is discarded; only whether it throws decides the outcome. Any
                // exception type, not just the ones CallService maps, gives a failed result that
                // carries the target and the exception.
                return new ConnectionTestResult(true) { Target = target };
            }
            catch (Exception ex)
            {
                return new ConnectionTestResult(false, target, ex);
            }
        }

        public override ConnectionTestResult CanConnectToService()
        {
            // Passes a null company and partition, so reaching the dimension services counts as
            // connected whatever the call returns.
            return TestConnection("AX dimension services", () => GetAxDimensions(null, null));
        }

        public override ConnectionTestResult CanConnectToMetaDataService()
        {
            return TestConnection("AX metadata service", () => GetLanguages_Service());
        }

        public override List<STableMetadata> GetTablesMetadata(IEnumerable<string> tableNames)
        {
            // ToList materializes the names. A null sequence throws ArgumentNullException here.
            return GetTableMetadataByName_Service(tableNames.ToList());
        }

        /// <summary>The services have no faster lookup than GetTableMetadataByName_Service.</summary>
        public override Task<bool> GetTableMetadataByNameOptimized(List<string> tableNames)
        {
            // Returns an already completed false task without calling any service.
            return Task.FromResult(false);
        }

        public override object GetLabelMetadataForLanguageById_Service(string languageID, List<string> fieldid)
        {
            return GetLabelMetadataForLanguageByIDList(languageID, fieldid);
        }
    }
}
