/*
 * Holds an AX database data source: a DatabaseDataSource plus the language ids and AX languages
 * the source was read in. It can be built from a plain DatabaseDataSource by copying its
 * connection and table settings. It can be cloned by writing itself to an XML string and reading
 * that string back. Cloning failures are rethrown as DataSourceException carrying the server
 * instance and database name.
 */
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RenveRex.Model.AX
{

    [XmlRoot("axDataSource")]
    public class AXDatabaseDataSource : DatabaseDataSource
    {

        /// <summary>
        /// Takes over the base settings only; AllLanguageIDs starts as a new empty list and
        /// AXDataSourceLanguages stays null until set.
        /// </summary>
        public AXDatabaseDataSource(DatabaseDataSource ds)
        {
            this.Credentials = ds.Credentials;
            this.TableList = ds.TableList;
            this.TableListExt = ds.TableListExt;
            this.ServerInstanceName = ds.ServerInstanceName;
            this.DatabaseName = ds.DatabaseName;
            this.ServerVersion = ds.ServerVersion;
            this.Info = ds.Info;
            this.DataSourceVersion = ds.DataSourceVersion;
            this.UseAsianCharacters = ds.UseAsianCharacters;
            this.CodePage = ds.CodePage;
        }

        /// <summary>
        /// Language ids the AX database holds labels in, as the connector read them.
        /// </summary>
        public List<string> AllLanguageIDs { get; set; } = new List<string>();

        /// <summary>
        /// The AX languages of the source; those selected are the ones metadata is read in.
        /// </summary>
        public List<AXServerConnector.Model.Metadata.SLangDesc> AXDataSourceLanguages { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to build the object when Clone
        /// deserializes.
        /// </summary>
        public AXDatabaseDataSource()
            : base()
        { }

        public override DatabaseDataSource Clone()
        {
            try
            {
                // The XML round trip yields a separate object graph, and members the serializer
                // does not write come back with their default values.
                var itm = StringXmlSerializer.DeserializeFromString<AXDatabaseDataSource>(
                        StringXmlSerializer.SerializeToString<AXDatabaseDataSource>(this, null), null, false);
                return itm;
            }
            catch (BI4SerializationException e)
            {
                // Serialization errors keep their own code, while any other exception is reported
                // under ERROR_58.
                throw new DataSourceException(e.Code, e.Message4BI(), ServerInstanceName, DatabaseName, e, "AXDatabaseDataSource.Close");
            }
            catch (Exception ex)
            {
                var message = "Can not create clone object from itself\n!";
                throw new DataSourceException("ERROR_58", message + ex.Message4BI(), ServerInstanceName, DatabaseName, ex, "AXDatabaseDataSource.Close");
            }
        }
    }
}
