/*
 * Maps a field to a related table's field by their IDs, with a subtype string.
 */
namespace RenveRex.Model.Metadata
{
    public class RelatedFieldRelationship
    {
        public int FieldId { get; set; }
        public int RelatedFieldId { get; set; }
        public int RelatedTableId { get; set; }
        public string RelationshipSubType { get; set; }
    }
}
