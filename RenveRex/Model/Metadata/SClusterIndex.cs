/*
 * Describes a table's cluster index: its id, name, flags, configuration key id and ordered field
 * list.
 */
using System.Collections.Generic;

namespace RenveRex.Model.Metadata
{
  public class SClusterIndex
   {
        #region Properties        
        public bool AllowDuplicates { get; set; }
        public int ConfigurationKeyId { get; set; }
        public bool Enabled { get; set; }
        public int Id { get; set; }
        public bool IsAlternateKey { get; set; }
        public string IndexName { get; set; }
        public List<DataField> Fields { get; set; }
        #endregion

        /// <summary>
        /// Fields starts as an empty list, so callers can add fields without a null check.
        /// </summary>
        public SClusterIndex()
        {
            this.Fields = new List<DataField>();
        }
   }
}
