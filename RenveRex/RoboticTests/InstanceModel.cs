/*
 * Holds one test instance as read by DataLayer.GetInstances and sent back by UpdateInstanceTest,
 * with its current and pending revisions, timeout and schedule flag.
 */
namespace RenveRex.RoboticTests
{
    public class InstanceModel
    {
        public string InstanceName { get; set; }
        public string InstanceAction { get; set; }
        public string ExecutablePath { get; set; }
        public string BI4Path { get; set; }
        public int Revision { get; set; }
        public int PendingRevision { get; set; }
        public string SvnRepoName { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null unless assigned; UpdateInstanceSessionID
        /// does not write to it.
        /// </summary>
        public string SessionID { get; set; }
        public int Timeout { get; set; }
        public bool IsScheduled { get; set; }

        /// <summary>
        /// Expects ExecutablePath already combined by the caller; note the parameter order puts
        /// SvnRepoName before PendingRevision.
        /// </summary>
        public InstanceModel(string InstanceName
            , string InstanceAction
            ,string ExecutablePath
            ,string BI4Path
            , int Revision
            ,string SvnRepoName
            , int PendingRevision
            , int Timeout
            , bool IsScheduled)
        {
            this.InstanceAction = InstanceAction;
            this.InstanceName = InstanceName;
            this.ExecutablePath = ExecutablePath;
            this.Revision = Revision;
            this.SvnRepoName = SvnRepoName;
            this.PendingRevision = PendingRevision;
            this.BI4Path = BI4Path;
            this.Timeout = Timeout;
            this.IsScheduled = IsScheduled;
        }
    }
}
