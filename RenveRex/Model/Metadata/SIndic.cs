/*
 * Describes one table index with its id, name, enabled flag and fields.
 */
using System.Collections.Generic;

namespace RenveRex.Model.Metadata
{
    public class SIndic
    {
        #region Properties        
        public bool Enabled { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public List<DataField> Fields { get; set; }
        #endregion

        /// <summary>
        /// Fields starts empty instead of null.
        /// </summary>
        public SIndic()
        {
            this.Fields = new List<DataField>();
        }
    }
}
