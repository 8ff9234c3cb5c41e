/*
 * Holds the metadata of one field as plain public fields, linked to its table by TableID and, for
 * enum fields, to an enum by EnumID.
 */
using System;

namespace AXServerConnector.Model.Metadata
{
    public class SFieldMetadata
    {
        public string Name;
        public string LabelId;
        public int FieldID;
        public int TableID;
        public ESFieldType FieldType;
        public int EnumID;
        public bool IsMandatory;
        public bool IsSecureField;
        public bool IsSql;
        public bool IsSurrogateForeignKey;
        public bool IsSystemField;
        public bool IsVisible;
        public String DataTypeName;
        public bool Enabled;
        public int DisplayHeight;
        public int DisplayLength;
        public int ExtendedDataTypeID;
        public string HelpTextId;

        public SFieldMetadata()
        {
            // EnumID, FieldID and TableID start at -1 instead of 0. Every other field keeps its
            // default: null, false or 0.
            this.EnumID = -1;
            this.FieldID = -1;
            this.TableID = -1;
        }

    }
}
