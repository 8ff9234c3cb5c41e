/*
 * Plain record pairing a table field number with translated text and language number.
 */
namespace RenveRex.Azure.DataEntity
{ 
    public class DSMetaDataProfile2
    {
        public int Table { get; set; }

        public int Field { get; set; }

        public string Translation { get; set; }

        public int Language { get; set; }
    }
}
