using System.Text;
using SystemChecksns.Services;

namespace SystemChecksns
{
    /// <summary>
    /// Result of the Windows version and .NET Framework checks of ServiceChecks: a status and the
    /// message shown for it.
    /// </summary>
    public class FrameWork
    {
        public PrerequisiteCheckStatus Status { get; set; }

        public StringBuilder Message { get; set; } = new StringBuilder();
    }
}
