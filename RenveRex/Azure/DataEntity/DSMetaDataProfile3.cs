/*
 * Plain record for one enum option: enum id and name, option integer and text.
 */
namespace RenveRex.Azure.DataEntity
{ 
    public class DSMetaDataProfile3
    {
        public int EnumId { get; set; }

        public string EnumName { get; set; }

        public int OptionInteger { get; set; }

        public string OptionText { get; set; }
    }
}
