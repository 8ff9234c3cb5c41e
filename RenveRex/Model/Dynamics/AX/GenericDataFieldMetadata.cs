/*
 * Describes a field by name, id, AX 2012 metadata service Types value and an optional, nullable
 * extended property.
 */
using System;
using AXServerConnector.AX2012.AX2012MetadataService;

namespace RenveRex.Model.Dynamics.AX
{
    public class GenericDataFieldMetadata
    {
        public string FieldName { get; set; }

        public int FieldID { get; set; }

        public Types FieldType { get; set; }

        public Int32? FieldExtendedProperty { get; set; }

    }

}
