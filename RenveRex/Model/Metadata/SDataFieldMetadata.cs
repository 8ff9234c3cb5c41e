/*
 * Holds a field's id, name and enabled flag.
 */
namespace RenveRex.Model.Metadata
{
  public  class SDataFieldMetadata
    {
        public bool Enabled { get; set; }
        public int FieldId { get; set; }
        public string Name { get; set; }
    }
}
