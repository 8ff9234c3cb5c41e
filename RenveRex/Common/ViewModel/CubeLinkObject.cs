using System.Collections.Generic;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// One virtual (linked) cube read from a "0 Setup\Virtual Cubes" file: the file's name
    /// and the ids of the cubes it links.
    /// </summary>
    public class CubeLinkObject
    {
        public string CubeLinkObjectfileName { get; set; }

        public List<string> CubeLinkObjectID { get; set; } = new List<string>();
    }
}
