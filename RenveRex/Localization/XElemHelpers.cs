/*
 * Looks up Translation child elements of a translation XML element by TransPath plus either
 * TransKey or AnalyticalObject, comparing both sides after ToUpperTrim. It also reads a child
 * element's text or an attribute's value from a found element. The dimension queries return
 * deferred Where sequences, so matching runs again each time a result is enumerated.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RenveRex.Localization
{
    public static class XElemHelpers
    {
        /// <summary>
        /// Searches only direct children named Translation and returns the first match, or null
        /// when none matches.
        /// </summary>
        public static XElement GetXmlElement(this XElement arg_translationXml, string arg_XmlObjectPath, string arg_XmlObjectPathKey)
        {
			XElement elem = arg_translationXml.Elements("Translation")
				.FirstOrDefault(x => IsRightElement(x, arg_XmlObjectPath, arg_XmlObjectPathKey));

			return elem;
        }

		public static IEnumerable<XElement> GetXmlDimensionHierarchiesTranslations(XElement arg_translationXml, string dimensionID)
		{
			var hierarchieElems = arg_translationXml.Elements("Translation")
				.Where(x => IsDimHierarchyElement(x, dimensionID));

			return hierarchieElems;
		}

		public static IEnumerable<XElement> GetXmlDimensionHierarchyLevelsTranslations(XElement arg_translationXml, string dimensionID)
		{
			var HierarchyLevelElems = arg_translationXml.Elements("Translation")
				.Where(x => IsDimHierarchyLevelElement(x, dimensionID));

			return HierarchyLevelElems;
		}

		public static IEnumerable<XElement> GetXmlDimensionAttributesTranslations(XElement arg_translationXml, string dimensionID)
		{
			var attribElems = arg_translationXml.Elements("Translation")
				.Where(x => IsDimAttributeElement(x, dimensionID));

			return attribElems;
		}

		private static bool IsDimAttributeElement(XElement element, string dimensionID)
		{
			return IsDimElementById(element, dimensionID, "Dimension.Attribute");
		}

		private static bool IsDimHierarchyLevelElement(XElement element, string dimensionID)
		{
			return IsDimElementById(element, dimensionID, "Dimension.Hierarchy.Level");
		}
		private static bool  IsDimHierarchyElement(XElement element, string dimensionID)
		{
			return IsDimElementById(element, dimensionID, "Dimension.Hierarchy");
		}

		/// <summary>
		/// TransPath must equal path as a whole, so a "Dimension.Hierarchy.Level" element does not
		/// count as "Dimension.Hierarchy". A Translation element lacking either attribute throws
		/// NullReferenceException while the query is enumerated.
		/// </summary>
		private static bool IsDimElementById(XElement element, string dimensionID, string path)
		{
			XAttribute xPath = element.Attribute("TransPath");
			XAttribute xAnalObj = element.Attribute("AnalyticalObject");

			if (xPath.Value.ToUpperTrim().Equals(path.ToUpperTrim()) && xAnalObj.Value.ToUpperTrim().Equals(dimensionID.ToUpperTrim()))
				return true;
			else
				return false;
		}
		/// <summary>
		/// Same test as IsDimElementById but on TransKey; a missing attribute throws during the
		/// FirstOrDefault scan.
		/// </summary>
		private static bool IsRightElement(XElement element, string arg_XmlObjectPath, string arg_XmlObjectPathKey)
        {
            XAttribute xPath = element.Attribute("TransPath");
            XAttribute xKey = element.Attribute("TransKey");

            if (xPath.Value.ToUpperTrim().Equals(arg_XmlObjectPath.ToUpperTrim()) && xKey.Value.ToUpperTrim().Equals(arg_XmlObjectPathKey.ToUpperTrim()))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the text of the named child, Caption by default, including any text inside
        /// nested elements. A null element or a missing child gives null, and any exception is
        /// swallowed to null.
        /// </summary>
        public static string TranslateXmlElement(XElement arg_XmlElement, string elementName = "Caption")
        {
            if (arg_XmlElement != null)
            {
                try
                {
                    XElement xCaption = arg_XmlElement.Element(elementName);
                    if (xCaption != null)
                    {
                        return xCaption.Value;
                    }
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// A null element throws inside the try and also ends as null, the same result as a missing
        /// attribute.
        /// </summary>
        public static string GetElementAttributeValue(XElement arg_XmlElement, string attributeName)
        {
            try
            {
                XAttribute xAttr = arg_XmlElement.Attribute(attributeName);
                if (xAttr != null)
                {
                    return xAttr.Value;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
