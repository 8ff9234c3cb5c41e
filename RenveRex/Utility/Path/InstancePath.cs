/*
 * Derives fixed folder paths beneath an instance root: "0 Setup" under the root, then "SSIS" under
 * that, then "Custom" under that, so a root of C:\Inst gives C:\Inst\0 Setup\SSIS\Custom for
 * SSISCustomFolder.
 */
using System.IO;

namespace RenveRex.Utility.Path
{
    public class InstancePath
    {
        public InstancePath(string _instanceRootPath)
        {
            InstanceRootPath = _instanceRootPath;
        }

        public string SetupFolder
        {
            get { return System.IO.Path.Combine(InstanceRootPath, "0 Setup"); }
        }

        public string SSISRootFolder
        {
            get { return System.IO.Path.Combine(SetupFolder, "SSIS"); }
        }

        public string SSISCustomFolder
        {
            get { return System.IO.Path.Combine(SSISRootFolder, "Custom"); }
        }

        /// <summary>
        /// Set only by the constructor, and each property recomputes its path from it on every
        /// read.
        /// </summary>
        private string InstanceRootPath { get; set; }
    }
}
