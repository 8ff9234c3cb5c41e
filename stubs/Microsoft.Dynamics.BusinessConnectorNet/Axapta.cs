// Stand-in for Microsoft.Dynamics.BusinessConnectorNet (the AX .NET Business Connector), which no
// package registry serves: only the members the AX 4 / AX 2009 connectors call. The AX server (AOS)
// is a host that is not rebuilt here, so no session can be opened: Logon and LogonAs fail with
// AxaptaException, and every call that needs a session fails the same way.
using System;
using System.Net;

namespace Microsoft.Dynamics.BusinessConnectorNet
{
    public class AxaptaException : Exception
    {
        public AxaptaException(string message) : base(message) { }
    }

    public class Axapta : IDisposable
    {
        public bool Logon(string company, string language, string objectServer, string configuration)
        {
            throw new AxaptaException(string.Format("No AX object server could be reached at '{0}'.", objectServer ?? "(client configuration)"));
        }

        public bool LogonAs(string user, string domain, NetworkCredential bcProxyCredentials, string company, string language, string objectServer, string configuration)
        {
            return Logon(company, language, objectServer, configuration);
        }

        public bool Logoff()
        {
            return true;
        }

        public object CallStaticClassMethod(string className, string methodName, params object[] parameters)
        {
            throw new AxaptaException("The Business Connector is not logged on.");
        }

        public AxaptaObject CreateAxaptaObject(string className, params object[] parameters)
        {
            throw new AxaptaException("The Business Connector is not logged on.");
        }

        public void Dispose()
        {
            Logoff();
        }
    }

    public class AxaptaObject
    {
        public object Call(string methodName, params object[] parameters)
        {
            throw new AxaptaException("The Business Connector is not logged on.");
        }
    }
}
