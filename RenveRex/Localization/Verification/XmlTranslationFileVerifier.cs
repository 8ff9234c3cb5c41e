/*
 * Checks a translation XML file and collects problems as key/value entries instead of throwing
 * them. Verify first validates the file against an XSD embedded in the assembly. Only when that
 * records nothing does it reload the file and look for captions repeated within a scope, such as
 * cubes, dimensions within a cube, measures within a cube or levels within a hierarchy. Verify
 * returns true only when the list stays empty, and the entries remain readable through
 * VerificationMessages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;

namespace RenveRex.Localization.Verification
{
    /// <summary>
    /// Key holds the category, "XsdError" or "Error" as used here, and Value holds the message
    /// text.
    /// </summary>
    public struct SValidationEntry
	{
        public string Key;
		public string Value;

        public SValidationEntry(string argKey, string argValue)
        {
            this.Key = argKey;
            this.Value = argValue;
        }
    }
    public class XmlTranslationFileVerifier : IVerifier
    {
        protected FileInfo FileInfo
        {
            get
            {
                return m_fileinfo;
            }
            set
            {
                m_fileinfo = value;
            }
        }

        /// <summary>
        /// Never cleared, so entries from one Verify call remain and make every later call on the
        /// same instance return false.
        /// </summary>
        protected List<SValidationEntry> m_messages = new List<SValidationEntry>();
        private FileInfo m_fileinfo = null;
        public XmlTranslationFileVerifier(FileInfo fileToVerify)
        {
            m_fileinfo = fileToVerify;
        }

        /// <summary>
        /// A null FileInfo or a file that does not exist adds one XsdError entry and skips both
        /// checks.
        /// </summary>
        public bool Verify()
        {
            if (m_fileinfo == null)
            {
                m_messages.Add(new SValidationEntry("XsdError", "Verification context was not prepared properly "));
            }
            else if (m_fileinfo != null && !m_fileinfo.Exists)
            {
                m_messages.Add(new SValidationEntry("XsdError", "File does not exists or is not present at expected path"));
            }
            else
            {
                ValidateXMLSchema();

                // The uniqueness check reads TransKey attributes and Caption children without null
                // checks or a catch, so it runs only after schema validation recorded nothing.
                if (m_messages.Count() <1 )
                {
                    ValidateSSASUniqueness();
                }
            }

            if (m_messages.Count > 0)
            {
                return false;
            }

            return true;
        }

        void ValidateSSASUniqueness()
		{
            XDocument xdoc = XDocument.Load(m_fileinfo.FullName);

            // We need to check if there's a duplicate translation for cube captions
            // Cube captions must be unique

            var cubes = xdoc.Root.XPathSelectElements("//Translation[@TransPath='Cube']");
            CheckDuplicateTranslationsForElements(cubes, "check unique Cube captions");

			// We need to check if there's a duplicate translation for dimension captions
			// Dimension captions must be unique

			var dimensions = xdoc.Root.XPathSelectElements("//Translation[@TransPath='Dimension']");
			CheckDuplicateTranslationsForElements(dimensions, "check unique Dimension captions");

			var cubeDimensions = xdoc.Root.XPathSelectElements("//Translation[@TransPath='Cube.Dimension']");
            // Groups by the TransKey text before the first dot, e.g. "Sales.Date" and
            // "Sales.Product" fall into group "Sales", so a caption may repeat across cubes but
            // not within one. Elements with no child nodes are left out.
            var dimensionsByCube = cubeDimensions.Where(x => x.FirstNode != null).GroupBy(x => x.Attribute("TransKey").Value.Split('.')[0]); //GroupBy Cube

			foreach (var cb in dimensionsByCube)
            {
                CheckDuplicateTranslationsForElements(cb, $"Check unique Dimension captions for Dimension {cb.Key}");
            }


            // We need to check if there's a duplicate translation for measure and calculationProperty captions in every cube
            // Measure captions and calculationProperties must be unique within their cube
            var msrElements = xdoc.Root.XPathSelectElements("//Translation[@TransPath='Cube.MeasureGroup.Measure']");
            var calcPropElements = xdoc.Root.XPathSelectElements("//Translation[@TransPath='Cube.MdxScript.CalculationProperty']");

            // Measures and calculation properties share one group per cube, so a measure and a
            // calculation property with the same caption in one cube are both reported.
            var cubesForCalculation = msrElements.Union(calcPropElements).Where(x => x.FirstNode != null).GroupBy(x => x.Attribute("TransKey").Value.Split('.')[0]); //GroupBy Cube

            foreach (var collection in cubesForCalculation)
            {
                CheckDuplicateTranslationsForElements(collection, $"Check unique measures and calculationProperties for Cube {collection.Key}");
            }


			var dimAttributes = xdoc.Root.XPathSelectElements("//Translation[@TransPath='Dimension.Attribute']");
            var dimHierarchies = xdoc.Root.XPathSelectElements("//Translation[@TransPath='Dimension.Hierarchy']");

            //all attribute names should be unique for same dimension and all hierarchies should be unique in a dimension
            var attrAndHiers = dimAttributes.Union(dimHierarchies).Where(x => x.FirstNode != null).GroupBy(x => x.Attribute("TransKey").Value.Split('.')[0]); //GroupBy Dimensions
			foreach (var collection in attrAndHiers)
			{
				CheckDuplicateTranslationsForElements(collection, $"Check unique attribute captions for dimension {collection.Key}");
			}

			//Levels are unique only in their hierarchy, therefore they need to be grouped by dimensionKey.hierarchyKey
			var dimLevels = xdoc.Root.XPathSelectElements("//Translation[@TransPath='Dimension.Hierarchy.Level']");
			// The key joins the first two TransKey parts, e.g. "Date.Calendar.Month" goes to
			// "Date.Calendar". A TransKey with no dot makes [1] throw IndexOutOfRangeException,
			// which Verify does not catch.
			var Levels = dimLevels.Where(x => x.FirstNode != null).GroupBy(x => x.Attribute("TransKey").Value.Split('.')[0] + "." + x.Attribute("TransKey").Value.Split('.')[1]); //GroupBy dimensionKey.hierarchyKey


			foreach (var collection in Levels)
            {
                CheckDuplicateTranslationsForElements(collection, $"Check unique Level captions for Dimension and Hierarchy {collection.Key}");
            }
        }

        /// <summary>
        /// Groups by trimmed Caption text and reports every member of a group larger than one with
        /// a non-blank caption, so " Sales" and "Sales " give two entries; path only labels the
        /// message. The cube and dimension lists reach here unfiltered, so this FirstNode filter is
        /// what skips their empty elements.
        /// </summary>
        private void CheckDuplicateTranslationsForElements(IEnumerable<XElement> elements, string path)
        {
            var notNullElements = elements.Where(x => x.FirstNode != null);
            var list = notNullElements.GroupBy(e => e.XPathSelectElement("Caption").Value.Trim()).Where(g => g.Count() > 1 && !string.IsNullOrWhiteSpace(g.Key)).ToList();

            foreach (var elem in list)
            {
                foreach (var el in elem)
                {
                    m_messages.Add(new SValidationEntry("Error", $"Duplicate element translation found in translation file for {path} with key {el.Attribute("TransKey").Value} and translation [{elem.Key}] "));
                }
            }
        }


        /// <summary>
        /// Does the selection, the grouping by first TransKey part and the duplicate search in one
        /// step for a given TransPath, with its own message wording; path is placed between quotes
        /// inside the XPath expression.
        /// </summary>
        private void CheckDuplicateTranslationsForSubPath(XDocument xdoc, string path)
        {
            var elements = xdoc.Root.XPathSelectElements("//Translation[@TransPath='" + path + "']");
            //Group by attribute to callect all attributes of the same dimension together
            foreach (var attrCollection in elements.Where(x => x.FirstNode != null).GroupBy(x => x.Attribute("TransKey").Value.Split('.')[0]))
            {
                //Find any duplicates
                var list = attrCollection.GroupBy(e => e.XPathSelectElement("Caption").Value.Trim()).Where(g => g.Count() > 1 && !string.IsNullOrWhiteSpace(g.Key)).ToList();

                foreach (var elem in list)
                {
                    foreach (var el in elem)
                        m_messages.Add(new SValidationEntry("Error", $"Duplicate element translation found in translation file for {attrCollection.Key} with key {el.Attribute("TransKey").Value} ({path}) and translation {elem.Key}"));
                }
            }
        }

        /// <summary>
        /// Schema problems reach m_messages through callbacks. Any exception, such as malformed
        /// XML, an unreadable file or a missing embedded schema resource, becomes a single Error
        /// entry with its message.
        /// </summary>
        void ValidateXMLSchema()
        {
            try
            {
                // Read the file.
                XDocument xdoc = XDocument.Load(m_fileinfo.FullName);
                XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
                XmlSchemaSet schemas = new XmlSchemaSet();

                var assembly = Assembly.GetExecutingAssembly();

                using (Stream schemaStream = assembly.GetManifestResourceStream("RenveRex.Localization.Verification.translations.xsd"))
                {
                    // Load the schema into a schemaset.
				    using (StreamReader sr = new StreamReader(schemaStream))
				    {
							// Errors in the embedded schema itself are also recorded as Error
							// entries, so they block the uniqueness check as well.
							schemas.Add(XmlSchema.Read(schemaStream, new ValidationEventHandler((o, e) =>
							{
								m_messages.Add(new SValidationEntry("Error", e.Message));
							})));
						}
                }

                        // Validate loaded document against the loaded schema
                        xdoc.Validate(schemas, (o, e) =>
                        {
                            // Each violation adds its own entry and validation goes on; without a
                            // handler, Validate would throw on the first error.
                            m_messages.Add(new SValidationEntry("Error", e.Message));
                        });

            }
            catch (Exception ex)
            {
                m_messages.Add(new SValidationEntry("Error", ex.Message));
            }
        }

        /// <summary>
        /// Returns the list itself, not a copy, so changes made through it affect what Verify sees.
        /// </summary>
        public List<SValidationEntry> VerificationMessages => m_messages;
    }
}
