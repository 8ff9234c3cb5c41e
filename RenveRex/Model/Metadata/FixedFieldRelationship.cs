/*
 * Plain data holder pairing a field id and integer value with a relation table id.
 */
namespace RenveRex.Model.Metadata
{
    public class FixedFieldRelationship
    {
        public int FieldId { get; set; }
        public int Value { get; set; }
        public int RelationtableId { get; set; }
    }
}
