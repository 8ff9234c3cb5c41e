/*
 * Extension methods for reading the structure and attributes of an XmlNode. The attribute helpers
 * match names case-insensitively by comparing their upper-cased forms, and they act on the first
 * match only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RenveRex.Utility
{
    public static class XmlNodeExtension
    {
        /// <summary>
        /// Check whether xml node has childrens elements
        /// </summary>
        /// <param name="node">XmlNode</param>
        /// <returns>true - has childrens </returns>
        public static bool HasChildElements(this XmlNode node)
        {
            if (node.HasChildNodes)
            {
                // Only the first child's type decides, so a node whose first child is text,
                // whitespace or a comment returns false even when elements follow it.
                if (node.FirstChild.NodeType == XmlNodeType.Element)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// return xml path of specific node
        /// </summary>
        public static List<string> GetPathElement(this XmlNode node)
        {
            List<string> list = new List<string>();
            //add node.name (last element)
            list.Add(node.Name);
            // Climbs from the node to the root, adding each ancestor's name; after reversing,
            // index 0 holds the topmost ancestor and is removed. For element b in the document
            // <a><b/></a>, the list b, a, #document becomes #document, a, b and ends as a, b.
            for (XmlNode parent = node; parent.ParentNode != null; parent = parent.ParentNode)
            {
                //add parent
                list.Add(parent.ParentNode.Name);
            }

            //Reverse list
            list.Reverse();
            //remove last element "Translations"
            list.RemoveAt(0);
            return list;
        }
        public static bool HasElementAttributes(this XmlNode node)
        {
            return node.Attributes.Count > 0;
        }

        /// <summary>
        /// Checks whether a node has a certain attribute
        /// </summary>
        /// <param name="node">Node</param>
        /// <param name="attr">Attribute</param>
        /// <returns>True - Attribute exist</returns>
        public static bool HasElementAttribute(this XmlNode node, XmlAttribute attr)
        {
            bool isTrue = false;
            foreach (XmlAttribute item in node.Attributes)
            {
                if (item.Name.ToUpper().Equals(attr.Name.ToUpper()))
                {
                    isTrue = true;
                    break;
                }
            }
            return isTrue;
        }
        public static bool ReplaceElementAttribute(this XmlNode node, XmlAttribute attr)
        {
            bool isTrue = false;
            foreach (XmlAttribute item in node.Attributes)
            {
                if (item.Name.ToUpper().Equals(attr.Name.ToUpper()))
                {
                    isTrue = true;
                    // Only the first attribute with a matching name is updated; when none matches,
                    // nothing is added and false is returned.
                    item.Value = attr.Value;
                    break;
                }
            }
            return isTrue;
        }
        public static string GetAttributeValue(this XmlNode node, string attrName)
        {
            // Returns the value of the first attribute whose name matches ignoring case, or null
            // when there is none.
            foreach (XmlAttribute item in node.Attributes)
            {
                if (item.Name.ToUpper().Equals(attrName.ToUpper()))
                    return item.Value;
            }
            return null;
        }
    }
}
