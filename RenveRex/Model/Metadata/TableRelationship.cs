/*
 * Describes a relation from a table to RelatedTableId. Its three lists cover field-to-field links,
 * related-field-to-fixed-value links and fixed-field links.
 */
using System.Collections.Generic;

namespace RenveRex.Model.Metadata
{
  public  class TableRelationship
    {
        /// <summary>
        /// All three lists start empty, so adding a link needs no null check.
        /// </summary>
        public TableRelationship()
        {
            this.RelatedFieldRelationships = new List<RelatedFieldRelationship>();
            this.RelatedFixedFieldRelationships = new List<RelatedFixedFieldRelationship>();
            this.FixedFieldRelationships = new List<FixedFieldRelationship>();
        }

        public string Name { get; set; }
        public int RelatedTableId { get; set; }
        public bool Validate { get; set; }
        public List<RelatedFieldRelationship> RelatedFieldRelationships { get; set; }
        public List<RelatedFixedFieldRelationship> RelatedFixedFieldRelationships { get; set; }
        public List<FixedFieldRelationship> FixedFieldRelationships { get; set; }
    }
}
