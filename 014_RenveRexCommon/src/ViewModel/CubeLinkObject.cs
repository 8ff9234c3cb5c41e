using System.Collections.Generic;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// One linked (virtual) cube read from a setup file: the file's name and the identifiers of
    /// the cubes it links, one per line.
    /// </summary>
    public class CubeLinkObject
    {
        public string CubeLinkObjectfileName { get; set; }

        public List<string> CubeLinkObjectID { get; set; } = new List<string>();
    }
}
