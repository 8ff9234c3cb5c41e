/*
 * Saves objects to files and loads them back in two formats: UTF-8 XML through XmlSerializer, with
 * or without a namespace built from the type name, and BinaryFormatter output passed through a
 * Deflate stream. Writers return a bool and readers return the object. Every exception is caught,
 * so a failed write gives false and a failed read gives null or default(T). A file must be read by
 * the method that matches its writer, since the namespace and the compression must agree.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;

namespace RenveRex.Utility.Serialization
{
    public static class FileXmlSerializer
    {
        /// <summary>
        /// Prefix joined to the lowercased type name to form the XML namespace; for a type named
        /// Settings the namespace is this prefix followed by "settings".
        /// </summary>
        static string serializationNamespace = @"http://www.docs-vendor.example/";
        /// <summary>
        /// Writes XML with no namespace, so DeserializeWithoutNameSpace reads it back. With append
        /// set, the document goes after any existing file content instead of replacing it.
        /// </summary>
        public static bool SerializeWithoutNameSpace<T>(string fileName, T xmlStructure, bool append = false)
        {
            try
            {
                XmlSerializer typeSerializer = new XmlSerializer(typeof(T));
                using (StreamWriter writer = new StreamWriter(fileName, append, Encoding.UTF8))
                    typeSerializer.Serialize(writer, xmlStructure);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public static bool Serialize<T>(string fileName, T xmlStructure, bool append = false)
        {
            try
            {
                // The namespace depends only on T's short name, so two types with the same Name in
                // different namespaces share it.
                XmlSerializer typeSerializer = new XmlSerializer(typeof(T), serializationNamespace + typeof(T).Name.ToLower());
                using (StreamWriter writer = new StreamWriter(fileName, append, Encoding.UTF8))
                    typeSerializer.Serialize(writer, xmlStructure);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public static bool CompressSerialize<T>(string fileName, T xmlStructure)
        {
            try
            {
                BinaryFormatter format = new BinaryFormatter();
                // The file is always overwritten. The writer only opens the file: the compressed
                // bytes go to its BaseStream, and no text passes through it.
                using (StreamWriter streamFlow = new StreamWriter(fileName, false))
                {
                    // leaveOpen is true and this using ends first, so the Deflate stream writes
                    // its final block into the file before the outer writer closes it.
                    using (DeflateStream compTool = new DeflateStream(streamFlow.BaseStream, CompressionMode.Compress, true))
                        format.Serialize(compTool, xmlStructure);
                }

                return true;
            }
            catch (PathTooLongException) { return false; }
            catch (DirectoryNotFoundException) { return false; }
            catch (FileNotFoundException) { return false; }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Follows the same path as CompressSerialize, for a single string that
        /// DecompressEncryptedData reads back.
        /// </summary>
        public static bool CompressEncryptedData(string fileName, string data)
        {
            try
            {
                BinaryFormatter format = new BinaryFormatter();
                using (StreamWriter streamFlow = new StreamWriter(fileName, false))
                {
                    using (DeflateStream compTool = new DeflateStream(streamFlow.BaseStream, CompressionMode.Compress, true))
                        format.Serialize(compTool, data);
                }

                return true;
            }
            catch (PathTooLongException) { return false; }
            catch (DirectoryNotFoundException) { return false; }
            catch (FileNotFoundException) { return false; }
            catch (Exception) { return false; }
        }

        public static string DecompressEncryptedData(string fileName)
        {
            try
            {
                BinaryFormatter format = new BinaryFormatter();
                // Only the reader's BaseStream is used, so the raw bytes are inflated with no text
                // decoding.
                using (StreamReader streamFlow = new StreamReader(fileName))
                {
                    using (DeflateStream decompTool = new DeflateStream(streamFlow.BaseStream, CompressionMode.Decompress, true))
                    {
                        // If the stream holds something other than a string, the cast throws and
                        // the catch returns null, just as it does for a missing file.
                        return (string)format.Deserialize(decompTool);
                    }
                }
            }
            catch (PathTooLongException) { return null; }
            catch (DirectoryNotFoundException) { return null; }
            catch (FileNotFoundException) { return null; }
            catch (System.Runtime.Serialization.SerializationException) { return null; }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// XML written by Serialize has a root namespace that this serializer does not expect, so
        /// reading such a file returns default(T).
        /// </summary>
        public static T DeserializeWithoutNameSpace<T>(string fileName)
        {
            XmlSerializer typeSerializer;
            try
            {
                typeSerializer = new XmlSerializer(typeof(T));
                using (StreamReader streamFlow = new StreamReader(fileName, Encoding.UTF8))
                {
                    return (T)typeSerializer.Deserialize(streamFlow);
                }
            }
            catch (PathTooLongException) { return default(T); }
            catch (DirectoryNotFoundException) { return default(T); }
            catch (FileNotFoundException) { return default(T); }
            catch (System.Runtime.Serialization.SerializationException) { return default(T); }
            catch (Exception) { return default(T); }
        }
        /// <summary>
        /// Reads files written by Serialize for a type with the same name. On any error it returns
        /// default(T), which is null for a class and the zero value for a struct.
        /// </summary>
        public static T Deserialize<T>(string fileName)
        {
            XmlSerializer typeSerializer;
            try
            {
                typeSerializer = new XmlSerializer(typeof(T), serializationNamespace + typeof(T).Name.ToLower());
                using (StreamReader streamFlow = new StreamReader(fileName, Encoding.UTF8))
                {
                    return (T)typeSerializer.Deserialize(streamFlow);
                }
            }
            catch (PathTooLongException) { return default(T); }
            catch (DirectoryNotFoundException) { return default(T); }
            catch (FileNotFoundException) { return default(T); }
            catch (System.Runtime.Serialization.SerializationException) { return default(T); }
            catch (Exception) { return default(T); }
        }
        public static T DecompressDeserialize<T>(string fileName)
        {
            BinaryFormatter format;
            try
            {
                format = new BinaryFormatter();
                // A type name the binder refuses throws SerializationException, which the catch
                // below turns into default(T).
                format.Binder = new ExpectedTypeBinder(typeof(T));
                using (StreamReader streamFlow = new StreamReader(fileName))
                {
                    using (DeflateStream decompTool = new DeflateStream(streamFlow.BaseStream, CompressionMode.Decompress, true))
                    {
                        return (T)format.Deserialize(decompTool);
                    }
                }
            }
            catch (PathTooLongException) { return default(T); }
            catch (DirectoryNotFoundException) { return default(T); }
            catch (FileNotFoundException) { return default(T); }
            catch (System.Runtime.Serialization.SerializationException) { return default(T); }
            catch (Exception) { return default(T); }
        }

    }

    /// <summary>
    /// Binds only the type a file is read as and the types it is made of (its generic arguments,
    /// and arrays of these); a file naming any other type is refused before it is built.
    /// </summary>
    internal class ExpectedTypeBinder : SerializationBinder
    {
        private Type expectedType;

        public ExpectedTypeBinder(Type expectedType)
        {
            this.expectedType = expectedType;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null when the assembly-qualified name cannot be resolved, and
            // that null is refused below.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            // For an array, the element type is checked, but the array type itself is what gets
            // returned.
            Type named = (type != null && type.IsArray) ? type.GetElementType() : type;
            // With expectedType List<int>, a name that resolves to Int32[] gives the element
            // Int32, which is a generic argument, so Int32[] is bound. A name that resolves to
            // String matches neither and throws.
            if (named == null || (named != expectedType && Array.IndexOf(expectedType.GetGenericArguments(), named) < 0))
                throw new SerializationException("The type " + typeName + " is not expected in a file of " + expectedType.Name + ".");
            return type;
        }
    }
}
