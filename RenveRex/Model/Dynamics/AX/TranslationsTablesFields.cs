/*
 * Carries one row that pairs a table's and a field's translated text in one language, along with
 * their label IDs, table and field IDs, and names. It is a plain data holder with no logic.
 */
namespace RenveRex.Model.Dynamics.AX
{
    /// <summary>
    /// Class that holds translations for tables and fields
    /// </summary>
    public class TranslationsTablesFields
    {
        /// <summary>
        /// Lets callers build an empty row and set the properties afterwards.
        /// </summary>
        public TranslationsTablesFields()
        {
        }

        /// <summary>
        /// Copies each argument to its property one to one, with _TabelLabelID setting
        /// TableLabelID.
        /// </summary>
        public TranslationsTablesFields(string _Language, int _LanguageID, string _TabelLabelID, string _FieldLabelID, int _TableId, string _TableName, string _TableTransValue, int _FieldId, string _FieldName, string _FieldTransValue)
        {
            Language = _Language;
            LanguageID = _LanguageID;
            TableLabelID = _TabelLabelID;
            FieldLabelID = _FieldLabelID;
            TableId = _TableId;
            TableName = _TableName;
            TableTransValue = _TableTransValue;
            FieldId = _FieldId;
            FieldName = _FieldName;
            FieldTransValue = _FieldTransValue;
        }

        public string Language { get; set; }
        public int LanguageID { get; set; }
        public string TableLabelID { get; set; }
        public string FieldLabelID { get; set; }
        public int TableId { get; set; }
        public string TableName { get; set; }
        public string TableTransValue { get; set; }
        public int FieldId { get; set; }
        public string FieldName { get; set; }
        public string FieldTransValue { get; set; }

    }
}
