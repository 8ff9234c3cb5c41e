/*
 * Plain record for enum option text in one language, keyed by enum id and option integer.
 */
namespace RenveRex.Azure.DataEntity
{ 
    public class DSMetaDataProfile4
    {
        public int EnumId { get; set; }

        public int OptionInteger { get; set; }

        public int Language { get; set; }

        public string OptionText { get; set; }
    }
}
