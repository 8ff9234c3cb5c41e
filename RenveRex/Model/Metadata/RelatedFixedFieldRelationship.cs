/*
 * Links a related table's field to a fixed integer value.
 */
namespace RenveRex.Model.Metadata
{
    public class RelatedFixedFieldRelationship
    {
        public int RelatedFieldId { get; set; }
        public int RelatedTableId { get; set; }
        public int Value { get; set; }

    }
}
