/*
 * Wraps one XmlDocument of cube and dimension definitions and merges into it content taken from
 * another document, with a namespace manager binding the prefix findNode to xmlDefSchema for every
 * XPath lookup. The constructors load a path, XML text or a stream, and turn load errors into BI4
 * exceptions. Each merge method walks a source subtree child by child. Keyed children are matched
 * in the target by the value of an ID-like leaf found with the recursive FindNodeByElement; a
 * missing one is imported and prepended. Other children are matched by name, get the source's
 * attributes and text, and are recursed into. ReplaceNameFromTranslation instead writes one
 * language's captions into target Name elements and records each change as a ScriptTranslation.
 */
using RenveRex.Utility.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

using Microsoft.AnalysisServices;

namespace RenveRex.Utility
{
    /// <summary>
    /// Each instance owns one document, and every merge and rename method changes that document in
    /// place. Source nodes may come from another document; they are imported before being inserted,
    /// and read-back goes through GetXmlInString or GetXmlContent.
    /// </summary>
    public class XmlFileUtil
    {
        private XmlDocument _xmlDoc = null;

        /// <summary>
        /// Stays null when a constructor gets null or empty input. The findNode-prefixed XPath
        /// built in GetXmlNode then has no resolver for its prefix and the lookup fails. Elements
        /// outside xmlDefSchema never match those lookups.
        /// </summary>
        private XmlNamespaceManager manager = null;
        readonly string xmlDefSchema = "http://schemas.microsoft.com/analysisservices/2003/engine";

        /// <summary>
        /// Caches for the lazy properties below. An empty string means "not yet computed", so an
        /// object whose value really is empty is looked up again on every read.
        /// </summary>
        private string _objectType = "";

        private string _objectName = "";

        private string _objectID = "";

        /// <summary>
        /// With isFilePath true the argument goes to XmlDocument.Load as a path or URI. With false
        /// it is parsed as XML text, and null or empty text leaves an empty document with no
        /// namespace manager.
        /// </summary>
        public XmlFileUtil(string fileNameFrom, bool isFilePath = true)
        {
            // Prefix for both error messages below; it carries the argument as given, path or XML
            // text.
            string errorTrace = "File name " + fileNameFrom + "\n";
            try
            {
                if (isFilePath)
                {
                    _xmlDoc = new XmlDocument();
                    _xmlDoc.Load(fileNameFrom);

                    manager = new XmlNamespaceManager(_xmlDoc.NameTable);
                    manager.AddNamespace("findNode", xmlDefSchema);
                }
                else
                {
                    _xmlDoc = new XmlDocument();
                    if (fileNameFrom != null && fileNameFrom != string.Empty)
                    {
                        _xmlDoc.LoadXml(fileNameFrom);

                        manager = new XmlNamespaceManager(_xmlDoc.NameTable);
                        manager.AddNamespace("findNode", xmlDefSchema);
                    }
                }
            }
            catch (XmlException ex)
            {
                // Parse errors become BI4SerializationException. This catch must stay ahead of the
                // general one, which turns any other failure, for example an unreadable file, into
                // BI4Exception.
                throw new BI4SerializationException("", errorTrace + ex.Message4BI(), ex, "XmlFileUtil.XmlFileUtil", "");
            }
            catch (Exception ex)
            {
                throw new BI4Exception("", errorTrace + ex.Message, ex, "XmlFileUtil.XmlFileUtil");
            }
        }
        /// <summary>
        /// Reads the stream from its current position. A null stream gives an empty document and a
        /// null manager, like empty text in the string constructor. The error prefix holds the
        /// stream's ToString() text, not a file name.
        /// </summary>
        public XmlFileUtil(Stream fileFrom)
        {
            string errorTrace = "File name " + fileFrom + "\n";
            try
            {
                _xmlDoc = new XmlDocument();
                if (fileFrom != null)
                {
                    _xmlDoc.Load(fileFrom);

                    manager = new XmlNamespaceManager(_xmlDoc.NameTable);
                    manager.AddNamespace("findNode", xmlDefSchema);
                }
            }
            catch (XmlException ex)
            {
                throw new BI4SerializationException("", errorTrace + ex.Message4BI(), ex, "XmlFileUtil.XmlFileUtil", "");
            }
            catch (Exception ex)
            {
                throw new BI4Exception("", errorTrace + ex.Message, ex, "XmlFileUtil.XmlFileUtil");
            }
        }

        /// <summary>
        /// Computed on first read from the root element's qualified name. On an empty document
        /// GetObjectType gets a null root and throws on its Name.
        /// </summary>
        public string ObjectType
        {
            get
            {
                if (_objectType == "")
                {
                    _objectType = GetObjectType();
                }
                return _objectType;
            }
        }

        public XmlNode RootNode
        {
            get
            {
                if (_xmlDoc != null)
                {
                    return _xmlDoc.SelectSingleNode("/*");
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Unlike ObjectType and ObjectID, this cache is also refreshed when it holds null.
        /// GetElementValue returns null when Name's first child is an element.
        /// </summary>
        public string ObjectName
        {
            get
            {
                if (_objectName == "" || _objectName == null)
                {
                    _objectName = GetObjectName();
                }
                return _objectName;
            }
        }

        /// <summary>
        /// A null result is stored and then returned on later reads without a new lookup, because
        /// only an empty string triggers one.
        /// </summary>
        public string ObjectID
        {
            get
            {
                if (_objectID == "")
                {
                    _objectID = GetObjectID();
                }
                return _objectID;
            }
        }

        /// <summary>
        /// Builds "/findNode:&lt;root name&gt;/findNode:Name", for example
        /// "/findNode:Dimension/findNode:Name". Only a Name element directly under the root, in the
        /// schema namespace, is found; otherwise the result is an empty string.
        /// </summary>
        private string GetObjectName()
        {
            XmlNode nameNode = GetXmlNode(new List<string>() { GetObjectType(), "Name" });

            return GetElementValue(nameNode);
        }

        /// <summary>
        /// Same lookup as GetObjectName, for the root's direct ID child.
        /// </summary>
        private string GetObjectID()
        {
            XmlNode nameNode = GetXmlNode(new List<string>() { GetObjectType(), "ID" });

            return GetElementValue(nameNode);
        }

        /// <summary>
        /// Returns the root's qualified name, prefix included if there is one.
        /// </summary>
        private string GetObjectType()
        {
            if (_xmlDoc != null)
            {
                XmlNode rootNode = _xmlDoc.SelectSingleNode("/*");

                return rootNode.Name;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Searches direct children only, with a case-insensitive name match, and returns the first
        /// hit or null. A null parentNode throws.
        /// </summary>
        private XmlNode GetNodeByElement(XmlNode parentNode, string elementName)
        {
            foreach (XmlNode child in parentNode.ChildNodes)
            {
                if (child.Name.ToUpper().Equals(elementName.ToUpper()))
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Returns the value of the first child, which is the text for an element like
        /// &lt;ID&gt;D1&lt;/ID&gt;. A null or childless node gives an empty string. A first child
        /// that is itself an element gives null.
        /// </summary>
        public string GetElementValue(XmlNode currentNode)
        {
            if (currentNode != null && currentNode.HasChildNodes)
            {
                return currentNode.FirstChild.Value;
            }
            return "";
        }

        /// <summary>
        /// Overwrites only an existing text-bearing first child. A childless element, or one whose
        /// first child is an element (Value null), stays unchanged, so this never adds text to an
        /// empty element.
        /// </summary>
        public void SetElementValue(XmlNode currentNode, string value = "")
        {
            if (currentNode != null && currentNode.HasChildNodes)
            {
                if (currentNode.FirstChild.Value != null)
                    currentNode.FirstChild.Value = value;
            }
        }

        /// <summary>
        /// Copies each attribute of nodeFrom onto currentNode. ReplaceElementAttribute is tried
        /// first; when it returns false, a new attribute with the same name and value is created in
        /// this document and appended. Attributes that only currentNode has are kept.
        /// </summary>
        private void SetElementsAttributes(XmlNode currentNode, XmlNode nodeFrom)
        {
            foreach (XmlAttribute attr in nodeFrom.Attributes)
            {
                if (!currentNode.ReplaceElementAttribute(attr))
                {
                    XmlAttribute newAttr = _xmlDoc.CreateAttribute(attr.Name);
                    newAttr.Value = attr.Value;
                    currentNode.Attributes.Append(newAttr);
                }
            }
        }

        /// <summary>
        /// Depth-first search. It descends into each child that has child elements and matches only
        /// children without them: by case-insensitive name and, when value is non-empty,
        /// case-insensitive text. The first hit in document order ends the loop. An empty value
        /// matches any text, so passing the value of a missing node returns the first leaf of that
        /// name. Example: the Attribute of
        /// &lt;Attribute&gt;&lt;ID&gt;A1&lt;/ID&gt;&lt;/Attribute&gt; searched for ("ID","a1")
        /// yields the ID element.
        /// </summary>
        public XmlNode FindNodeByElement(XmlNode parentNode, string elementName, string value = "")
        {
            XmlNode result = null;

            if (parentNode == null)
                return null;

            foreach (XmlNode child in parentNode.ChildNodes)
            {
                if (child.HasChildElements())
                    result = FindNodeByElement(child, elementName, value);
                else
                {
                    if (child.Name.ToUpper() == elementName.ToUpper())
                    {
                        if (value != "")
                        {
                            if (GetElementValue(child).ToUpper() == value.ToUpper())
                                result = child;
                        }
                        else
                            result = child;
                    }
                }


                if (result != null)
                {
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Unlike FindNodeByElement, it tests each child's name before descending. An element with
        /// child elements can therefore be returned, and a matching element's subtree is not
        /// searched further. childValue is checked for null because an element whose first child is
        /// an element yields null.
        /// </summary>
        public XmlNode FindAnyNodeByElement(XmlNode parentNode, string elementName, string value = "")
        {
            XmlNode result = null;

            if (parentNode == null)
                return null;

            foreach (XmlNode child in parentNode.ChildNodes)
            {
                if (child.Name.ToUpper() == elementName.ToUpper())
                {
                    if (value != "")
                    {
                        string childValue = GetElementValue(child);
                        if (childValue != null && childValue.ToUpper() == value.ToUpper())
                            result = child;
                    }
                    else
                        result = child;
                }
                else
                {
                    if (child.HasChildElements())
                        result = FindAnyNodeByElement(child, elementName, value);
                }

                if (result != null)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Joins every entry but the last into an absolute findNode path, skipping empty entries.
        /// The last entry is then added as a further step or, with a value, as a predicate on the
        /// previous step. Example: {"Cube","Dimension","ID"} with "D1" gives
        /// "/findNode:Cube/findNode:Dimension[findNode:ID='D1']", which selects the Dimension.
        /// Without a value it gives "/findNode:Cube/findNode:Dimension/findNode:ID". An empty list
        /// throws at list[-1].
        /// </summary>
        public XmlNode GetXmlNode(List<string> list, string value = "")
        {
            string xPath = "";
            for (int i=0; i<list.Count-1; i++)
            {
                if(list[i] != "")
                    xPath = xPath + "/findNode:" + list[i];
            }
            if (value == "" || value == null)
                xPath = xPath + "/findNode:" + list[list.Count-1];
            else
                xPath = xPath + "[findNode:" + list[list.Count-1] + "='" + value + "']";
            
            // Only the first match in document order is returned, or null.
            return _xmlDoc.SelectSingleNode(xPath, manager);
        }

        /// <summary>
        /// With a value the predicate applies to the root element, e.g. "/*[findNode:ID='D1']",
        /// which returns the root element when its child matches.
        /// </summary>
        public XmlNode GetXmlNode(string nodeName, string value = "")
        {
            string xPath = "";
            // Without a value the path is "/findNode:<nodeName>", which matches only when the root
            // element itself has that name.
            if (value == "" || value == null)
                xPath = xPath + "/findNode:" + nodeName;
            else
                xPath = xPath + "/*[findNode:" + nodeName + "='" + value + "']";

            return _xmlDoc.SelectSingleNode(xPath, manager);
        }

        /// <summary>
        /// Direct children only, with an exact, case-sensitive name match, unlike GetNodeByElement.
        /// A null node throws.
        /// </summary>
        public XmlNode FindChild(XmlNode node, string childName)
        {
            foreach (XmlNode myNode in node.ChildNodes)
            {
                if (myNode.Name == childName)
                    return myNode;
            }
            return null;
        }

        /// <summary>
        /// Deep-copies a node from any document into this one without attaching it; the caller must
        /// insert the result.
        /// </summary>
        public XmlNode ImportNodeFrom(XmlNode nodeFrom)
        {
            return _xmlDoc.ImportNode(nodeFrom, true);
        }

        /// <summary>
        /// These three wrappers fix the key element used in cube mode (ID "Cube"). In any other
        /// mode MergeDimensionNode keys on ID instead.
        /// </summary>
        private void MergeDimensionAttributeNode(XmlNode node, XmlNode nodeTo, string ID)
        {
            MergeDimensionNode(node, nodeTo, ID, "AttributeID");
        }

        private void MergeDimensionHierarchyNode(XmlNode node, XmlNode nodeTo, string ID)
        {
            MergeDimensionNode(node, nodeTo, ID, "HierarchyID");
        }

        private void MergeDimensionLevelNode(XmlNode node, XmlNode nodeTo, string ID)
        {
            MergeDimensionNode(node, nodeTo, ID, "LevelID");
        }

        /// <summary>
        /// Reads the key leaf of the source child, then searches all of nodeTo for a leaf with the
        /// same name and value. With no match, a deep copy is inserted as nodeTo's first child.
        /// With a match, the source child is merged into the key's parent. Example in "Dimension"
        /// mode: a source &lt;Attribute&gt;&lt;ID&gt;A1&lt;/ID&gt;…&lt;/Attribute&gt; merges into
        /// the target element whose ID reads A1. A source child without the key passes an empty
        /// value and so matches the first key of that name.
        /// </summary>
        private void MergeDimensionNode(XmlNode node, XmlNode nodeTo, string ID, string attributeKeyword)
        {
            string findElement = string.Empty;
            if (ID == "Cube")
                findElement = attributeKeyword;
            else
                findElement = "ID";

            XmlNode IdNode = FindNodeByElement(node, findElement, "");
            XmlNode result = FindNodeByElement(nodeTo, findElement, GetElementValue(IdNode));
            if (result == null)
            {
                // ImportNode is needed because the source node belongs to another document and
                // cannot be inserted as it is.
                result = _xmlDoc.ImportNode(node, true);
                // Inserting before FirstChild prepends. When nodeTo has no children the reference
                // is null and the copy is appended.
                nodeTo.InsertBefore(result, nodeTo.FirstChild);
            }
            else
            {
                // result is the key leaf, so its parent is the object being merged into; the mode
                // string passes through unchanged.
                MergeDimensions(node, result.ParentNode, ID);
            }
        }

        /// <summary>
        /// Non-keyed children are matched by name among nodeTo's direct children only. An existing
        /// match gets the source's attributes and, when both have a text first child, its text.
        /// Otherwise a deep copy is prepended.
        /// </summary>
        private void MergeDimensionOtherNode(XmlNode node, XmlNode nodeTo, string ID)
        {
            XmlNode temp = GetNodeByElement(nodeTo, node.Name);

            if (temp != null)
            {
                SetElementsAttributes(temp, node);
                SetElementValue(temp, GetElementValue(node));
            }
            else
            {
                temp = _xmlDoc.ImportNode(node, true);
                nodeTo.InsertBefore(temp, nodeTo.FirstChild);
            }

            // Translations is never merged entry by entry. An existing one keeps its children and
            // only receives attributes, because its first child is an element and SetElementValue
            // leaves it alone. A missing one arrives as a whole copy.
            if (node.Name != "Translations")
            {
                if (node.HasChildElements())
                    MergeDimensions(node, temp, ID);
            }
        }

        /// <summary>
        /// Dispatches each direct child of nodeFrom by exact element name. ID is passed unchanged
        /// down every recursive call and picks the key element (see MergeDimensionNode). Any
        /// failure, including a null nodeTo, is rethrown as BI4Exception with the caught exception
        /// passed along; each recursion level wraps it again.
        /// </summary>
        public void MergeDimensions(XmlNode nodeFrom, XmlNode nodeTo, string ID = "Cube")
        {
            try
            {
                foreach (XmlNode childNode in nodeFrom.ChildNodes)
                {
                    if (childNode.Name == "Attribute")
                    {
                        MergeDimensionAttributeNode(childNode, nodeTo, ID);
                    }

                    else if (childNode.Name == "Hierarchy")
                    {
                        MergeDimensionHierarchyNode(childNode, nodeTo, ID);
                    }

                    else if (childNode.Name == "Level")
                    {
                        MergeDimensionLevelNode(childNode, nodeTo, ID);
                    }

                    else
                    {
                        MergeDimensionOtherNode(childNode, nodeTo, ID);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new BI4Exception("", "Error while mearging dimensions!" + ex.Message, ex, "XmlFileUtil.MergeDimensions");
            }
        }

        /// <summary>
        /// Maps an element name and a mode ("Dimension" or "Cube") to the enum with exact,
        /// case-sensitive comparisons. Any other pair, such as CalculationProperty in dimension
        /// mode, gives None.
        /// </summary>
        private ScriptTranslationType GetScriptTranslationType(string name, string type = "Dimension")
        {
            //DIMENZIJA CUBEA
            if (type.Equals("Dimension"))
            {
                if (name.Equals("Attribute"))
                {
                    return ScriptTranslationType.DimensionAttribute;
                }
                else if (name.Equals("ID"))
                {
                    return ScriptTranslationType.DimensionID;
                }
                else if (name.Equals("Hierarchy"))
                {
                    return ScriptTranslationType.DimensionHierarchy;
                }
                else if (name.Equals("Level"))
                {
                    return ScriptTranslationType.DimensionLevel;
                }
            }
            //CUBE
            else if (type.Equals("Cube"))
            {
                if (name.Equals("Dimension"))
                {
                    return ScriptTranslationType.CubeDimension;
                }
                else if (name.Equals("ID"))
                {
                    return ScriptTranslationType.CubeID;
                }
                else if (name.Equals("MeasureGroup"))
                {
                    return ScriptTranslationType.CubeMeasureGroup;
                }
                else if (name.Equals("Measure"))
                {
                    return ScriptTranslationType.CubeMeasure;
                }
                else if (name.Equals("CalculationProperty"))
                {
                    return ScriptTranslationType.CubeCalculationProperty;
                }
            }

            return ScriptTranslationType.None;
        }
        
        /// <summary>
        /// Walks nodeFrom's children. For each translatable object it copies the Caption of the
        /// Translation whose Language equals langCode into the name element of the object with the
        /// same key under nodeTo, and appends a ScriptTranslation to translations. ID selects the
        /// mode: "Dimension" handles Attribute, Hierarchy and Level; "Cube" handles Dimension,
        /// MeasureGroup, Measure and CalculationProperty. The root object's own ID is handled in
        /// both modes. Other children with child elements, Translations excepted, are recursed into
        /// against the matching target element.
        /// </summary>
        public void ReplaceNameFromTranslation(XmlNode nodeFrom, XmlNode nodeTo, string langCode, List<ScriptTranslation> translations, string ID = "Cube")
        {
            try
            {
                //za dimenziju cubea
                foreach (XmlNode childNode in nodeFrom.ChildNodes)
                {
                    // A fresh entry for each child. It reaches the list only in the branches that
                    // record one, after Translation and Type are set.
                    ScriptTranslation translationEntry = new ScriptTranslation("", "", ScriptTranslationType.None);

                    string elementTextFrom;

                    // All three dimension kinds are keyed by their ID leaf, and the same element
                    // name is searched for under nodeTo.
                    if (ID == "Dimension")
                    {
                        switch (childNode.Name)
                        {
                            case "Attribute":
                                elementTextFrom = "ID";
                                break;

                            case "Hierarchy":
                                elementTextFrom = "ID";
                                break;

                            case "Level":
                                elementTextFrom = "ID";
                                break;

                            default:
                                elementTextFrom = string.Empty;
                                break;
                        }
                        if (elementTextFrom != string.Empty)
                        {
                            //pronalazimo id of from
                            XmlNode nodeFromId = FindNodeByElement(childNode, elementTextFrom, "");
                            //pronalazim id of from
                            string elementFromValue = GetElementValue(nodeFromId);

                            //pronalazimo prijevod
                            XmlNode translation = FindNodeByElement(FindChild(childNode, "Translations"), "Language", langCode);
                            // Language is found case-insensitively as a leaf under the child's
                            // Translations element, and Caption is read from the same Translation
                            // through the Language's parent. Example:
                            // <Translation><Language>L</Language><Caption>C</Caption></Translation>
                            // with langCode "L" gives caption "C". A child without Translations
                            // gives null here and is skipped.
                            if (translation != null)
                            {
                                //pronalazimo caption prijevoda
                                XmlNode captionNode = FindNodeByElement(translation.ParentNode, "Caption", "");
                                // A translation without a Caption skips the whole child, including
                                // the recursion into a Hierarchy's levels.
                                if (captionNode == null)
                                {
                                    continue;
                                }
                                // The target is the element whose ID leaf, anywhere under nodeTo,
                                // equals the source ID; its Name is the Name leaf under that ID's
                                // parent. If no target has that ID, reading ParentNode throws and
                                // the call ends in BI4Exception.
                                string captionValue = GetElementValue(captionNode);

                                //pronalazimo node po id-u of from
                                XmlNode nodeToId = FindNodeByElement(nodeTo, elementTextFrom, elementFromValue);

                                //pronalazimo elemenet Name unutar iznad pronađenog noda po id-u
                                XmlNode nodeToName = FindNodeByElement(nodeToId.ParentNode, "Name", "");

                                //zatupljivanje u listu
                                if (translations == null)
                                    translations = new List<ScriptTranslation>();
                                //za hierarchy, ovdje bi unuklo da je null
                                var original = GetElementValue(nodeToName);
                                // Example: target name "Amount" and caption "Iznos" give
                                // "[Amount]=[Iznos]"; the target Name is then set to "Iznos".
                                translationEntry.Translation = "[" + original + "]=[" + captionValue + "]";
                                translationEntry.Type = GetScriptTranslationType(childNode.Name, ID);
                                translations.Add(translationEntry);

                                //postavljamo caption naziv elementu Name
                                SetElementValue(nodeToName, captionValue);
                            }
                            // Attribute and Level are done here. A Hierarchy goes on to the
                            // recursion at the end, so its Level children are translated against
                            // the matching target hierarchy.
                            if (childNode.Name != "Hierarchy")
                                continue;
                        }
                    }
                    //kad je parent cube
                    else if (ID == "Cube")
                    {
                        // CalculationProperty has no ID or Name leaf, so CalculationReference
                        // serves as both the key and the element that receives the caption.
                        string elementTextIDFrom = string.Empty;
                        string elementTextNameFrom = string.Empty;

                        switch (childNode.Name)
                        {
                            case "Dimension":
                                elementTextIDFrom = "ID";
                                elementTextNameFrom = "Name";
                                break;
                            case "MeasureGroup":
                                elementTextIDFrom = "ID";
                                elementTextNameFrom = "Name";
                                break;
                            case "Measure":
                                elementTextIDFrom = "ID";
                                elementTextNameFrom = "Name";
                                break;
                            case "CalculationProperty":
                                elementTextIDFrom = "CalculationReference";
                                elementTextNameFrom = "CalculationReference";
                                break;
                            default:
                                elementTextIDFrom = string.Empty;
                                break;
                        }
                        if (elementTextIDFrom != string.Empty)
                        {
                            //pronalazimo id of from
                            XmlNode nodeFromId = FindNodeByElement(childNode, elementTextIDFrom, "");
                            //pronalazim id of from
                            string elementFromValue = GetElementValue(nodeFromId);

                            //pronalazim prijevod
                            XmlNode translation = FindNodeByElement(FindChild(childNode, "Translations"), "Language", langCode);
                            if (translation != null)
                            {

                                //pronalazim caption
                                XmlNode captionNode = FindNodeByElement(translation.ParentNode, "Caption", "");
                                // No Caption check here as in dimension mode; a missing Caption
                                // gives an empty captionValue.
                                string captionValue = GetElementValue(captionNode);

                                //pronalazim node po id-u
                                XmlNode nodeToId = FindNodeByElement(nodeTo, elementTextIDFrom, elementFromValue);

                                //pronalazim element naziva
                                XmlNode nodeToName = FindNodeByElement(nodeToId.ParentNode, elementTextNameFrom, "");

                                //DIMENZIJA
                                if (childNode.Name == "Dimension")
                                {
                                    //zatupljivanje u listu
                                    if (translations == null)
                                        translations = new List<ScriptTranslation>();
                                    //za hierarchy, ovdje bi unuklo da je null
                                    var original = GetElementValue(nodeToName);
                                    // A target name that already contains '[' is recorded as it
                                    // stands with an unbracketed caption, for example
                                    // "[Product]=Artikl". A plain name gets both sides bracketed.
                                    translationEntry.Type = GetScriptTranslationType(childNode.Name, ID);
                                    // u cube.Tuple.Dimension je npr [Currencies] i tom nema to [] pa se gubi join u SP era_GetTranslationCube
                                    if (original.Contains('['))
                                    {
                                        translationEntry.Translation = original + "=" + captionValue;
                                    }
                                    else
                                        translationEntry.Translation = "[" + original + "]=[" + captionValue + "]";
                                    translations.Add(translationEntry);
                                }
                                //CALCULATION PROPERTY
                                else if (childNode.Name == "CalculationProperty")
                                {
                                    // The caption becomes a full measure name. A reference
                                    // "[Measures].[Margin]" with caption "Marza" is recorded as
                                    // "[Measures].[Margin]=[Measures].[Marza]", and the
                                    // CalculationReference is rewritten to "[Measures].[Marza]". A
                                    // reference without '[' gets only its left side bracketed.
                                    if (childNode.Name == "CalculationProperty")
                                        captionValue = "[Measures].[" + captionValue + "]";
                                    //zatupljivanje u listu
                                    if (translations == null)
                                        translations = new List<ScriptTranslation>();
                                    var original = GetElementValue(nodeToName);
                                    translationEntry.Type = GetScriptTranslationType(childNode.Name, ID);
                                    if (original.Contains('['))
                                        translationEntry.Translation = original + "=" + captionValue;
                                    else
                                        translationEntry.Translation = "[" + original + "]=" + captionValue;
                                    translations.Add(translationEntry);

                                    // The DisplayFolder text is copied only when both the
                                    // translation and the target object have one with a text first
                                    // child.
                                    XmlNode translDisplayFolder = FindNodeByElement(translation.ParentNode, "DisplayFolder", "");
                                    XmlNode origDisplayFolder = FindNodeByElement(nodeToId.ParentNode, "DisplayFolder", "");

                                    if (translDisplayFolder != null && origDisplayFolder != null)
                                    {
                                        string translValue = GetElementValue(translDisplayFolder);
                                        SetElementValue(origDisplayFolder, translValue);
                                    }
                                }
                                //MEASURE
                                else if (childNode.Name == "Measure")
                                {
                                    //zatupljivanje u listu
                                    if (translations == null)
                                        translations = new List<ScriptTranslation>();
                                    //za hierarchy, ovdje bi unuklo da je null
                                    var original = GetElementValue(nodeToName);
                                    translationEntry.Type = GetScriptTranslationType(childNode.Name, ID);
                                    if (original.Contains('['))
                                        translationEntry.Translation = original + "=" + captionValue;
                                    else
                                        translationEntry.Translation = "[" + original + "]=[" + captionValue + "]";
                                    translations.Add(translationEntry);

                                    XmlNode translDisplayFolder = FindNodeByElement(translation.ParentNode, "DisplayFolder", "");
                                    XmlNode origDisplayFolder = FindNodeByElement(nodeToId.ParentNode, "DisplayFolder", "");

                                    if (translDisplayFolder != null && origDisplayFolder != null)
                                    {
                                        string translValue = GetElementValue(translDisplayFolder);
                                        SetElementValue(origDisplayFolder, translValue);
                                    }
                                }

                                //postavlja caption naziv elementu naziv (Name ili CalculationReference)
                                SetElementValue(nodeToName, captionValue);
                            }
                            // A MeasureGroup has just had its Name replaced without a recorded
                            // entry. It continues to the recursion below so its Measures are
                            // translated too; the other three kinds stop here.
                            if (childNode.Name != "MeasureGroup")
                                continue;
                        }
                    }

                    // Handles the translated object itself: an ID directly under an element named
                    // like the mode, such as the root <Dimension> in dimension mode, takes its
                    // caption from the sibling Translations. Only dimension mode records an entry;
                    // cube mode just renames.
                    if (childNode.Name == "ID" && childNode.ParentNode.Name == ID)
                    {
                        if (FindChild(childNode.ParentNode, "Translations") != null)
                        {
                            //pronalazimo id of from
                            string elementFromValue = GetElementValue(childNode);

                            //pronalazimo prijevod
                            XmlNode translation = FindNodeByElement(FindChild(childNode.ParentNode, "Translations"), "Language", langCode);
                            if (translation != null)
                            {
                                //pronalazimo caption prijevoda
                                XmlNode captionNode = FindNodeByElement(translation.ParentNode, "Caption", "");
                                string captionValue = GetElementValue(captionNode);

                                //pronalazimo node po id-u of from
                                XmlNode nodeToId = FindNodeByElement(nodeTo, "ID", elementFromValue);

                                //pronalazimo elemenet Name unutar iznad pronađenog noda po id-u
                                XmlNode nodeToName = FindNodeByElement(nodeToId.ParentNode, "Name", "");

                                //kada se radi o dimenziji cuba
                                if (ID == "Dimension")
                                {
                                    //zatupljivanje u listu
                                    if (translations == null)
                                        translations = new List<ScriptTranslation>();
                                    var original = GetElementValue(nodeToName);
                                    // The child is the ID element here, so the recorded type is
                                    // DimensionID.
                                    translationEntry.Type = GetScriptTranslationType(childNode.Name, ID);
                                    translationEntry.Translation = "[" + original + "]=[" + captionValue + "]";
                                    translations.Add(translationEntry);
                                }

                                //postavlja caption naziv elementu naziv
                                SetElementValue(nodeToName, captionValue);
                            }
                        }
                    }
                    else
                    {
                        // Pairs each remaining child that has child elements, Translations
                        // excepted, with a target element. Hierarchy and MeasureGroup are paired
                        // with the parent of the target ID leaf holding the same ID. Anything else
                        // is paired with the first direct child of nodeTo that has the same name,
                        // compared case-insensitively.
                        XmlNode nodeToFind;

                        if (childNode.Name != "Translations")
                        {
                            if (childNode.HasChildElements())
                            {
                                if (ID == "Dimension")
                                {
                                    if (childNode.Name == "Hierarchy")
                                    {
                                        XmlNode hierarchyId = FindNodeByElement(childNode, "ID", "");
                                        nodeToFind = FindNodeByElement(nodeTo, "ID", GetElementValue(hierarchyId));
                                        nodeToFind = nodeToFind.ParentNode;
                                    }
                                    else
                                        nodeToFind = GetNodeByElement(nodeTo, childNode.Name);
                                }
                                else
                                {
                                    if (childNode.Name == "MeasureGroup")
                                    {
                                        XmlNode mgId = FindNodeByElement(childNode, "ID", "");
                                        nodeToFind = FindNodeByElement(nodeTo, "ID", GetElementValue(mgId));
                                        nodeToFind = nodeToFind.ParentNode;
                                    }
                                    else
                                        nodeToFind = GetNodeByElement(nodeTo, childNode.Name);
                                }
                                // The same list and mode are passed down, so entries from every
                                // depth land in one list.
                                ReplaceNameFromTranslation(childNode, nodeToFind, langCode, translations, ID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("", "Node or node name not found in xml file for " + ID, ex, "XmlFileUtil.ReplaceNameFromTranslation");
            }
        }

        /// <summary>
        /// Same scheme as MergeDimensions, with measure-group keys: Measure and Partition by ID,
        /// Dimension by CubeDimensionID, Attribute by AttributeID. Everything else is matched by
        /// name among nodeTo's direct children, updated in place or prepended as a copy, and
        /// recursed into unless it is Translations. Exceptions are wrapped only inside
        /// MergeMeasureGroupByName.
        /// </summary>
        public void MergeMeasureGroup(XmlNode nodeFrom, XmlNode nodeTo)
        {
            foreach (XmlNode childNode in nodeFrom.ChildNodes)
            {
                //Merge Measure
                if (childNode.Name == "Measure")
                {
                    MergeMeasureGroupByName(nodeTo, childNode, "ID");
                }
                //Merge Dimensions
                else if (childNode.Name == "Dimension")
                {
                    MergeMeasureGroupByName(nodeTo, childNode, "CubeDimensionID");
                }
                //Merge Attributes
                else if (childNode.Name == "Attribute")
                {
                    MergeMeasureGroupByName(nodeTo, childNode, "AttributeID");
                }
                //Merge Partitions
                else if (childNode.Name == "Partition")
                {
                    MergeMeasureGroupByName(nodeTo, childNode, "ID");
                }
                //ako nije measure ili dimension
                else
                {
                    XmlNode temp = GetNodeByElement(nodeTo, childNode.Name);
                    if (temp != null)
                    {
                        SetElementsAttributes(temp, childNode);
                        SetElementValue(temp, GetElementValue(childNode));
                    }
                    else
                    {
                        temp = _xmlDoc.ImportNode(childNode, true);
                        nodeTo.InsertBefore(temp, nodeTo.FirstChild);
                    }
                    if (childNode.Name != "Translations")
                    {
                        if (childNode.HasChildElements())
                            MergeMeasureGroup(childNode, temp);
                    }
                }
            }
        }

        /// <summary>
        /// Parameter order is target, then source, then key name. The key search covers all of
        /// nodeTo's subtree, so the first leaf with that name and value in document order wins,
        /// whatever element owns it. Example: a source
        /// &lt;Measure&gt;&lt;ID&gt;M1&lt;/ID&gt;…&lt;/Measure&gt; with key "ID" is merged into the
        /// parent of the first ID leaf reading M1, or prepended as a copy if there is none.
        /// </summary>
        private void MergeMeasureGroupByName(XmlNode nodeTo, XmlNode node, string name)
        {
            try
            {
                XmlNode idNode = FindNodeByElement(node, name, "");
                XmlNode result = FindNodeByElement(nodeTo, name, GetElementValue(idNode));
                if (result == null)
                {
                    result = _xmlDoc.ImportNode(node, true);
                    nodeTo.InsertBefore(result, nodeTo.FirstChild);
                }
                else
                {
                    MergeMeasureGroup(node, result.ParentNode);
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("", "Errors while mearging measure group by name '" + name + "'!", ex, "XmlFileUtil.MergeMeasureGroupByName");
            }
        }

        /// <summary>
        /// CalculationProperty children are keyed by CalculationReference. The Commands element is
        /// merged script by script. Other children are matched by name as in the other merge
        /// methods.
        /// </summary>
        public void MergeMdxScript(XmlNode nodeFrom, XmlNode nodeTo)
        {
            try
            {
                foreach (XmlNode childNode in nodeFrom.ChildNodes)
                {
                    if (childNode.Name == "CalculationProperty")
                    {
                        XmlNode calcRefFrom = FindNodeByElement(childNode, "CalculationReference", "");
                        XmlNode calcRefTo = FindNodeByElement(nodeTo, "CalculationReference", GetElementValue(calcRefFrom));
                        if (calcRefTo == null)
                        {
                            calcRefTo = _xmlDoc.ImportNode(childNode, true);
                            nodeTo.InsertBefore(calcRefTo, nodeTo.FirstChild);
                        }
                        else
                        {
                            // CalculationReference is a leaf, so its parent, the
                            // CalculationProperty element, is what gets merged.
                            MergeMdxScript(childNode, calcRefTo.ParentNode);
                        }
                    }
                    else if (childNode.Name == "Commands")
                    {
                        // The target Commands element is found by the source's element path. If
                        // none exists, pathNode is null, splitting it throws, and the call ends in
                        // BI4Exception.
                        List<string> listPath = XmlNodeExtension.GetPathElement(childNode);
                        XmlNode pathNode = GetXmlNode(listPath);

                        //fromcommands
                        List<string> mdxScriptsFrom = SeperateMdxScripts(childNode);

                        //tocommands
                        List<string> mdxScriptsTo = SeperateMdxScripts(pathNode);

                        // Each named source script replaces the target script with the same name,
                        // compared case-insensitively. A new one goes in at index 1, right after
                        // the first segment, which holds the text before the first CREATE MEMBER
                        // marker. Source scripts without a name are not carried over. A target
                        // with no Command gives an empty list, and Insert(1) throws.
                        foreach (string scriptFrom in mdxScriptsFrom)
                        {
                            string scriptNameFrom = GetScriptName(scriptFrom);

                            if (scriptNameFrom != "")
                            {
                                bool isNameFound = false;
                                foreach (string scriptTo in mdxScriptsTo)
                                {
                                    string scriptNameTo = GetScriptName(scriptTo);

                                    if (scriptNameTo != "")
                                    {
                                        if (scriptNameTo.ToUpper().Equals(scriptNameFrom.ToUpper()))
                                        {
                                            // IndexOf finds the first equal string, so of two
                                            // identical target scripts the earlier one is
                                            // replaced.
                                            int index = mdxScriptsTo.IndexOf(scriptTo);
                                            mdxScriptsTo[index] = scriptFrom;
                                            isNameFound = true;
                                            break;
                                        }

                                    }
                                }

                                if (!isNameFound)
                                    mdxScriptsTo.Insert(1, scriptFrom);
                            }

                        }
                        // RemoveAll clears all children and attributes of the target Commands
                        // element. It is rebuilt with one Command per script in list order, so one
                        // Command holding several statements comes back as several.
                        pathNode.RemoveAll();
                        foreach (string mdxScript in mdxScriptsTo)
                        {
                            // Blank segments are dropped here, such as the empty first segment
                            // left when the text starts with the marker.
                            if (mdxScript.Trim().Length > 0)
                                pathNode.AppendChild(CreateNewScriptNode(mdxScript, childNode));
                        }

                        // The source Commands element is emptied as well once its scripts are
                        // merged.
                        childNode.RemoveAll();
                    }
                    else
                    {
                        XmlNode temp = GetNodeByElement(nodeTo, childNode.Name);
                        if (temp != null)
                        {
                            SetElementsAttributes(temp, childNode);
                            SetElementValue(temp, GetElementValue(childNode));
                        }
                        else
                        {
                            temp = _xmlDoc.ImportNode(childNode, true);
                            nodeTo.InsertBefore(temp, nodeTo.FirstChild);
                        }
                        if (childNode.Name != "Translations")
                        {
                            if (childNode.HasChildElements())
                                MergeMdxScript(childNode, temp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("", "Errors while mearging mdx scripts!", ex, "XmlFileUtil.MergeMdxScript");
            }
        }

        /// <summary>
        /// Uses the first child of the source Commands, a Command, as a template: it is
        /// deep-imported and the text of its own first child is replaced. The script is trimmed,
        /// given a trailing ';' if missing and framed by newlines. Example: "CREATE MEMBER
        /// CURRENTCUBE.[Measures].[A] AS 1" becomes "\nCREATE MEMBER CURRENTCUBE.[Measures].[A] AS
        /// 1;\n\n". If that child element has no text child, no text is set.
        /// </summary>
        private XmlNode CreateNewScriptNode(string textValue, XmlNode nodeFrom)
        {
            XmlNode newNode = nodeFrom.FirstChild;
            newNode = _xmlDoc.ImportNode(newNode, true);
            textValue = textValue.Trim();
            if (!textValue.EndsWith(";"))
                textValue += ";";
            textValue = "\n" + textValue + "\n\n";
            SetElementValue(newNode.FirstChild, textValue);
            return newNode;
        }

        /// <summary>
        /// Collects the text of each child's first child and splits it at every "CREATE MEMBER
        /// CURRENTCUBE." marker, which the split removes. Example: "CALCULATE; CREATE MEMBER
        /// CURRENTCUBE.[Measures].[A] AS 1;" gives "CALCULATE; " and "[Measures].[A] AS 1;", and
        /// the loop below restores the marker on the second.
        /// </summary>
        private List<string> SeperateMdxScripts(XmlNode node)
        {
            List<string> mdxScripts = new List<string>();
            foreach (XmlNode innernode in node.ChildNodes) //Command
            {
                XmlNode commandText = innernode.FirstChild;
                mdxScripts.AddRange(commandText.InnerText.Split(new string[] { "CREATE MEMBER CURRENTCUBE." }, StringSplitOptions.None).ToList());
            }

            // Only segments that start with "[Measures]." once trimmed get the marker back and are
            // stored trimmed. Any other segment keeps its split form, so GetScriptName later gives
            // it no name.
            for (int i = 0; i < mdxScripts.Count; i++)
            {
                string script = mdxScripts[i].Trim();
                if(!(string.IsNullOrWhiteSpace(script)) && script.StartsWith("[Measures]."))
                {
                    mdxScripts[i] = script.Insert(0, "CREATE MEMBER CURRENTCUBE.");
                }
            }
            return mdxScripts;
        }

        /// <summary>
        /// Returns the member name between the marker and the first whitespace-delimited AS.
        /// Example: "CREATE MEMBER CURRENTCUBE.[Measures].[A] AS 1;" gives "[Measures].[A]". Text
        /// that does not start with the marker, or has no such AS, gives an empty string. Both
        /// regexes are case-sensitive, so a lowercase "as" counts as no name.
        /// </summary>
        private string GetScriptName(string text)
        {
            text = text.Trim();
            try
            {
                text = text.Trim();
                if (text.StartsWith("CREATE MEMBER CURRENTCUBE.") && System.Text.RegularExpressions.Regex.IsMatch(text, @"(\n+|\s+|\n\s*)(AS\s+)"))
                {

                    // StartsWith was checked above, so position is 0 and only the marker itself is
                    // then removed.
                    int position = text.IndexOf("CREATE MEMBER CURRENTCUBE.", 0);
                    text = text.Remove(0, position);
                    text = text.Remove(0, "CREATE MEMBER CURRENTCUBE.".Length);
                    // Takes the first "AS" standing between whitespace as the end of the name.
                    position = System.Text.RegularExpressions.Regex.Match(text, @"\s+AS\s+").Index;
                    text = text.Substring(0, position);
                    return text.Trim();
                }
                else
                    return string.Empty;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("", "Argument error while searching for word 'CREATE MEMBER CURRENTCUBE.' in mdx scripts!", ex, "XmlFileUtil.GetScriptName");
            }
        }


        /// <summary>
        /// Inserts a deep copy of nodeFrom as the previous sibling of nodeTo. A null nodeTo, or one
        /// without a parent, ends in BI4Exception.
        /// </summary>
        public void AddNewNode(XmlNode nodeTo, XmlNode nodeFrom)
        {
            try
            {
                XmlNode newNode = _xmlDoc.ImportNode(nodeFrom, true);
                nodeTo.ParentNode.InsertBefore(newNode, nodeTo);
            }
            catch (Exception ex)
            {
                throw new BI4Exception("", "Can not add new node in xml file!", ex, "XmlFileUtil.AddNewNode");
            }
        }

        /// <summary>
        /// Serializes the whole document to a string, including its XML declaration if it has one.
        /// </summary>
        public string GetXmlInString()
        {
            return _xmlDoc.InnerXml;
        }

        /// <summary>
        /// The returned MemoryStream is left positioned after the written XML, so a reader must set
        /// Position to 0 first. Only XmlException is wrapped; other errors from Save propagate
        /// unchanged.
        /// </summary>
        public System.IO.Stream GetXmlContent()
        {
            System.IO.Stream stream = new System.IO.MemoryStream();
            try
            {
                _xmlDoc.Save(stream);
            }
            catch (XmlException ex)
            {
                throw new BI4SerializationException("", "Xml is not well formed!\n" + ex.Message4BI(), ex, "XmlFileUtil.GetXmlContent", "");
            }

            return stream;
        }

        /// <summary>
        /// Creates an unattached element. A name without a prefix gets no namespace URI, so the
        /// findNode-based XPath lookups do not match it.
        /// </summary>
        public XmlNode CreateNewNode(string name)
        {
            return _xmlDoc.CreateElement(name);
        }
    }
}
