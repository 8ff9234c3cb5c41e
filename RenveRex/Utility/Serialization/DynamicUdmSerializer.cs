/*
 * Serializes Analysis Services major objects to XML through the Utils class, either into a named
 * file or into an in-memory stream, and deserializes a stream back into a newly constructed
 * object. Each method wraps its work in a try block and turns assembly-load failures,
 * dynamic-invoke failures and any other exception into a BI4SerializationException carrying an
 * error code and the method name. The stream overload returns a MemoryStream rewound to zero, so
 * its result can be passed straight to Deserialize.
 */
using RenveRex.Mef;
using RenveRex.Utility.Exceptions;
using System;
using System.IO;
using System.Text;
using System.Xml;

using Microsoft.AnalysisServices;
using System.Linq;



namespace RenveRex.Utility.Serialization
{
    /// <summary>
    /// Provides methods for serialize and deserialize utility object using dynamic invokation.
    /// </summary>
    public static class DynamicUdmSerializer
    {
        private const string serializationNamespace = "http://www.renverex.com/";

        /// <summary>
        /// Serialize given type using AMO library and Utils type dynamic method
        /// </summary> 
        /// <returns>True</returns>
        public static bool Serialize(string fileName, dynamic objStructure)
        {
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;
                settings.Indent = true;
                settings.NewLineOnAttributes = true;
                // When the file name is empty or the object is null, the ERROR_171 exception
                // thrown here is still inside the try, so the catch clauses below receive it too.
                if (!string.IsNullOrEmpty(fileName) && objStructure != null)
                {
                    // Disposing the writer flushes and closes the file, so the file is only
                    // complete after this block ends.
                    using (XmlWriter writer = XmlWriter.Create(fileName, settings))
                    {
                        Utils.Serialize(writer, objStructure, false);
                    }
                }
                else throw new BI4SerializationException("ERROR_171", "", null, fileName, "DynamicUdmSerializer.Serialize");
            }
            catch (AssemblyLoadException ex)
            {
                throw new BI4SerializationException("ERROR_172", ex.Message4BI(), ex, fileName, "DynamicUdmSerializer.Serialize");
            }
            catch (DynamicInvokeException dex)
            {
                throw new BI4SerializationException("ERROR_172", dex.Message4BI(), dex, fileName, "DynamicUdmSerializer.Serialize");
            }
            catch (Exception ex)
            {
                throw new BI4SerializationException("ERROR_172", "File name: " + fileName + "\n" + ex.Message, ex, "DynamicUdmSerializer.Serialize", "");
            }

            // Reached only on success; every failure path throws, so callers never see false.
            return true;
        }

        /// <summary>
        /// Serialize given type using AMO library and Utils type dynamic method
        /// </summary> 
        /// <returns>Memory strem</returns>
        public static Stream Serialize(MajorObject analysisObject)
        {
            // Declared outside the try so the stream can be returned after the block.
            Stream result = null;
            try
            {
                result = new MemoryStream();

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;

                // XmlWriterSettings leaves CloseOutput false by default, so disposing the writer
                // flushes it but keeps the MemoryStream open for the caller.
                using (XmlWriter writer = XmlWriter.Create(result,settings))
                {
                    Utils.Serialize(writer, analysisObject, false);
                }
                // The writer leaves the position at the end of the written XML; rewinding lets a
                // reader start from the first byte.
                result.Position = 0;
            }
            catch (AssemblyLoadException ex)
            {
                throw new BI4SerializationException("ERROR_172", ex.Message4BI(), ex, "", "DynamicUdmSerializer.Serialize");
            }
            catch (DynamicInvokeException dex)
            {
                throw new BI4SerializationException("ERROR_172", dex.Message4BI(), dex, "", "DynamicUdmSerializer.Serialize");
            }
            catch (Exception ex)
            {
                throw new BI4SerializationException("ERROR_172", ex.Message, ex, "DynamicUdmSerializer.Serialize", "");
            }

            return result;
        }

        /// <summary>
        /// Deserialize given type using AMO library and Utils type dynamic method
        /// </summary> 
        /// <param name="fileStream">Stream to deserialize from</param>
        /// <returns>Object deserialized from serialized stream</returns>
        /// <exception cref="BI4SerializationException">
        /// if deserialization fails 
        /// </exception>
        public static T Deserialize<T>(Stream fileStream) where T :  MajorObject, new() 
        {
           // Declared dynamic so the result of Utils.Deserialize needs no cast; it is converted to
           // T at run time on return.
           dynamic result=null;
            try
            {
                if (fileStream != null)
                {
                    // The new() constraint lets an empty instance be built for Utils.Deserialize
                    // to fill.
                    result = new T();

                    // Setting Position requires a seekable stream; a non-seekable one throws, and
                    // that exception is wrapped as ERROR_173 below.
                    fileStream.Position = 0;
                    // Disposing the StreamReader also closes fileStream, so the caller cannot
                    // reuse its stream afterwards.
                    using (StreamReader stream = new StreamReader(fileStream, Encoding.UTF8))
                    {
                        stream.BaseStream.Position = 0;
                        using (var reader = XmlReader.Create(stream))
                        {
                            result = Utils.Deserialize(reader, result);
                        }
                    }
                    return result;
                }
                else throw new BI4SerializationException("ERROR_173", "", null, "Stream is empty or object type is not specified!", "DynamicUdmSerializer.Deserialize");

            }
            catch (AssemblyLoadException ex)
            {
                throw new BI4SerializationException("ERROR_173", ex.Message4BI(), ex, "", "DynamicUdmSerializer.Deserialize");
            }
            catch (DynamicInvokeException dex)
            {
                throw new BI4SerializationException("ERROR_173", dex.Message4BI() , dex, "", "DynamicUdmSerializer.Deserialize");
            }
            catch (Exception ex)
            {
                // Unlike the two catches above, this one passes the method name as the fourth
                // argument and an empty fifth.
                throw new BI4SerializationException("ERROR_173", ex.Message4BI(), ex, "DynamicUdmSerializer.Deserialize", "");
            }

        }

    }
}
