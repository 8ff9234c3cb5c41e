/*
 * Provides the shared base for deployable modules: it tracks selection, enabled state, display
 * color and the names of XML resources, and loads those resources through the imported resource
 * loader. Most loaders funnel through CreateObjectFromXml, which fetches a named resource from
 * ModuleNamespace, deserializes it as ObjectsXml and lets ModuleVersioning pick the element
 * matching a DataVersion. Overloads without an explicit version use the module's DataVersion
 * property, so it must be set first. The deployment flow drives the script getters, which filter
 * its warehouse or snapshot script lists and may swap in custom scripts. Translation options come
 * from a module resource or, failing that, from a localization file on disk, and failures are
 * logged through Logger and rethrown as ModuleCoreException.
 */
using RenveRex.Localization.LegacyModuleImpl;
using RenveRex.Model;
using RenveRex.Model.General.SetupDeploy;
using RenveRex.Model.Module;
using RenveRex.Model.Modules.Base;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Model.Modules.ProcessFlow;
using RenveRex.Model.Modules.Script;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.Modules.Translations;
using RenveRex.Module.Classes;
using RenveRex.Module.Classes.Base;
using RenveRex.Module.Classes.DWIndexes;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Resource;
using RenveRex.Utility.Serialization;
using RenveRex.Utility.Sql;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Windows.Media;
using System.Collections.Generic;


using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;
using RenveRex.Localization.Interface;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace RenveRex.Data.Module
{
    /// <summary>
    /// Base class for all type of modules
    /// </summary>
    public abstract partial class ModuleCore : ViewModelBase<ModuleCore>
    {
        #region Properties

        /// <summary>
        /// Backing store for DataVersion. Every loader called without an explicit version reads it,
        /// so it must be set before those calls.
        /// </summary>
        DataVersion dataVersion;

        /// <summary>
        /// Expiration date of the module. Module will be unusable if date is expired.
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Backing field for IsSelected; new modules start unselected.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Is module selected for deployment
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // Raises the change notification after storing the value, so bound views read the
                // new state.
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Backing field for IsEnabled; new modules start enabled.
        /// </summary>
        private bool _isEnabled = true;
        /// <summary>
        /// Is module enabled
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Namespace (BI4 NAV, BI4 AX, ...) where module XML files are located.
        /// </summary>
        public string ModuleNamespace { get; protected set; }
        /// <summary>
        /// Name of deployment flow description file
        /// </summary>
        public string DeploymentFile { get; set; }

        /// <summary>
        /// Name of process flow
        /// </summary>
        public string ProcessFile { get; protected set; }

        /// <summary>
        /// Name of analysis flow
        /// </summary>
        public string AnalysisFile { get; protected set; }

        /// <summary>
        /// Name of tabular analysis flow
        /// </summary>
        public string TabularAnalysisFile { get; protected set; }

        /// <summary>
        /// Defaults to empty, which makes GetTranslationOptions fall back to the localization file
        /// on disk instead of a module resource.
        /// </summary>
        private string _translationOptionsFile = string.Empty;
        /// <summary>
        /// Name of file that contains translation for options
        /// </summary>
        /// <value>
        /// The name of the file that contains translation strings for options.
        /// </value>
        public string TranslationOptionsFile
        {
            get
            {
                return _translationOptionsFile;
            }
            set
            {
                _translationOptionsFile = value;
            }
        }



        /// <summary>
        /// Module group name
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Defaults to white. Unlike IsSelected, the setter raises no change notification.
        /// </summary>
        private Color _color = Colors.White;
        /// <summary>
        /// Module spectrum color
        /// </summary>
        public virtual Color ModuleColor
        {
            get { return _color; }
            set
            { 
                _color = value;
            }
        }

        /// <summary>
        /// Gets the priority. Modules with lower priority will be deployed first!
        /// DO NOT CHANGE!!! THIS WILL BREAK EVERYTHING!!!!
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        int _priority = 0;
        /// <summary>
        /// The base always reports 0. Subclasses change the ordering by overriding this getter; the
        /// field has no setter.
        /// </summary>
        public virtual int Priority { get { return _priority; } }

        /// <summary>
        /// returns some ID from module that will be asigned to DatabaseProcessingOptions.xml
        /// </summary>
        /// <value>
        /// The analytical object identifier.
        /// </value>
        public virtual string AnalyticalObjectId { get { return null; } }
        #endregion


        #region Imports
        /// <summary>
        /// Reference to the localizationManager service
        /// </summary>
        [Import("FileSystem", typeof(IAnalyticalLocalizationManager))]
        public IAnalyticalLocalizationManager LocalizationManager { get; set; }

        /// <summary>
        ///  Reference to the RenveRex resource loader service.
        /// </summary>
        /// <value>The bi4Res loader.</value>
        [Import("BI4ResourceLoader", typeof(IBI4ResourceLoader))]
        public IBI4ResourceLoader BI4ResLoader { get; set; }


        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>
        /// The logger.
        /// </value>
        [Import(typeof(ILoggerService))]
        public ILoggerService Logger { get; set; } 
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleCore"/> class.
        /// </summary>
        public ModuleCore()
        {
        }


        /// <summary>
        /// Gets the xml scripts.
        /// </summary>
        /// <param name="scriptName">Name of the script.</param>
        /// <param name="replaceWith">The replace with.</param>
        /// <returns></returns>
        protected ScriptObject GetXmlScripts(string scriptName, string replaceWith = "")
        {
            // Loads the script with the module's own DataVersion and, unlike the overload below,
            // leaves BI4ScriptName unset.
            var ret = CreateObjectFromXml<ScriptObject>(ModuleNamespace, scriptName, "", DataVersion);
            // A resource whose Script is null, empty or whitespace counts as missing, so callers
            // get null rather than an empty script.
            if (ret != null && !string.IsNullOrWhiteSpace(ret.Script)) return ret;

            return null;
        }

        /// <summary>
        /// Gets the xml scripts.
        /// </summary>
        /// <param name="scriptName">Name of the script.</param>
        /// <returns></returns>
        protected ScriptObject GetXmlScripts(string scriptName, DataVersion dataVersion)
        {
            var ret = CreateObjectFromXml<ScriptObject>(ModuleNamespace, scriptName, "", dataVersion);
            // Records the requested resource name in BI4ScriptName before returning; blank scripts
            // still yield null.
            if (ret != null && !string.IsNullOrWhiteSpace(ret.Script)) { ret.BI4ScriptName = scriptName; return ret; }

            return null;
        }

        /// <summary>
        /// Gets the deployment flow data for this module.
        /// </summary>
        public DeploymentFlowObject GetDeploymentFlow(DataVersion dv)
        {
            // An empty DeploymentFile means the module has no deployment flow, and callers then
            // get null.
            if (DeploymentFile != "")
            {
                return CreateObjectFromXml<DeploymentFlowObject>(ModuleNamespace, DeploymentFile, "", dv);
            }

            return null;
        }

        /// <summary>
        /// Gets the deployment flow data for this module.
        /// </summary>
        public DeploymentFlowObject GetDeploymentFlow()
        {
            if (DeploymentFile != "")
            {
                // Same as the overload above, but the flow element is chosen by the module's
                // DataVersion property.
                return CreateObjectFromXml<DeploymentFlowObject>(ModuleNamespace, DeploymentFile, "", DataVersion);
            }

            return null;
        }

        /// <summary>
        /// Gets the process flow data for this module.
        /// </summary>
        public ProcessFlow GetProcessFlow(DataVersion localDataVersion = null)
        {
            DataVersion tmpDataVersion = null;
            // With no version passed, falls back to the module's DataVersion.
            if (localDataVersion.IsNull()) tmpDataVersion = DataVersion;
            else tmpDataVersion = localDataVersion;

            // An empty ProcessFile means no process flow, and null is returned.
            if (ProcessFile != "")
                return CreateObjectFromXml<ProcessFlow>(ModuleNamespace, ProcessFile, "", tmpDataVersion);

            return null;
        }

        /// <summary>
        /// Gets Module tables definition from xml resource.
        /// </summary>
        public virtual TablesColumns GetModuleTables()
        {
            // Reads the fixed resource name TablesColumns.xml from the module's own namespace;
            // subclasses may override.
            return CreateObjectFromXml<TablesColumns>(ModuleNamespace, "TablesColumns.xml", "", DataVersion);
        }

        /// <summary>
        /// Gets the warehouse indexes the module defines in its DWIndexes.xml resource; null when
        /// it defines none.
        /// </summary>
        public List<DWIndexObject> GetModuleIndexes()
        {
            string xmlSource = BI4ResLoader.LoadXmlStringResource("DWIndexes.xml", this.GetType(), ModuleNamespace);
            // A missing or empty resource yields null rather than an empty list.
            if (string.IsNullOrEmpty(xmlSource)) return null;
            // The XmlRootAttribute maps the resource's DWIndexes root element onto
            // List<DWIndexObject>. ModuleVersioning is not involved, so the list is not filtered
            // by data version.
            using (var reader = new StringReader(xmlSource))
                return (List<DWIndexObject>)new XmlSerializer(typeof(List<DWIndexObject>), new XmlRootAttribute("DWIndexes")).Deserialize(reader);
        }

        /// <summary>
        /// Loads the element of a module resource that fits the data version, or null when the
        /// namespace has no such resource or no element fits. Callers pass an empty replaceWith.
        /// </summary>
        public T CreateObjectFromXml<T>(string moduleNamespace, string fileName, string replaceWith, DataVersion dataVersion) where T : ObjectXml
        {
            // Looks the file up by name within moduleNamespace, passing this instance's runtime
            // type to the loader.
            string xmlSource = BI4ResLoader.LoadXmlStringResource(fileName, this.GetType(), moduleNamespace);
            if (string.IsNullOrEmpty(xmlSource)) return null;
            // Every module resource is read as an ObjectsXml container of versioned elements.
            ObjectsXml xml = StringXmlSerializer.DeserializeFromString<ObjectsXml>(xmlSource, null, false);
            // ModuleVersioning picks the element for dataVersion. The as cast turns an element of
            // another type into null instead of an exception.
            return xml == null ? null : new ModuleVersioning(xml, dataVersion).GetModuleDataByVersion() as T;
        }

        /// <summary>
        /// Gets the element. Element can be serilized only as analytical element
        /// </summary>
        /// <param name="objectName">Name of the element.</param>
        /// <returns></returns>
        protected ObjectXml GetAnalyticalElement(string objectName)
        {
            // Declared before the try so the catch blocks can put the namespace-qualified name
            // into the logged message.
            string objName = string.Empty;
            ObjectXml obj = null;

            try
            {
                // Used only in the logged error message.
                objName = ModuleNamespace + objectName;
                string xmlSource = BI4ResLoader.LoadXmlStringResource(objectName, this.GetType(), ModuleNamespace);
                if (string.IsNullOrEmpty(xmlSource))
                {
                    //No resource in this namespace. Return...
                    return null;
                }
                ObjectsXml xml = StringXmlSerializer.DeserializeFromString<ObjectsXml>(xmlSource, null, false);
                // Unlike CreateObjectFromXml, the selected element is returned without a type
                // cast.
                if (xml != null)
                {
                    ModuleVersioning mv = new ModuleVersioning(xml, DataVersion);
                    obj = mv.GetModuleDataByVersion();
                }
            }
            catch (ResourceLoaderException ex)
            {
                obj = null;

                //Prepare message
                var logMsg = Logger.LogErrorWithParams("ERROR_38", objName);
                // Logs ERROR_38 first and wraps the original exception, so the caller gets the
                // logged text followed by the inner message.
                throw new ModuleCoreException("ERROR_156", logMsg.MainMessage + "\n" + ex.Message4BI(), ex, objectName, "ModuleCore.GetElement");
            }
            catch (System.InvalidOperationException ex)
            {
                //Can not deserialize module data from XML.
                obj = null;

                //Prepare message
                var logMsg = Logger.LogErrorWithParams("ERROR_38", objName);
                // Reached when the XML cannot be deserialized; handled exactly like a loader
                // failure.
                throw new ModuleCoreException("ERROR_156", logMsg.MainMessage + "\n" + ex.Message4BI(), ex, objectName, "ModuleCore.GetElement");
            }
            catch (Exception ex)
            {
                obj = null;

                //Prepare message
                var logMsg = Logger.LogErrorWithParams("ERROR_38", objName);
                // Any other failure inside the try also ends as ERROR_156, so callers see one
                // exception type from this method.
                throw new ModuleCoreException("ERROR_156", logMsg.MainMessage + "\n" + ex.Message4BI(), ex, objectName, "ModuleCore.GetElement");
            }
            // Also null when deserialization yields no container.
            return obj;



        }

        /// <summary>
        /// Loads the analytical object from resource in current namespace.
        /// </summary>
        /// <param name="analyticalObjectName">Name of the analytical object.</param>
        /// <param name="translateNeeded">if set to <c>true</c> [translate needed].</param>
        /// <returns></returns>
        protected virtual ProcessableMajorObject LoadAnalyticalObject(string analyticalObjectName, bool translateNeeded, string langCode = "1033")
        {
            // Base implementation returns null. GetModuleAnalyticalDataSourceViewTables reads the
            // ID of whatever an override returns.
            return null;
        }

        /// <summary>
        /// Loads the tabular analytical object from resource in current namespace.
        /// </summary>
        /// <returns></returns>
        public virtual NamedMetadataObject LoadTabularAnalyticalObject()
        {
            // Base implementation returns null; only subclasses supply a tabular model object.
            return null;
        }


        /// <summary>
        /// Converts module resource name to Module resource.
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns></returns>
        public static BitmapImage GetBitmapImage(string resourceName)
        {
            BitmapImage bitmap = null;


            //Workaround
            if (resourceName == "")
            {
                // An empty name gets the default module icon from the RenveRexNAV assembly.
                bitmap = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/Metro/modules_smoll-01.png", UriKind.RelativeOrAbsolute));
                // Freezing makes the bitmap immutable, so WPF can share it across threads.
                bitmap.Freeze();
                return bitmap;
            }


            // Any other name is resolved relative to the Assets folder of the same assembly. For
            // example, Metro/x.png becomes .../component/Assets/Metro/x.png.
            bitmap = new BitmapImage(new Uri(string.Format("pack://application:,,,/RenveRexNAV;component/Assets/{0}", resourceName), UriKind.RelativeOrAbsolute));
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// Gets the translation options.
        /// </summary>
        /// <returns></returns>
        public virtual TranslationOptions GetTranslationOptions(int languageID)
        {
            // When a module resource is named, it takes precedence and is versioned by
            // DataVersion. languageID is only used by the disk fallback.
            if (!string.IsNullOrEmpty(TranslationOptionsFile))
                return CreateObjectFromXml<TranslationOptions>(ModuleNamespace, TranslationOptionsFile, "", DataVersion);
            else
            {
                return getTranslationOtions(languageID);
            }
        }

        /// <summary>
        /// Builds a query that returns one exec dbo.DropObject statement for each procedure,
        /// function, base table or view in the given schema whose bracketed name is not in
        /// tableList. The type code passed to DropObject follows the branch: P for procedures, F
        /// for functions, T for tables, V for views.
        /// </summary>
        private string GetKeepDwhSql(string schema, string tableList)
        {
            StringBuilder sbSelect = new StringBuilder();
            sbSelect.AppendLine("SELECT SQLEXEC FROM(");
            // Each SQLEXEC value ends in CR LF so that concatenated rows land on separate lines.
            // For example, schema Fact and procedure Load give exec dbo.DropObject
            // 'Fact.[Load]','P'.
            sbSelect.AppendLine("SELECT 'exec dbo.DropObject ''' + SPECIFIC_SCHEMA + '.' + QUOTENAME(SPECIFIC_NAME) + ''',''P''' + CHAR(13) + CHAR(10)  AS SQLEXEC");
            sbSelect.AppendLine(", SPECIFIC_SCHEMA AS TABLESCHEMA");
            sbSelect.AppendLine(", QUOTENAME(SPECIFIC_NAME) AS TABLENAME");
            sbSelect.AppendLine("FROM INFORMATION_SCHEMA.ROUTINES");
            sbSelect.AppendLine("WHERE ROUTINE_TYPE = 'PROCEDURE'");
            // Procedures and functions in dbo never appear, even when schema is dbo. Tables and
            // views have no such exclusion.
            sbSelect.AppendLine("AND SPECIFIC_SCHEMA <> 'dbo'");
            sbSelect.AppendLine("UNION ALL");
            sbSelect.AppendLine("SELECT 'exec dbo.DropObject ''' + SPECIFIC_SCHEMA + '.' + QUOTENAME(SPECIFIC_NAME) + ''',''F''' + CHAR(13) + CHAR(10)");
            sbSelect.AppendLine(", SPECIFIC_SCHEMA AS TABLESCHEMA");
            sbSelect.AppendLine(", QUOTENAME(SPECIFIC_NAME) AS TABLENAME");
            sbSelect.AppendLine("FROM INFORMATION_SCHEMA.ROUTINES");
            sbSelect.AppendLine("WHERE ROUTINE_TYPE = 'FUNCTION'");
            sbSelect.AppendLine("AND SPECIFIC_SCHEMA <> 'dbo'");
            sbSelect.AppendLine("UNION ALL");
            sbSelect.AppendLine("SELECT 'exec dbo.DropObject ''' + TABLE_SCHEMA + '.' + QUOTENAME(TABLE_NAME) + ''',''T''' + CHAR(13) + CHAR(10)");
            sbSelect.AppendLine(", TABLE_SCHEMA AS TABLESCHEMA");
            sbSelect.AppendLine(", QUOTENAME(TABLE_NAME) AS TABLENAME");
            sbSelect.AppendLine("FROM INFORMATION_SCHEMA.TABLES");
            sbSelect.AppendLine("WHERE TABLE_TYPE = 'BASE TABLE'");
            sbSelect.AppendLine("UNION ALL");
            sbSelect.AppendLine("SELECT 'exec dbo.DropObject ''' + TABLE_SCHEMA + '.' + QUOTENAME(TABLE_NAME) + ''',''V''' + CHAR(13) + CHAR(10)");
            sbSelect.AppendLine(", TABLE_SCHEMA AS TABLESCHEMA");
            sbSelect.AppendLine(", QUOTENAME(TABLE_NAME) AS TABLENAME");
            sbSelect.AppendLine("FROM INFORMATION_SCHEMA.TABLES");
            sbSelect.AppendLine("WHERE TABLE_TYPE = 'VIEW'");
            // The derived table lets all four branches share the schema and name filter below.
            sbSelect.AppendLine(") a");

            // Single quotes in schema are doubled so it stays one string literal, and null becomes
            // an empty schema. tableList is inserted verbatim. It must already be a
            // comma-separated list of quoted, bracketed names such as '[Sales]','[Items]', because
            // TABLENAME holds QUOTENAME output.
            sbSelect.AppendLine("WHERE a.TABLESCHEMA = '" + (schema ?? string.Empty).Replace("'", "''") + "' and a.TABLENAME NOT IN(" + tableList + ")");

            return sbSelect.ToString();
        }

        /// <summary>
        /// Runs one non-query batch on a fresh connection. The using block closes the connection
        /// even when the command throws.
        /// </summary>
        private void ExecuteSql(string connectionString, string s)
        {
            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                myConnection.Open();
                SqlCommand oCmd = new SqlCommand(s, myConnection);
                oCmd.ExecuteNonQuery();
                myConnection.Close();
            }
        }


        /// <summary>
        /// Gets the module execution scripts at data warehouse. If Module is default standard module (no new fields or companies added for example). If any modification is done (module fields added,removed etc.) default scripts (from resources) will be replaced with newly generated scripts. Scripts are exact appearance as in Resources folder of module folder.
        /// </summary>
        public List<ScriptObject> GetModuleExecutionScripts(bool overwriteStandardObjects, RalreTo instance, List<SqlCustomScriptFile> customStandardScripts = null)
        {
            // Scripts from all data sources accumulate in this one list, first in data source
            // order and then in deployment flow order.
            var ret = new List<ScriptObject>();

            //used to check what is bad file name..

            string fileProblem = string.Empty;

            try
            {
                foreach (var dataSource in instance.DataSources)
                {

                    // Each data source gets its own version built from its data source version and
                    // the instance's RenveRex version, so scripts are collected once per data
                    // source and appended to the same list.
                    DataVersion dv = new DataVersion();
                    dv.DataSourceVersion = dataSource.DataSourceVersion;
                    dv.RenveRexVersion = instance.DataVersion.RenveRexVersion;
                    // This local shadows the DeploymentFile property. A freshly deserialized flow
                    // is loaded for each data source, so removals below do not carry over to the
                    // next one.
                    var DeploymentFile = GetDeploymentFlow(dv);

                    // When the warehouse is kept, create-table scripts for the schemas or tables
                    // selected to keep are dropped from this flow, so they are not returned.
                    var keepDwh = instance.DeployConfiguration.DWH.Keep;

                    if (keepDwh && DeploymentFile != null)
                    {
                        //GetFact Scripts
                        bool keepDwhFact = instance.DeployConfiguration.DWH.DBSchemas.Exists(l => l.IsSelected && l.Schema.ToUpper() == "FACT");
                        var dwhSchemasSelected = instance.DeployConfiguration.DWH.DBSchemas.Where(l => l.IsSelected).ToList();
                        var dwhTablesSelected = instance.DeployConfiguration.DWH.DBTables.Where(l => l.IsSelected).ToList();
                        var scriptsToRemove = new List<ScriptType>();
                        // Only scripts whose names start with FACT.CREATETABLE,
                        // case-insensitively, are candidates. They are gathered into a separate
                        // list, so the flow list can be changed afterwards.
                        var CreateTables = new List<ScriptType>(DeploymentFile.DeploymentFlow.DeployDwhObjects.Where(l => l.ScriptName.ToUpper().StartsWith("FACT.CREATETABLE")).ToList());
                        // Every candidate name begins with FACT., and FACT must be selected to get
                        // here. Each candidate therefore passes the schema check below, so
                        // selecting the FACT schema drops all fact create-table scripts. For
                        // example, Fact.CreateTableSales.xml becomes FACT.SALES, which starts with
                        // FACT.
                        if (keepDwhFact)
                        {
                            foreach (var ct in CreateTables)
                            {
                                //get objectname
                                string objectName = ct.ScriptName;
                                // Only the upper-cased extension is stripped, because the name was
                                // upper-cased first.
                                objectName = objectName.ToUpper().Replace(".xml".ToUpper(), "");
                                //scripts to remove
                                bool fact = objectName.ToUpper().StartsWith("FACT.CREATETABLE");
                                if (fact)
                                {
                                    objectName = objectName.Replace("CREATETABLE", "");
                                    if (dwhSchemasSelected.Exists(l => objectName.ToUpper().StartsWith(l.Schema.ToUpper())))
                                    {
                                        scriptsToRemove.Add(ct);
                                    }
                                }
                            }
                        }
                        //GetDB DWH Scripts
                        if (dwhTablesSelected != null && dwhTablesSelected.Count > 0 && CreateTables.Count > 0)
                        {
                            // Table-level keep: a script is dropped when its reduced name equals a
                            // selected table's Schema.Name in upper case. For example,
                            // Fact.CreateTableSales.xml reduces to FACT.SALES and matches table
                            // Sales in schema Fact.
                            foreach (var ct in CreateTables)
                            {
                                //get objectname
                                string objectName = ct.ScriptName;
                                objectName = objectName.ToUpper().Replace(".xml".ToUpper(), "").Replace("CREATETABLE", "");
                                if (dwhTablesSelected.Exists(l => l.Schema.ToUpper() + "." + l.Name.ToUpper() == objectName.ToUpper()))
                                {
                                    scriptsToRemove.Add(ct);
                                }
                            }
                        }

                        // Removal happens after both passes. A script queued twice is removed
                        // once, since List.Remove on an absent item just returns false.
                        foreach (var ds in scriptsToRemove)
                        {
                            DeploymentFile.DeploymentFlow.DeployDwhObjects.Remove(ds);
                        }
                    }


                    if (DeploymentFile != null)
                    {
                        DeploymentFile.DeploymentFlow.DeployDwhObjects.ForEach(sqlScriptName =>
                        {
                            // Remembers the script being processed so the catch block can name it
                            // in the error message.
                            fileProblem = sqlScriptName.ScriptName;

                            // Custom scripts apply only when overwriting is requested and some
                            // exist; otherwise each script comes straight from the module
                            // resource.
                            if (customStandardScripts != null && customStandardScripts.Count > 0 && overwriteStandardObjects)
                            {
                                var tempSqlScriptName = sqlScriptName.ScriptName.Replace(".xml", "");

                                // Names are compared after AddBracketsToProcedureName and
                                // upper-casing, so case differences never prevent a match. The
                                // first matching custom script wins.
                                var script = customStandardScripts.FirstOrDefault(sk => sk.Name.AddBracketsToProcedureName().ToUpper() == tempSqlScriptName.AddBracketsToProcedureName().ToUpper());
                                if (!script.IsNull())
                                {
                                    // override own script by standard script
                                    var originalScript = GetXmlScripts(sqlScriptName.ScriptName, dv);
                                    // For a TruncateTable custom script, the module's own script
                                    // is kept and placed first, followed by the custom one.
                                    if (script.Type == SqlStatementType.TruncateTable)
                                    {
                                        ret.Add(originalScript);
                                    }
                                    ScriptObject so = new ScriptObject()
                                    {
                                        Script = script.FullScript
                                    };
                                    // Attributes come from the module's own script, while Script
                                    // holds the custom text.
                                    so.CopyAttributes(originalScript);
                                    ret.Add(so);
                                    // Marks the custom script as used. Unlike the snapshot
                                    // variant, it stays in the caller's list and can match again
                                    // for the next data source.
                                    script.IsStdOverride = true;
                                }
                                else
                                {
                                    // Null is added when the resource has no script text.
                                    ret.Add(GetXmlScripts(sqlScriptName.ScriptName, dv));
                                }
                            }
                            else ret.Add(GetXmlScripts(sqlScriptName.ScriptName, dv));
                        });
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                // A failure in any data source aborts the whole collection; no partial list is
                // returned.
                var logMsg = Logger.LogErrorWithParams("ERROR_41", ModuleNamespace);
                // Prefixes the last script name reached, which is empty if the failure came before
                // any script.
                logMsg.MainMessage = "File problem: "+fileProblem +"\\n" +logMsg.MainMessage;
                throw new ModuleCoreException("ERROR_158", logMsg.MainMessage + "\n" + ex.Message4BI(), ex, ModuleNamespace, "ModuleCore.GetModuleExecutionScripts");
            }
        }

        /// <summary>
        /// fetch all DWH scripts in the form of  ScriptObject
        /// </summary>
        /// <param name="scriptType">Script type</param>
        /// <param name="dataVersion">Data version (ERP and BI4 ver)</param>
        /// <returns>Return list of script objects</returns>
        public List<ScriptObject> GetModuleExecutionScriptObjects(ModuleScriptType scriptType, DataVersion dataVersion)
        {
            try
            {
                // The module's DataVersion picks the flow, while the scripts below load with the
                // dataVersion argument.
                var DeploymentFile = GetDeploymentFlow();
                var ret = new List<ScriptObject>();
                // Entries are removed in place from this freshly loaded flow, so each call starts
                // again from the resource.
                if (DeploymentFile != null)
                {
                    int i;
                    // Walks backwards so that removing an entry does not shift the entries still
                    // to be visited.
                    for (i = (DeploymentFile.DeploymentFlow.DeployDwhObjects.Count - 1); i >= 0; i--)
                    {
                        var e = DeploymentFile.DeploymentFlow.DeployDwhObjects[i];
                        // Any name containing help, temp or stage anywhere, case-insensitively, is
                        // dropped; for example, dim.loadstagecustomer.xml.
                        if (Regex.IsMatch(e.ScriptName.ToLower(), "help"))
                            DeploymentFile.DeploymentFlow.DeployDwhObjects.Remove(e);
                        else if (Regex.IsMatch(e.ScriptName.ToLower(), "temp"))
                            DeploymentFile.DeploymentFlow.DeployDwhObjects.Remove(e);
                        else if (Regex.IsMatch(e.ScriptName.ToLower(), "stage"))
                            DeploymentFile.DeploymentFlow.DeployDwhObjects.Remove(e);
                    }
                    DeploymentFile.DeploymentFlow.DeployDwhObjects.ForEach(sqlScriptName =>
                    {
                        var t = sqlScriptName.ScriptName.ToLowerInvariant();
                        // For Table, a name qualifies only when it is dim.createtable (dim
                        // optionally bracketed) followed by the AnalyticalObjectId, or for a
                        // DimensionModule its Name, with spaces removed and lower-cased. For
                        // example, Name Sales Person matches dim.createtablesalesperson.xml.
                        bool add;
                        // View keeps names ending in view.xml or view].xml. Load keeps names
                        // starting with dim, optionally bracketed, then any character, then load.
                        // Unescaped dots in these patterns match any character.
                        if ((scriptType == ModuleScriptType.View && Regex.IsMatch(t, "view]?.xml$")) ||
                            (scriptType == ModuleScriptType.Load && Regex.IsMatch(t, @"^(\[?dim]?.\[?load)")))
                            add = true;
                        else if (scriptType == ModuleScriptType.Table)
                            add = Regex.IsMatch(t, @"^\[?dim]?.createtable" + ((AnalyticalObjectId != null) ? AnalyticalObjectId.Replace(" ", "").ToLowerInvariant() : string.Empty) + ".xml$") || Regex.IsMatch(t, @"^\[?dim]?.createtable" + ((this.GetType().IsSubclassOf(typeof(DimensionModule)) && ((DimensionModule)this).Name != null) ? ((DimensionModule)this).Name.Replace(" ", "").ToLowerInvariant() : string.Empty) + ".xml$");
                        else
                            add = false;
                        // Types other than View, Load and Table, including All, add nothing, so
                        // such a call returns an empty list.
                        if (!add)
                            return;
                        // A null entry is added when the resource has no script text.
                        var ss = GetXmlScripts(sqlScriptName.ScriptName, dataVersion);
                        ret.Add(ss);
                    });
                }
                return ret;
            }
            catch (Exception ex)
            {
                var logMsg = Logger.LogErrorWithParams("ERROR_41", ModuleNamespace);
                throw new ModuleCoreException("ERROR_158", logMsg.MainMessage + "\n" + ex.Message4BI(), ex, ModuleNamespace, "ModuleCore.GetModuleExecutionScript");
            }
        }

        /// <summary>
        /// Gets the module execution scripts at data warehouse.
        /// </summary>
        public List<string> GetModuleExecutionScripts2(ModuleScriptType scriptType = ModuleScriptType.All, string wizardDimName = "")
        {
            try
            {
                // The module's DataVersion picks both the flow and each script.
                var DeploymentFile = GetDeploymentFlow();
                var ret = new List<string>();
                // This filtering only runs when a deployment file was found.
                if (wizardDimName != "" && DeploymentFile != null)
                {
                    // The index only advances when an entry is kept, because a removal shifts the
                    // next entry into slot i.
                    int i = 0;
                    while (i < DeploymentFile.DeploymentFlow.DeployDwhObjects.Count)
                    {
                        var e = DeploymentFile.DeploymentFlow.DeployDwhObjects[i];
                        // With a wizard dimension name, help and temp scripts are dropped. So is
                        // any script whose lower-cased name does not contain wizardDimName, read
                        // as a regular expression.
                        if (Regex.IsMatch(e.ScriptName.ToLower(), "help"))
                            DeploymentFile.DeploymentFlow.DeployDwhObjects.Remove(e);
                        else if (Regex.IsMatch(e.ScriptName.ToLower(), "temp"))
                            DeploymentFile.DeploymentFlow.DeployDwhObjects.Remove(e);
                        else if (!Regex.IsMatch(e.ScriptName.ToLower(), wizardDimName.ToLower()))
                            DeploymentFile.DeploymentFlow.DeployDwhObjects.Remove(e);
                        else
                            i++;
                    }
                }
                if (DeploymentFile != null)
                {
                    DeploymentFile.DeploymentFlow.DeployDwhObjects.ForEach(sqlScriptName =>
                    {
                        // These filters are case-sensitive, unlike
                        // GetModuleExecutionScriptObjects. View needs View.xml or View].xml at the
                        // end, Load needs dim then Load, and Table needs dim then CreateTable at
                        // the start.
                        if (scriptType != ModuleScriptType.All)
                        {
                            if (scriptType == ModuleScriptType.View && Regex.IsMatch(sqlScriptName.ScriptName, "View]?.xml$"))
                            {
                                ret.Add(GetXmlScripts(sqlScriptName.ScriptName).Script);
                            }

                            if (scriptType == ModuleScriptType.Load && Regex.IsMatch(sqlScriptName.ScriptName, @"^(\[?dim]?.\[?Load)"))
                            {
                                ret.Add(GetXmlScripts(sqlScriptName.ScriptName).Script);
                            }

                            if (scriptType == ModuleScriptType.Table && Regex.IsMatch(sqlScriptName.ScriptName, @"^\[?dim]?.CreateTable"))
                            {
                                ret.Add(GetXmlScripts(sqlScriptName.ScriptName).Script);
                            }
                            // This return ends only the current lambda call; the flow's next
                            // script is still visited.
                            return;
                        }

                        // With All, the text of every remaining script is returned in flow order.
                        ret.Add(GetXmlScripts(sqlScriptName.ScriptName).Script);
                    });
                }
                return ret;
            }
            catch (Exception ex)
            {
                var logMsg = Logger.LogErrorWithParams("ERROR_41", ModuleNamespace);
                throw new ModuleCoreException("ERROR_158", logMsg.MainMessage + "\n" + ex.Message4BI(), ex, ModuleNamespace, "ModuleCore.GetModuleExecutionScripts");
            }
        }

        /// <summary>
        /// Gets the module snapshot execution scripts.
        /// </summary>
        public List<ScriptObject> GetModuleSnapshotExecutionScripts(bool overwriteStandardObjects, List<SqlCustomScriptFile> customStandardScripts = null)
        {
            try
            {
                var DeploymentFile = GetDeploymentFlow();

                var ret = new List<ScriptObject>();

                if (DeploymentFile != null)
                {
                    // Only the snapshot list of the flow is used, selected by the module's
                    // DataVersion.
                    DeploymentFile.DeploymentFlow.DeploySnapshotObjects.ForEach(sqlScriptName =>
                    {
                        if (customStandardScripts != null && customStandardScripts.Count > 0 && overwriteStandardObjects)
                        {
                            var tempSqlScriptName = sqlScriptName.ScriptName.Replace(".xml", "");

                            // Here the last matching custom script wins.
                            var script = customStandardScripts.LastOrDefault(sk => sk.Name.AddBracketsToProcedureName().ToUpper().Equals(tempSqlScriptName.AddBracketsToProcedureName().ToUpper()));
                            if (!script.IsNull())
                            {
                                // override own script by standard script
                                var originalScript = GetXmlScripts(sqlScriptName.ScriptName);
                                if (script.Type == SqlStatementType.TruncateTable)
                                {
                                    ret.Add(originalScript);
                                }
                                ScriptObject so = new ScriptObject()
                                {
                                    Script = script.FullScript
                                };
                                so.CopyAttributes(originalScript);
                                ret.Add(so);
                                // Removes the used entry from the caller's list. The caller sees
                                // it gone afterwards, and each custom entry overrides at most one
                                // snapshot script.
                                customStandardScripts.Remove(script);

                            }
                            else
                            {
                                ret.Add(GetXmlScripts(sqlScriptName.ScriptName));
                            }
                        }
                        else ret.Add(GetXmlScripts(sqlScriptName.ScriptName));
                    });
                }
                return ret;
            }
            catch (Exception ex)
            {
                var logMsg = Logger.LogErrorWithParams("ERROR_40", ModuleNamespace);
                throw new ModuleCoreException("ERROR_157", logMsg.MainMessage + "\n" + ex.Message4BI(), ex, ModuleNamespace, "ModuleCore.GetModuleSnapshotExecutionScripts");
            }
        }


        /// <summary>
        /// Gets the module data source view tables. This method returns all ADW/WebData tables and datasource view xml that is presented in process manager.
        /// </summary>
        public AnalyticalModule GetModuleAnalyticalDataSourceViewTables(string langCode, bool translateNeeded, bool writeLog = true)
        {
            var deployObject = string.Empty;
            AnalyticalModule analMod = null;
            try
            {
                var DeploymentFile = GetDeploymentFlow();
                // Without a deployment flow, the result is null and DatabaseID stays unchanged.
                if (!DeploymentFile.IsNull())
                {
                    var analModObj = DeploymentFile.DeploymentFlow.DeployUdm;
                    deployObject = analModObj.DeployObject;
                    // An empty DeployObject also yields null.
                    if (!(string.IsNullOrEmpty(deployObject)))
                    {
                        if (writeLog) Logger.LogInfo("INFO_82", analModObj.DeployObject);
                        analMod = new AnalyticalModule();
                        // Copies only the script names of the data source view tables, keeping
                        // their order.
                        analModObj.DswTables.Select(l => l.ScriptName).ToList().ForEach(dswTab =>
                        {
                            analMod.AnalyticalDsvTableName.Add(dswTab);
                        });
                        // LoadAnalyticalObject is virtual and returns null in this class, so
                        // subclasses supply the object.
                        analMod.AnalyticalObject = LoadAnalyticalObject(analModObj.DeployObject, translateNeeded, langCode);
                    }
                    // DatabaseID takes the analytical object's ID. Any failure in these steps,
                    // including a null object, surfaces as ERROR_37 below.
                    if (analMod != null) DatabaseID = analMod.AnalyticalObject.ID;
                }
            }
            catch (ArgumentNullException ex)
            {
                analMod = null;
                // All three handlers build the same ERROR_37 message and keep the deploy object
                // name for context.
                throw new ModuleCoreException("ERROR_37", "Can not dynamically load module data from xml! Package might not be composed correctly!\n" + ex.Message4BI(), ex, deployObject, "ModuleCore.GetModuleAnalyticalDataSourceViewTables");
            }
            catch (XmlSerializationException ex)
            {
                analMod = null;
                throw new ModuleCoreException("ERROR_37", "Can not dynamically load module data from xml! Package might not be composed correctly!\n" + ex.Message4BI(), ex, deployObject, "ModuleCore.GetModuleAnalyticalDataSourceViewTables");
            }
            catch (Exception ex)
            {
                analMod = null;
                throw new ModuleCoreException("ERROR_37", "Can not dynamically load module data from xml! Package might not be composed correctly!\n" + ex.Message4BI(), ex, deployObject, "ModuleCore.GetModuleAnalyticalDataSourceViewTables");
            }
            return analMod;
        }

        /// <summary>
        /// Gets the translation otions.
        /// </summary>
        /// <param name="arg_language">The arg_language.</param>
        /// <returns></returns>
        public TranslationOptions getTranslationOtions(int arg_language)
        {
            TranslationOptions translationOptions = new TranslationOptions();
            Model.Module.Translations _translations;

            try
            {
                _translations = new Translations();
                // The path is relative, so it resolves against the process's current directory.
                // For example, language 1033 reads Localization\translations\1033.xml.
                string _file =
                    string.Format(@"Localization\translations\{0}.xml", arg_language.ToString());
                XmlSerializer _serializer = new XmlSerializer(typeof(Translations));
                using (StreamReader _reader = new StreamReader(_file))
                {
                    _translations = (Translations)_serializer.Deserialize(_reader);
                    _reader.Close();
                }

                // Only entries whose TransPath is Table.Column.OptionID describe option captions.
                var _tranClusterRestImp = _translations.Translation.Where(z => z.TransPath == "Table.Column.OptionID");
                foreach (Model.Module.TranslationsTranslation _itemTranslation in _tranClusterRestImp)
                {
                    // Null ElementName and CaptionEnglish become empty, so later steps never see
                    // null there.
                    if (_itemTranslation.ElementName == null) _itemTranslation.ElementName = string.Empty;
                    if (_itemTranslation.CaptionEnglish == null) _itemTranslation.CaptionEnglish = string.Empty;

                    Dictionary<string, string> dictFileds = new Dictionary<string, string>();
                    // Splits the key into TableID, ColumnID and OptionID parts.
                    dictFileds = getOptionFileds(_itemTranslation.TransKey);

                    // Each entry is wrapped outward as translation, language, column and table.
                    // Every entry therefore yields its own table item, even when TableIDs repeat.
                    LanguageTranslation _languageTranslation = getLanguageTranslation(_itemTranslation, dictFileds);
                    LanguageTranslations _languageTranslations = getLanguageTranslations(arg_language, _languageTranslation);
                    ColumnTranslation _columnTranslation = getColumnTranslation(dictFileds, _languageTranslations);
                    TranslationOptionTable _optionTableTranslation = getTranslationOptionTable(dictFileds, _columnTranslation);

                    // Tables is created on first use. With no matching entries, it keeps whatever
                    // a new TranslationOptions starts with.
                    translationOptions.Tables = translationOptions.Tables == null ? new List<TranslationOptionTable>() : translationOptions.Tables;
                    translationOptions.Tables.Add(_optionTableTranslation);


                }
            }
            catch (Exception ex)
            {
                translationOptions = null;
                // Any failure, including a missing file or a malformed key, is rethrown as a plain
                // Exception that carries only the original message.
                throw new Exception(ex.Message);
            }

            return translationOptions;
        }

        /// <summary>
        /// Wraps one column into a table item keyed by the TableID part.
        /// </summary>
        private static TranslationOptionTable getTranslationOptionTable(Dictionary<string, string> dictFileds, ColumnTranslation columnTranslation)
        {
            var translationOptionTable = new TranslationOptionTable()
            {
                Column = new List<ColumnTranslation>()
                {
                    columnTranslation
                },
                TableID = dictFileds["TableID"]
            };
            return translationOptionTable;
        }


        /// <summary>
        /// Wraps one language entry under the ColumnID part.
        /// </summary>
        private static ColumnTranslation getColumnTranslation(Dictionary<string, string> dictFileds, LanguageTranslations languageTranslations)
        {
            var columnTranslation = new ColumnTranslation()
            {
                ColumnID = dictFileds["ColumnID"],
                Languages = new List<LanguageTranslations>()
                {
                    languageTranslations
                }
            };
            return columnTranslation;
        }

        /// <summary>
        /// Uses the numeric language ID as text; for example, 1033 becomes the ID string 1033.
        /// </summary>
        private static LanguageTranslations getLanguageTranslations(int arg_language, LanguageTranslation languageTranslation)
        {
            var _languageTranslations = new LanguageTranslations()
            {
                ID = arg_language.ToString(),
                Translations = new List<LanguageTranslation>()
                {
                    languageTranslation
                }
            };
            return _languageTranslations;
        }

        /// <summary>
        /// Description holds Caption and falls back to CaptionEnglish when Caption is null;
        /// DescriptionDefault always holds the English caption.
        /// </summary>
        private static LanguageTranslation getLanguageTranslation(
            Model.Module.TranslationsTranslation _itemTranslation,
                                Dictionary<string, string> dictFileds)
        {
            var _languageTranslation = new LanguageTranslation()
            {
                Description = _itemTranslation.Caption == null ?
                _itemTranslation.CaptionEnglish : _itemTranslation.Caption,

                DescriptionDefault = _itemTranslation.CaptionEnglish,
                ID = dictFileds["OptionID"],

            };
            return _languageTranslation;
        }
        /// <summary>
        /// Gets the option fileds.
        /// </summary>
        /// <param name="optionFiledsKey">The option fileds key.</param>
        /// <returns></returns>
        private Dictionary<string, string> getOptionFileds(string optionFiledsKey)
        {
            // Expects a key of three bracketed parts. For example, [Customer].[Status].[3] splits
            // on ] into [Customer, .[Status, .[3 and an empty tail, giving TableID Customer,
            // ColumnID Status and OptionID 3.
            Dictionary<string, string> dictFileds = new Dictionary<string, string>();
            string[] x = optionFiledsKey.Split("]".ToCharArray());
            dictFileds.Add("TableID", x[0].Substring(1));
            // Substring(2) skips the dot and the opening bracket. A key with fewer parts, or with
            // shorter pieces, throws here, and the caller rethrows.
            dictFileds.Add("ColumnID", x[1].Substring(2));
            dictFileds.Add("OptionID", x[2].Substring(2));
            return dictFileds;
        }

        #region Properties

        /// <summary>
        /// Module data version.
        /// </summary>
        public DataVersion DataVersion
        {
            // Plain pass-through to the dataVersion field; no change notification is raised.
            get { return dataVersion; }
            set { dataVersion = value; }
        }
        /// <summary>
        /// Database ID so wee can update process manager.
        /// </summary>
        public string DatabaseID { get; set; }

        /// <summary>
        /// Translated module xml for process manager
        /// </summary>
        public string TranslatedModuleXml { get; set; }

        #endregion
    }
}
