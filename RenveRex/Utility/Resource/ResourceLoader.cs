/*
 * Reads embedded manifest resources from an assembly as streams, strings, XDocuments or
 * deserialized MajorObject types, and serializes objects back to streams through
 * DynamicUdmSerializer. Each method wraps any exception it catches in a ResourceLoaderException
 * that carries a per-method code from ERROR_50 to ERROR_55, the resource name and a source label.
 * A missing resource name is not an error: the methods return default, null or an empty string
 * instead. Streams returned by LoadXml and WriteObj2Stream belong to the caller, while the string
 * and XML readers dispose theirs.
 */
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Serialization;
using Microsoft.AnalysisServices;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace RenveRex.Utility.Resource
{
    public class ResourceLoader
    {
        /// <summary>
        /// Returns default(T), which is null because T derives from MajorObject, when the assembly
        /// has no resource with that name; deserialization failures become ERROR_50.
        /// </summary>
        public static T LoadAnalyticalXml<T>(string name, System.Reflection.Assembly assembly) where T : MajorObject, new()
        {
            string exceptionMessageHeader = "Can not load xml to dynamics object from assembly!\n";
            try
            {
                var stream = assembly.GetManifestResourceStream(name);

                if (stream == null)
                    return default(T);

                // Rewinds to the start so that deserialization reads the whole resource.
                stream.Position = 0;
                T ado = DynamicUdmSerializer.Deserialize<T>(stream);

                return ado;
            }
            catch (BadImageFormatException ex)
            {
                // The caught exception is kept as the inner exception, and its message follows the
                // header text.
                throw new ResourceLoaderException("ERROR_50", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.LoadXml");
            }
            catch (FileNotFoundException ex)
            {
                throw new ResourceLoaderException("ERROR_50", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.LoadXml");
            }
            catch (FileLoadException ex)
            {
                throw new ResourceLoaderException("ERROR_50", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.LoadXml");
            }
            catch (BI4SerializationException ex)
            {
                throw new ResourceLoaderException("ERROR_50", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.LoadXml");
            }
            catch (Exception ex)
            {
                throw new ResourceLoaderException("ERROR_50", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.LoadXml");
            }

        }

        /// <summary>
        /// Returns the open resource stream at position 0 without reading it, and the caller must
        /// dispose it; null means no resource has that name.
        /// </summary>
        public static Stream LoadXml(string name, System.Reflection.Assembly assembly)
        {
            string exceptionMessageHeader = "Can not load object to stream from assembly!\n";
            try
            {
                var stream = assembly.GetManifestResourceStream(name);

                if (stream == null)
                    return null;

                stream.Position = 0;
                return stream;
            }
            catch (BadImageFormatException ex)
            {
                throw new ResourceLoaderException("ERROR_51", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.LoadXml");
            }
            catch (FileNotFoundException ex)
            {
                throw new ResourceLoaderException("ERROR_51", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.LoadXml");
            }
            catch (FileLoadException ex)
            {
                throw new ResourceLoaderException("ERROR_51", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.LoadXml");
            }
            catch (Exception ex)
            {
                throw new ResourceLoaderException("ERROR_51", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.LoadXml");
            }
        }

        public static T LoadAnalyticalXml<T>(Stream xmlStream) where T : MajorObject, new()
        {
            string exceptionMessageHeader = "Can\u00A0not\u00A0load\u00A0xml\u00A0to\u00A0synamics\u00A0object\u00A0from\u00A0stream!\n";
            try
            {
                // Rewinds first, so a stream the caller has already read or written can be passed
                // in as it is; a non-seekable stream throws NotSupportedException here, which
                // surfaces as ERROR_52.
                xmlStream.Position = 0;
                return DynamicUdmSerializer.Deserialize<T>(xmlStream);
            }
            catch (BI4SerializationException ex)
            {
                // Serializer errors pass on their own message without the header, unlike the other
                // failures in this method.
                throw new ResourceLoaderException("ERROR_52", ex.Message4BI(), ex, "", "ResourceLoader.LoadXml");
            }
            catch (Exception ex)
            {
                throw new ResourceLoaderException("ERROR_52", exceptionMessageHeader + ex.Message4BI(), ex, "", "ResourceLoader.LoadXml");
            }
        }

        /// <summary>
        /// obj is dynamic, so the Serialize overload is chosen at run time, and binding failures
        /// also land in the general catch as ERROR_53.
        /// </summary>
        public static Stream WriteObj2Stream(dynamic obj)
        {
            string exceptionMessageHeader = "Can not deserialize object to stream!\n";
            try
            {

                return DynamicUdmSerializer.Serialize(obj);
            }
            catch (BI4SerializationException ex)
            {
                throw new ResourceLoaderException("ERROR_53", ex.Message4BI(), ex, "", "ResourceLoader.WriteObj2Stream");
            }
            catch (Exception ex)
            {
                throw new ResourceLoaderException("ERROR_53", exceptionMessageHeader + ex.Message4BI(), ex, "", "ResourceLoader.WriteObj2Stream");
            }
        }

        public static string GetStringResource(string name, System.Reflection.Assembly assembly)
        {
            string exceptionMessageHeader = "Can not convert assembly resource data to readable string!\n";
            try
            {
                // The using blocks dispose the resource stream before returning, including on the
                // early empty-string return.
                using (Stream stream = assembly.GetManifestResourceStream(name))
                {
                    if (stream == null)
                        return string.Empty;

                    // Decodes as UTF-8, though this StreamReader constructor still honours a byte
                    // order mark if one is present.
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (BadImageFormatException ex)
            {
                throw new ResourceLoaderException("ERROR_54", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.GetStringResource");
            }
            catch (FileNotFoundException ex)
            {
                throw new ResourceLoaderException("ERROR_54", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.GetStringResource");
            }
            catch (FileLoadException ex)
            {
                throw new ResourceLoaderException("ERROR_54", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.GetStringResource");
            }
            catch (Exception ex)
            {
                throw new ResourceLoaderException("ERROR_54", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.GetStringResource");
            }

        }

        public static XDocument GetXmlResource(string name, System.Reflection.Assembly assembly)
        {
            string exceptionMessageHeader = "Can not convert assembly resource data to readable xml document!\n";
            try
            {
                using (Stream stream = assembly.GetManifestResourceStream(name))
                {
                    if (stream == null)
                        return null;

                    // XDocument.Load reads the entire stream before the using block disposes it,
                    // so the returned document does not depend on the stream; malformed XML throws
                    // XmlException, reported as ERROR_55.
                    return XDocument.Load(stream);
                }
            }
            catch (BadImageFormatException ex)
            {
                throw new ResourceLoaderException("ERROR_55", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.GetXmlResource");
            }
            catch (FileNotFoundException ex)
            {
                throw new ResourceLoaderException("ERROR_55", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.GetXmlResource");
            }
            catch (FileLoadException ex)
            {
                throw new ResourceLoaderException("ERROR_55", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.GetXmlResource");
            }
            catch (Exception ex)
            {
                throw new ResourceLoaderException("ERROR_55", exceptionMessageHeader + ex.Message4BI(), ex, name, "ResourceLoader.GetXmlResource");
            }
        }
    }
}
