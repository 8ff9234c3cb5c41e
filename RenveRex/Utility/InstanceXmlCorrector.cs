/*
 * Wraps an instance XML document in XmlFileUtil, edits it in place, and exposes the current text
 * through XmlInstance. TranslateMergeColumnToColumn walks each selectedTable under the
 * selectedTables node and replaces every child of its oldNameParent element with a newName element
 * holding the same inner XML.
 */
using System.Xml;

namespace RenveRex.Utility
{
    public class InstanceXmlCorrector
    {
        public InstanceXmlCorrector(string xmlInstance = "")
        {
            _xmlFileUtil = new XmlFileUtil(xmlInstance, false);
        }

        public string XmlInstance
        {
            get { return _xmlFileUtil.GetXmlInString(); }
        }

        private XmlFileUtil _xmlFileUtil { get; set; }

        public void TranslateMergeColumnToColumn(string oldName = "MergedColumn", string newName = "Column", string oldNameParent = "Columns")
        {
            XmlNode selectedTables = _xmlFileUtil.FindAnyNodeByElement(_xmlFileUtil.RootNode, "selectedTables", "");
            foreach (XmlNode node in selectedTables.ChildNodes)
            {
                if (node.Name == "selectedTable")
                {
                    XmlNode oldChild = _xmlFileUtil.FindAnyNodeByElement(node, oldNameParent, ""); 

                    // Runs once per original child. Each pass copies the current first child's
                    // inner XML into a new element appended at the end, then removes that child,
                    // so after N passes all N are renamed and keep their order. Attributes of the
                    // old elements are not carried over.
                    for (int i = oldChild.ChildNodes.Count; i > 0; i--)
                    {
                        XmlNode newChild = _xmlFileUtil.CreateNewNode(newName);
                        newChild.InnerXml = oldChild.FirstChild.InnerXml;
                        oldChild.RemoveChild(oldChild.FirstChild);
                        oldChild.AppendChild(newChild);
                    }
                }
            }

        }

    }
}
