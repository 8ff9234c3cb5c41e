namespace RenveRex.Model.General.SSIS
{
    /// <summary>
    /// One 'record' element of an integration-package log file.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class dtslogsDtslogRecord
    {
    }
}
