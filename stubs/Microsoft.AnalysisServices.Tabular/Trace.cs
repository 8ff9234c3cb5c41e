// Stand-in for the Analysis Services tabular object model (TOM), which no package registry serves here:
// the session trace of a tabular server; its events come from the server, which is not rebuilt here.
namespace Microsoft.AnalysisServices.Tabular
{
    public delegate void TraceEventHandler(object sender, TraceEventArgs e);

    public class TraceEventArgs : Microsoft.AnalysisServices.TraceEventArgs { }

    public class SessionTrace
    {
        public bool IsStarted { get; private set; }
        public event TraceEventHandler OnEvent;
        public void Start() => IsStarted = true;
        public void Stop() => IsStarted = false;
    }
}
