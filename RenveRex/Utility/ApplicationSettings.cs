/*
 * Holds the application's settings (translated table and column names, server and service names,
 * timeouts and wizard flags) as an XML-serializable object. A static Load and an instance Save
 * read and write one file through FileXmlSerializer. Both default to ConfigurationSettings.xml in
 * the current working directory, so a call without a path only finds a file saved from that same
 * directory. Translated tables come either from the file or from LoadTranslatedTables, which turns
 * one block of 'name=name' lines into a table with its columns. Validate reports whether the
 * column names and DBExecutionTime are acceptable.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using RenveRex.Utility.Serialization;
using System.Linq;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Utility
{
	[Serializable()]
	public class ApplicationSettings
	{
		/// <summary>
		/// Starts null. The getter creates an empty collection on first read, so TranslatedTables
		/// never returns null, even after the setter has been given null.
		/// </summary>
		private ObservableCollection<TranslatedTable> translatedTables = null;
		
		/// <summary>
		/// The Xml attributes set the element names in the saved file. Changing them means files
		/// written earlier no longer map onto these properties.
		/// </summary>
		[XmlArray("TranslatedTables")]
		[XmlArrayItem("TranslatedTable")]
		public ObservableCollection<TranslatedTable> TranslatedTables
		{
            get
            {
				if (translatedTables == null)
					translatedTables = new ObservableCollection<TranslatedTable>();
				
				return translatedTables;
			}
            set
            {
				translatedTables = value;
			}
		}

		private string roboticTestServer = "";
		
		[XmlElement("RoboticTestServer")]
		public string RoboticTestServer
		{
            get
            {
				return roboticTestServer;
			}
            set
            {
				roboticTestServer = value;
			}
		}

		/// <summary>
		/// Kept as a string. Validate accepts it only if it parses as an int of zero or more: "0"
		/// or "30" pass, while "", "-1" and "abc" fail.
		/// </summary>
		private string dbExecutionTime = "0";
		
		[XmlElement("DBExecutionTime")]
		public string DBExecutionTime
		{
            get
            {
				return dbExecutionTime;
			}
            set
            {
				dbExecutionTime = value;
			}
		}

		private bool useInstanceWizard = true;

		[XmlElement("UseInstanceWizard")]
		public bool UseInstanceWizard
		{
			get
			{
				return useInstanceWizard;
			}
			set
			{
				useInstanceWizard = value;
			}
		}

		private bool useWizardOnStartup = true;

		[XmlElement("UseWizardOnStartup")]
		public bool UseWizardOnStartup
		{
			get
			{
				return useWizardOnStartup;
			}
			set
			{
				useWizardOnStartup = value;
			}
		}

		private string _bi4ErrorMessageService = string.Empty;

		[XmlElement("BI4ErrorMessageService")]
		public string BI4ErrorMessageService
		{
			get { return _bi4ErrorMessageService; }
			set { _bi4ErrorMessageService = value; }
		}
        private string _bi4LicenseService = string.Empty;

        [XmlElement("BI4LicenseService")]
        public string BI4LicenseService
        {
            get { return _bi4LicenseService; }
            set { _bi4LicenseService = value; }
        }

        private int _SQLDWHTimeOut = 0;

        [XmlElement("SQLDWHTimeOut")]
        public int SQLDWHTimeOut
        {
            get { return _SQLDWHTimeOut; }
            set { _SQLDWHTimeOut = value; }
        }


        private int _metaDataServiceBatchSize = 40;

        [XmlElement("MetaDataServiceBatchSize")]
        public int MetaDataServiceBatchSize
        {
            get { return _metaDataServiceBatchSize; }
            set { _metaDataServiceBatchSize = value; }
        }

        /// <summary>
        /// Deserialization creates instances through this public parameterless constructor, so the
        /// field initializers above supply the values for elements a file lacks.
        /// </summary>
        public ApplicationSettings()
		{

		}
		
		/// <summary>
		/// Adds exactly one TranslatedTable per call. Entry 0 gives the table names and every later
		/// entry gives a column, each split at '='. An entry that does not yield exactly two parts
		/// is skipped: "Orders=Orders_T" sets the table, "Id=Key" adds a column, and "a=b=c" or
		/// "abc" is ignored. If entry 0 is skipped, or the collection is empty, the table is still
		/// added with null names.
		/// </summary>
		public void LoadTranslatedTables(System.Collections.Specialized.StringCollection tableCollection)
		{
			string[] tmpLine;

			TranslatedTable tmpTrannslatedData = new TranslatedTable();

			for (int x = 0; x < tableCollection.Count; x++)
			{
				tmpLine = tableCollection[x].Split('=');

				if (tmpLine.Count() == 2)
				{
					if (x == 0)
					{
						tmpTrannslatedData.OriginalTableName = tmpLine[0];
						tmpTrannslatedData.TranslatedTableName = tmpLine[1];
					}
					else
					{
						TranslatedColumn tmpTranslatedColumn = new TranslatedColumn();
						tmpTranslatedColumn.OrignalColumnName = tmpLine[0];
						tmpTranslatedColumn.TranslatedColumnName = tmpLine[1];
						tmpTrannslatedData.TranslatedColumns.Add(tmpTranslatedColumn);
					}
				}
			}

			TranslatedTables.Add(tmpTrannslatedData);
		}

		/// <summary>
		/// Returns false at the first column with an empty original or translated name, then for a
		/// DBExecutionTime that is empty, non-numeric or negative. Table names and the other
		/// settings are not checked.
		/// </summary>
		public bool Validate()
		{
			foreach (TranslatedTable translateTable in TranslatedTables)
			{
				foreach (TranslatedColumn translateColumn in translateTable.TranslatedColumns)
				{
					if ((translateColumn.OrignalColumnName == "") || (translateColumn.TranslatedColumnName == ""))
						return false;
				}
			}

			if (DBExecutionTime == "")
				return false;
			else
			{
				int dbExecutionResult;

				if (int.TryParse(DBExecutionTime, out dbExecutionResult))
					return dbExecutionResult >= 0;
				else
					return false;
			}
		}

		/// <summary>
		/// Unauthorized-access and unsupported-path errors are rewrapped as BI4Exception with an
		/// empty code. BI4SerializationException passes through unchanged, and any other exception
		/// leaves uncaught.
		/// </summary>
		public void Save(string path = "")
		{
			try
			{
				if (path.Equals(""))
					path = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "ConfigurationSettings.xml");

				FileXmlSerializer.Serialize(path, this, false);
			}
			catch (System.UnauthorizedAccessException e)
			{
				BI4Exception newE = new BI4Exception("", e.Message, e, "ApplicationSettings.Save");
				throw newE;
			}
			catch (System.NotSupportedException e)
			{
				BI4Exception newE = new BI4Exception("", e.Message, e, "ApplicationSettings.Save");
				throw newE;
			}
			catch (BI4SerializationException)
			{
				throw;
			}
		}

		/// <summary>
		/// Returns null, not a default instance, when the file does not exist, so callers have to
		/// handle a missing file. Every exception except BI4SerializationException is wrapped as
		/// BI4Exception with code ERROR_237. The catch-all comes last so the specific handlers
		/// above it still run.
		/// </summary>
		public static ApplicationSettings Load(string path = "")
		{
			ApplicationSettings coreConfiguration = null;

			try
			{
				if (path.Equals(""))
					path = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "ConfigurationSettings.xml");

				if (System.IO.File.Exists(path))
					coreConfiguration = FileXmlSerializer.Deserialize<ApplicationSettings>(path);

				return coreConfiguration;
			}
			catch (System.UnauthorizedAccessException e)
			{
				BI4Exception newE = new BI4Exception("ERROR_237", e.Message4BI(), e, "ApplicationSettings.Load");
				throw newE;
			}
			catch (System.NotSupportedException e)
			{
				BI4Exception newE = new BI4Exception("ERROR_237", e.Message4BI(), e, "ApplicationSettings.Load");
				throw newE;
			}
			catch (BI4SerializationException)
			{
				throw;
			}
			catch (System.Exception e)
			{
				BI4Exception newE = new BI4Exception("ERROR_237", e.Message4BI(), e, "ApplicationSettings.Load");
				throw newE;
			}
		}
	}
	
	[Serializable()]
	public class TranslatedTable
	{
		public TranslatedTable()
		{
			// Created here so LoadTranslatedTables can add columns to a fresh table without a null
			// check.
			TranslatedColumns = new ObservableCollection<TranslatedColumn>();
		}
		
		[XmlElement("TableID")]
		public int TableID { get; set; }
		
		[XmlElement("OriginalTableName")]
		public string OriginalTableName { get; set; }
		
		[XmlElement("TranslatedTableName")]
		public string TranslatedTableName { get; set; }
		
		[XmlArray("TranslatedColumns")]
		[XmlArrayItem("TranslatedColumn")]
        public ObservableCollection<TranslatedColumn> TranslatedColumns { get; set; }
	}

	[Serializable()]
	public class TranslatedColumn
	{
		[XmlElement("ColumnID")]
		public string ColumnID { get; set; }
		
		[XmlElement("OrignalColumnName")]
		public string OrignalColumnName { get; set; }
		
		[XmlElement("TranslatedColumnName")]
		public string TranslatedColumnName { get; set; }
	}
}
