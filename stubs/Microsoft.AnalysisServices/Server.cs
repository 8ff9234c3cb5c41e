// Stand-in for the Analysis Services object model (AMO/Core), which no package registry serves here.
// The Analysis Services server is a host that is not rebuilt: Connect to it fails as it does when no
// server answers, and nothing that needs the server (Update, Process, Execute) can run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Microsoft.AnalysisServices.Core
{
    public abstract class Server : NamedComponent, IDisposable
    {
        public bool Connected { get; private set; }
        public string ConnectionString { get; set; }
        public string SessionID { get; set; }
        public string Version { get; private set; }
        public ServerEdition Edition { get; private set; }
        public ServerMode ServerMode { get; private set; }
        public ServerLocation ServerLocation { get; private set; }
        public ServerPropertyCollection ServerProperties { get; } = new ServerPropertyCollection();
        public SessionTrace SessionTrace { get; } = new SessionTrace();

        public void Connect(string connectionString) => Connect(connectionString, null);

        /// <summary>No Analysis Services server runs here: the connection fails as it does when none answers.</summary>
        public void Connect(string connectionString, string sessionId)
        {
            ConnectionString = connectionString;
            var dataSource = connectionString?.Split(';').Select(p => p.Split(new[] { '=' }, 2))
                .FirstOrDefault(p => p.Length == 2 && p[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))?[1].Trim();
            throw new ConnectionException($"A connection cannot be made to '{dataSource}'. Ensure that the Analysis Services server is running.");
        }

        public void Disconnect() => Disconnect(true);
        public void Disconnect(bool endSession) => Connected = false;
        public void Dispose() => Disconnect();
        public void Refresh() => NotConnected();
        public void Refresh(bool full) => Refresh();
        public void CancelCommand() => NotConnected();
        public void CancelCommand(string sessionId) => NotConnected();
        public void CancelSession() => NotConnected();
        public void CancelSession(string sessionId) => NotConnected();
        public XmlaResultCollection Execute(string command) { NotConnected(); return null; }

        /// <summary>Sends an object's definition or a processing request; it needs a connected server.</summary>
        internal void Send(MajorObject obj, string action) => NotConnected();

        /// <summary>
        /// Nothing in this stub ever sets Connected to true, and Connect always throws, so this
        /// check always throws. Refresh, every CancelCommand and CancelSession overload, Execute
        /// and Send therefore all fail here, where the real AMO would send the request to the
        /// connected server.
        /// </summary>
        private void NotConnected()
        {
            if (!Connected) throw new ConnectionException("The connection to the Analysis Services server is not open.");
        }
    }

    public abstract class Database : ProcessableMajorObject, IDisposable
    {
        public int CompatibilityLevel { get; set; }
        public StorageEngineUsed StorageEngineUsed { get; set; }
        public DateTime LastUpdate { get; set; }
        public void Dispose() { }
    }
}

namespace Microsoft.AnalysisServices
{
    public class Server : Core.Server
    {
        public Server() { }
        public DatabaseCollection Databases => databases ?? (databases = new DatabaseCollection(this));
        private DatabaseCollection databases;
        public new Server Clone() => (Server)base.Clone();
    }

    public class ServerProperty
    {
        public ServerProperty() { }
        public ServerProperty(string name, string value) { Name = name; Value = value; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public sealed class ServerPropertyCollection : List<ServerProperty>
    {
        public ServerProperty this[string name] => Find(p => p.Name == name);
        public bool Contains(string name) => Find(p => p.Name == name) != null;
    }

    public class AmoException : Exception
    {
        public AmoException() { }
        public AmoException(string message) : base(message) { }
        public AmoException(string message, Exception inner) : base(message, inner) { }
    }

    public class ConnectionException : AmoException
    {
        public ConnectionException() { }
        public ConnectionException(string message) : base(message) { }
        public ConnectionException(string message, Exception inner) : base(message, inner) { }
    }

    public class XmlSerializationException : AmoException
    {
        public XmlSerializationException(string message, Exception inner) : base(message, inner) { }
    }

    public abstract class XmlaMessage
    {
        public string Description { get; set; }
        public string Source { get; set; }
        public int ErrorCode { get; set; }
    }

    public class XmlaError : XmlaMessage { }

    public sealed class XmlaMessageCollection : List<XmlaMessage> { }

    public class XmlaResult
    {
        public string Value { get; set; }
        public XmlaMessageCollection Messages { get; } = new XmlaMessageCollection();
    }

    public sealed class XmlaResultCollection : List<XmlaResult>
    {
        public bool ContainsErrors => this.Any(r => r.Messages.OfType<XmlaError>().Any());
    }

    public delegate void TraceEventHandler(object sender, TraceEventArgs e);

    /// <summary>The trace of the current session: events come from the server while it is started.</summary>
    public class SessionTrace
    {
        public bool IsStarted { get; private set; }
        /// <summary>
        /// No code in this stub raises OnEvent, and Start only sets IsStarted. The real
        /// SessionTrace subscribes to the server's trace and raises OnEvent for each event it
        /// receives.
        /// </summary>
        public event TraceEventHandler OnEvent;
        public void Start() => IsStarted = true;
        public void Stop() => IsStarted = false;
    }

    public class TraceEventArgs : EventArgs
    {
        public TraceEventClass EventClass { get; set; }
        public TraceEventSubclass EventSubclass { get; set; }
        public string TextData { get; set; }
        public string ConnectionID { get; set; }
        public string DatabaseName { get; set; }
        public string ServerName { get; set; }
        public string ObjectName { get; set; }
        public string ObjectID { get; set; }
        public TraceObjectType ObjectType { get; set; }
        public long Duration { get; set; }
        public string SessionID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Success { get; set; }
        public string Error { get; set; }
    }

    public class TraceObjectType
    {
        public TraceObjectType(int id, string name) { Id = id; Name = name; }
        public int Id { get; }
        public string Name { get; }
        public override string ToString() => Name;
    }

}
