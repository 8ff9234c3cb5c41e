/*
 * Pairs a source and a target XmlFileUtil, applies merges or caption renames from the source into
 * the target, and returns the target document as a stream. MergeXmls walks the source tree:
 * Dimension, MeasureGroup and MdxScript elements are matched in the target by path plus ID and
 * merged by the matching XmlFileUtil method. Other elements are matched by path alone. Object
 * name, ID and type are read from the source.
 */
using System.Xml;
using System.IO;
using System.Collections.Generic;

namespace RenveRex.Utility
{
    public class XmlUtil
    {
        private XmlFileUtil xmlfileFrom = null;
        private XmlFileUtil xmlfileTo = null;

        /// <summary>
        /// The isFilePath default is used, so both strings are read as file paths.
        /// </summary>
        public XmlUtil(string xmlFrom, string xmlTo)
        {
            xmlfileFrom = new XmlFileUtil(xmlFrom);
            xmlfileTo = new XmlFileUtil(xmlTo);
        }

        public XmlUtil(Stream xmlFrom, Stream xmlTo)
        {
            xmlfileFrom = new XmlFileUtil(xmlFrom);
            xmlfileTo = new XmlFileUtil(xmlTo);
        }

        /// <summary>
        /// Merges the whole source into the target in dimension mode, keying Attribute, Hierarchy
        /// and Level on ID.
        /// </summary>
        public Stream MergeDimensions()
        {
            xmlfileTo.MergeDimensions(xmlfileFrom.RootNode, xmlfileTo.RootNode, "Dimension");
            return xmlfileTo.GetXmlContent();
        }

        /// <summary>
        /// Replaces Translations with a new list on each call, so it holds only this call's
        /// entries. objType is the mode, "Dimension" or "Cube".
        /// </summary>
        public Stream ReplaceNameFromTranslation(string langCode, string objType)
        {
          this.Translations = new List<ScriptTranslation>();
          xmlfileTo.ReplaceNameFromTranslation(xmlfileFrom.RootNode, xmlfileTo.RootNode, langCode, this.Translations, objType);
          return xmlfileTo.GetXmlContent();
        }

        /// <summary>
        /// Looks for a target element at the same path with the same ID, for example
        /// "/findNode:Cube/findNode:MeasureGroup[findNode:ID='MG1']". If none exists, a copy is
        /// inserted before the first target element at that path, which must exist. Otherwise the
        /// node is merged with the method for its kind. The source node is emptied afterwards.
        /// </summary>
        private void MergeNode(NodeType nodeType, XmlNode currentNode)
        {
            XmlNode nodeCurrent = xmlfileFrom.FindNodeByElement(currentNode, "ID", "");
            List<string> pathCurrent = XmlNodeExtension.GetPathElement(currentNode);
            pathCurrent.Add("ID");

            XmlNode node = xmlfileTo.GetXmlNode(pathCurrent, xmlfileFrom.GetElementValue(nodeCurrent));
            if (node == null)
            {
                pathCurrent.RemoveAt(pathCurrent.Count - 1);
                node = xmlfileTo.GetXmlNode(pathCurrent);
                xmlfileTo.AddNewNode(node, currentNode);
            }
            else
            {
                if (nodeType == NodeType.Dimension)
                    xmlfileTo.MergeDimensions(currentNode, node);
                if (nodeType == NodeType.MeasureGroup)
                    xmlfileTo.MergeMeasureGroup(currentNode, node);
                if (nodeType == NodeType.MdxScript)
                    xmlfileTo.MergeMdxScript(currentNode, node);
            }
            currentNode.RemoveAll();
        }

        private void MergeCubes(XmlNode myRootNode)
        {
            XmlNodeList childList = myRootNode.ChildNodes;

            // The three keyed kinds skip the recursion below, since MergeNode handled their whole
            // subtree.
            foreach (XmlNode childNode in childList)
            {
                switch (childNode.Name)
                {
                    case "Dimension":
                        MergeNode(NodeType.Dimension, childNode);
                        continue;
                    case "MeasureGroup":
                        MergeNode(NodeType.MeasureGroup, childNode);
                        continue;
                    case "MdxScript":
                        MergeNode(NodeType.MdxScript, childNode);
                        continue;
                    default:
                        // Other elements are matched by their path; a missing one is copied whole
                        // under its parent in the target (or the target root if none is found).
                        XmlNode newNode = xmlfileTo.GetXmlNode(XmlNodeExtension.GetPathElement(childNode), "");
                        // An existing element gets the source text, and the walk then goes on into
                        // its children.
                        if (newNode != null)
                            xmlfileTo.SetElementValue(newNode, xmlfileFrom.GetElementValue(childNode));
                        else
                        {
                            XmlNode parentTo = xmlfileTo.GetXmlNode(XmlNodeExtension.GetPathElement(childNode.ParentNode));
                            if (parentTo == null)
                                parentTo = xmlfileTo.RootNode;
                            parentTo.AppendChild(xmlfileTo.ImportNodeFrom(childNode));
                            continue;
                        }
                        break;
                }

                if (childNode.Name != "Translations")
                {
                    if (childNode.HasChildElements())
                        MergeCubes(childNode);
                }
            }
        }

        /// <summary>
        /// Null until ReplaceNameFromTranslation runs.
        /// </summary>
        public List<ScriptTranslation> Translations { get; set; }

        public Stream MergeXmls()
        {
            MergeCubes(xmlfileFrom.RootNode);

            return xmlfileTo.GetXmlContent();
        }

        /// <summary>
        /// Reads the root's name directly, so an empty source document throws here.
        /// </summary>
        public string GetObjectType()
        {
            return xmlfileFrom.RootNode.Name;
        }

        public string GetObjectName()
        {
            return xmlfileFrom.ObjectName;
        }

        public string GetObjectID()
        {
            return xmlfileFrom.ObjectID;
        }
    }
}
