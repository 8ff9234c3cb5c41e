/*
 * Describes a table's primary index and the fields it covers.
 */
using System.Collections.Generic;

namespace RenveRex.Model.Metadata
{
   public  class SPrimaryIndex
    {

        #region Properties        
        public bool Enabled { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public List<SDataFieldMetadata> DataFieldsMetadata { get; set; }
        #endregion

        /// <summary>
        /// Unlike the other index types, this constructor leaves DataFieldsMetadata null until
        /// assigned.
        /// </summary>
        public SPrimaryIndex()
        {

        }
    }
}
