/*
 * Holds one tracked repository as read by DataLayer.GetSvnRepos and sent back by
 * UpdateRepoRevision.
 */
namespace RenveRex.RoboticTests
{
    public class SvnModel
    {
        public string SvnRepoName { get; set; }
        public int Revision { get; set; }
        public string SvnPath { get; set; }
        /// <summary>
        /// Set by neither constructor, so it stays null until assigned; UpdateRepoRevision sends
        /// it.
        /// </summary>
        public string SvnCompiledPath { get; set; }
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }

        public SvnModel()
        {
        }

        public SvnModel(string SvnRepoName, string SvnPath, int Revision,
            bool IsError, string ErrorMessage)
        {
            this.SvnRepoName = SvnRepoName;
            this.ErrorMessage = ErrorMessage;
            this.IsError = IsError;
            this.Revision = Revision;
            this.SvnPath = SvnPath;
        }
    }
}
