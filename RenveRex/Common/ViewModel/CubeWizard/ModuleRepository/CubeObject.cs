/*
 * Defines a cube model made of fact objects, each holding stage tables, action items and measures,
 * and turns it into an Analysis Services cube with MDX calculated members, then writes it to disk.
 * Init re-points a deserialized cube's custom facts at the live DataSource's tables and columns by
 * ID, pruning anything that no longer resolves. Build clears and rebuilds every custom fact, then
 * calls BuildAnalyticalCube. BuildAnalyticalCube creates or loads the AMO cube, adds a measure
 * group, partition, dimension links and measures per custom fact, and fills the Dimensions list.
 * Save writes fact and dimension files, then serializes the new dimensions in Dimensions and the
 * cube, so it should follow a build.
 */
using RenveRex.Utility.Serialization;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    /// <summary>
    /// A cube definition whose JSON form keeps the fact list and translations, while the AMO
    /// objects built from it are rebuilt at run time and kept out of the JSON.
    /// </summary>
    public class CubeObject : Module, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when someone is subscribed; only IsNew and CubeName call
        /// this, so IsCustom changes are not announced.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave a null to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool isNew = false;
        private bool _IsCustom = false;
        /// <summary>
        /// Marks a cube built from this model's own facts rather than loaded from the data source;
        /// BuildAnalyticalCube branches on it.
        /// </summary>
        public bool IsCustom
        {
            get { return _IsCustom; }
            set { _IsCustom = value; }
        }

        /// <summary>
        /// Unlike IsCustom, setting this raises PropertyChanged("IsNew") even when the value does
        /// not change.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return isNew;
            }
            set
            {
                isNew = value;
                OnPropertyChanged("IsNew");
            }
        }


        /// <summary>
        /// BI4Name and Name stay linked through this setter: BI4Name is the value passed through
        /// Utils.AnaliticalName, and Name is that result passed through Utils.SqlName, so set the
        /// cube name here rather than writing either field alone.
        /// </summary>
        [JsonIgnore]
        public string CubeName
        {
            get
            {
                return this.BI4Name;
            }
            set
            {
                this.BI4Name = Utils.AnaliticalName(value);
                Name = Utils.SqlName(BI4Name);
                OnPropertyChanged("CubeName");
            }
        }
        /// <summary>
        /// Serialized with Order = 2; Init may remove facts from this list and Build, Save and
        /// BuildAnalyticalCube act only on its custom entries.
        /// </summary>
        [JsonProperty(Order = 2)]
        public List<FactObject> Facts = new List<FactObject>();


        /// <summary>
        /// Replaced on every BuildAnalyticalCube call, either by a new cube or by the existing cube
        /// that the data source returns; Save writes it to the .cube file when it is not null.
        /// </summary>
        [JsonIgnore]
        public Microsoft.AnalysisServices.Cube AnalyticalCube;
        /// <summary>
        /// Kept out of JSON; nothing in this class reads or writes it.
        /// </summary>
        [JsonIgnore]
        public string AnalyticalCubeXAML;
        /// <summary>
        /// Recreated by each BuildAnalyticalCube call under the name RenveRex with an empty DataSet
        /// schema, which then gains one fact_ table per measure group.
        /// </summary>
        [JsonIgnore]
        Microsoft.AnalysisServices.DataSourceView DataSourceView;
        /// <summary>
        /// Stays null until BuildAnalyticalCube fills it with the distinct dimensions, by name, of
        /// all custom facts; GenerateMTD, GenerateWTD and the .dim output in Save read it.
        /// </summary>
        [JsonIgnore]
        public List<DimensionObject> Dimensions;

        /// <summary>
        /// Maps a language key to the cube caption; BuildAnalyticalCube passes it to
        /// Utils.AddTranslations for a custom cube.
        /// </summary>
        public Dictionary<int, string> Translations = new Dictionary<int, string>();


        /// <summary>
        /// Parameterless constructor leaves Translations empty and DataSource unset; call Init to
        /// attach a data source afterwards.
        /// </summary>
        public CubeObject()
            : base("")
        {

        }
        /// <summary>
        /// Seeds one empty caption for each language the data source offers.
        /// </summary>
        public CubeObject(DataSource dataSource)
            : base("", dataSource)
        {
            // Dictionary.Add throws if AvailableLanguages holds the same key twice.
            foreach (var lang in dataSource.AvailableLanguages)
                Translations.Add(lang, "");
        }

        /// <summary>
        /// Relinks a deserialized cube to a live data source. For each custom fact it swaps every
        /// stage table, column, action item and relation reference for the data-source object with
        /// the same ID, dropping what has no match. It then drops measures whose source field left
        /// the stage, and drops any fact left with no stage tables.
        /// </summary>
        public void Init(DataSource dataSource)
        {
            DataSource = dataSource;
            // The index is advanced by hand, never in the for header, because a fact may be
            // removed at the current position; the next fact then slides into the same index.
            for (int indx = 0; indx < Facts.Count;)
            {
                FactObject fct = Facts.ElementAt(indx);
                // Non-custom facts are left as they are, including their DataSource.
                if (!fct.IsCustom)
                {
                    indx++;
                    continue;
                }
                // The fact and its stage share the data source so later lookups in Build resolve
                // against the same tables.
                fct.DataSource = DataSource;
                fct.Stage.DataSource = DataSource;
                int indx2 = 0;

                // Each stage table is matched to a data-source table by ID. A matched table keeps
                // its index and gets rebound, while an unmatched one is removed with RemoveAt, so
                // indx2 only grows on a match.
                while (indx2 < fct.Stage.Tables.Count)
                {
                    StageTable stageTable = fct.Stage.Tables.ElementAt(indx2);
                    SourceTable interTable = this.DataSource.Tables.FirstOrDefault(x => stageTable.SourceTable.ID == x.ID);
                    if (interTable != null)
                    {

                        stageTable.SourceTable = interTable;
                        // Columns are copied to a separate list because the loop below removes
                        // from stageTable.Columns, which cannot change while it is being
                        // enumerated. Columns whose SourceColumn is null are not in the copy, so
                        // they stay untouched.
                        List<StageColumn> columns = new List<StageColumn>(stageTable.Columns.Where(x => x.SourceColumn != null));
                        foreach (var stagecol in columns)
                        {
                            // A column whose ID no longer exists in the matched table is removed
                            // from the stage; one that matches is re-pointed to the live column
                            // object.
                            SourceColumn interCol = interTable.Columns.FirstOrDefault(x => stagecol.SourceColumn.ID == x.ID);
                            if (interCol != null)
                                stagecol.SourceColumn = interCol;
                            else
                                stageTable.Columns.Remove(stagecol);
                        }
                        // The rebound table is passed back to the fact with the second argument
                        // set to true; this happens after its columns are pruned.
                        fct.AddStageTable(interTable, true);
                        indx2++;
                    }
                    else
                        fct.Stage.Tables.RemoveAt(indx2);
                }

                int indx3 = 0;
                // Action items are walked the same way: removing the current item leaves indx3
                // unchanged, and keeping it advances at the end of the else branch.
                while (indx3 < fct.ActionItems.Count)
                {
                    // An action item survives only if some remaining stage table still holds its
                    // column, matched by reference through Contains, so this check relies on the
                    // rebinding done just above.
                    ActionItem dimEntry = fct.ActionItems.ElementAt(indx3);
                    // Control de Columnas que podrían haber sido removidas de una tabla
                    if (fct.Stage.Tables.FirstOrDefault(x => x.Columns.Contains(dimEntry.Column)) == null)
                        fct.ActionItems.Remove(dimEntry);
                    else
                    {
                        // Control de Dimensiones que podrían haber sido removidas del repositorio
                        dimEntry.DataSource = DataSource;
                        // For an item tied to an existing dimension, a BI4Name that the data
                        // source no longer knows is blanked rather than removed, so the item stays
                        // but points at no dimension.
                        if (dimEntry.Existing)
                        {
                            DimensionObject existing = DataSource.GetExistingDimensionByBI4Name(dimEntry.Value);
                            if (existing == null)
                            {
                                dimEntry.Value = "";
                            }
                        }
                        // Control de Columnas que relacionan esta Dimensión
                        if (dimEntry.TableRelation != null)
                        {
                            // The stage's source table is reached through the action item's
                            // column, so this assumes Column.SourceColumn and its Parent were set
                            // by the rebinding above.
                            SourceTable stage = dimEntry.Column.SourceColumn.Parent;
                            SourceColumn existingData = stage.Columns.FirstOrDefault(x => x.ID == dimEntry.TableRelation.Column.ID);
                            if (existingData != null)
                                dimEntry.TableRelation.Column = existingData;
                            // Non-dynamic relations join through one related table plus filters.
                            // The dynamic branch below instead rebinds a condition column and a
                            // list of related tables.
                            if (dimEntry.TableRelation.Type != (short)CubeEnums.RelationType.DYNAMIC)
                            {
                                // The related table is matched by ID; when it is missing, RelTable
                                // and RelColumn keep their old objects.
                                SourceTable interTable = DataSource.Tables.FirstOrDefault(x => dimEntry.TableRelation.RelTable.RelTable.ID == x.ID);
                                if (interTable != null)
                                {
                                    SourceColumn existingTable = interTable.Columns.FirstOrDefault(x => x.ID == dimEntry.TableRelation.RelTable.RelColumn.ID);
                                    if (existingTable != null)
                                        dimEntry.TableRelation.RelTable.RelColumn = existingTable;
                                    dimEntry.TableRelation.RelTable.RelTable = interTable;
                                }
                                // Each filter's related column is rebound only if the related
                                // table was found. A filter that compares against a column rather
                                // than a literal, meaning isValue is false, also has its source
                                // column rebound in the stage table.
                                foreach (RelationFilter fil in dimEntry.TableRelation.Filters)
                                {
                                    // Hay que verificar una por una cada columna de relación y de source table
                                    SourceColumn existingRelationCol = interTable == null ? null : interTable.Columns.FirstOrDefault(x => x.ID == fil.RelColumn.ID);
                                    if (existingRelationCol != null)
                                        fil.RelColumn = existingRelationCol;
                                    if (!fil.isValue)
                                    {
                                        SourceColumn existingSourceCol = stage.Columns.FirstOrDefault(x => x.ID == fil.Column.ID);
                                        if (existingSourceCol != null)
                                            fil.Column = existingSourceCol;

                                    }
                                }

                            }
                            else
                            {
                                // For a dynamic relation the condition column is looked up in the
                                // stage's own table and replaced only when that ID exists there.
                                SourceColumn existingTable = stage.Columns.FirstOrDefault(x => x.ID == dimEntry.TableRelation.ConditionColumn.ID);
                                if (existingTable != null)
                                    dimEntry.TableRelation.ConditionColumn = existingTable;

                                // Each related table and its column are rebound independently;
                                // entries with no matching table keep their old references.
                                foreach (var wordkey in dimEntry.TableRelation.RelatedTables)
                                {
                                    SourceTable interTable = DataSource.Tables.FirstOrDefault(x => wordkey.RelTable.ID == x.ID);
                                    if (interTable != null)
                                    {
                                        SourceColumn existingColumn = interTable.Columns.FirstOrDefault(x => x.ID == wordkey.RelColumn.ID);
                                        if (existingColumn != null)
                                            wordkey.RelColumn = existingColumn;
                                        wordkey.RelTable = interTable;
                                    }
                                }
                            }
                        }
                        indx3++;
                    }
                }


                int mIndex = 0;
                // Measures are pruned with the same manual index pattern: mIndex advances only
                // when the current measure is kept.
                while (mIndex < fct.Mesaures.Count)
                {
                    // A measure is removed when no stage table still contains its SourceField by
                    // reference, and any extended measure built on it is removed first, matched by
                    // reference equality with BaseMeasure.
                    BaseMeasure mi = fct.Mesaures.ElementAt(mIndex);
                    // Control de Columnas que podrían haber sido removidas de una tabla
                    if (fct.Stage.Tables.FirstOrDefault(x => x.Columns.Contains(mi.SourceField)) == null)
                    {
                        int wi = 0;
                        while (wi < fct.ExtendedMeasures.Count)
                        {
                            ExtendedMeasure wmi = fct.ExtendedMeasures.ElementAt(wi);
                            if (wmi.BaseMeasure == mi)
                                fct.ExtendedMeasures.RemoveAt(wi);
                            else
                                wi++;
                        }

                        // The measure is removed after its extended measures so no extended
                        // measure is left pointing at a dropped base measure.
                        fct.Mesaures.RemoveAt(mIndex);
                    }
                    else
                        mIndex++;
                }
                // A fact with zero stage tables left is removed, and indx stays put so the
                // following fact is checked at this index; otherwise the outer loop moves on.
                if (fct.Stage.Tables.Count == 0)
                    Facts.Remove(fct);
                else
                    indx++;

            }


        }

        /// <summary>
        /// Order matters: custom facts are cleared and rebuilt first so their FactDimensions and
        /// measures are current before the AMO cube reads them.
        /// </summary>
        public void Build()
        {
            foreach (var fct in Facts.Where(x => x.IsCustom))
            {
                fct.Clear();
                fct.Build();
            }

            // This replaces AnalyticalCube, DataSourceView and Dimensions entirely.
            BuildAnalyticalCube();
        }

        /// <summary>
        /// Writes every file of this cube's new dimensions and custom facts, then the new
        /// analytical dimensions and the cube itself as serialized AMO objects under
        /// DataSource.CustomFolder("cube")/Name.
        /// </summary>
        public void Save()
        {

            // Maps each target path to its text; the first content seen for a path wins, so a
            // dimension shared by several facts is written once.
            Dictionary<string, string> old = new Dictionary<string, string>();

            if (Facts != null)
                foreach (var fct in Facts.Where(x => x.IsCustom))
                {
                    // Only dimensions flagged IsNew are saved here; existing dimensions are taken
                    // to be stored already.
                    foreach (var dim in fct.FactDimensions.Where(x => x.Dimension.IsNew))
                    {
                        // Each dimension and fact returns its own path-to-content map, keyed by
                        // the cube Name passed in.
                        Dictionary<string, string> dimFiles = dim.Dimension.Save(this.Name);
                        foreach (var kv in dimFiles)
                            if (!old.ContainsKey(kv.Key))
                                old.Add(kv.Key, kv.Value);
                    }

                    // Fact files are merged after that fact's dimension files, so on a path clash
                    // the dimension content is kept.
                    Dictionary<string, string> factFiles = fct.Save(this.Name);
                    foreach (var kv in factFiles)
                        if (!old.ContainsKey(kv.Key))
                            old.Add(kv.Key, kv.Value);


                }
            if (old != null)
                foreach (var kv in old)
                {
                    // Parent folders are created on demand before writing, so missing directories
                    // do not make WriteAllText throw.
                    string directory = Path.GetDirectoryName(kv.Key);
                    if (!Directory.Exists(directory))
                        Directory.CreateDirectory(directory);
                    // File.WriteAllText overwrites any existing file at the path.
                    File.WriteAllText(kv.Key, kv.Value);
                }

            // For a cube named Sales the output is <CustomFolder("cube")>/Sales/Sales.cube, and
            // new dimensions go beside it as <dim.Name>.dim.
            string savingPath = Path.Combine(DataSource.CustomFolder("cube"), this.Name);
            string file = Path.Combine(savingPath, this.Name + ".cube");
            if (!Directory.Exists(savingPath))
                Directory.CreateDirectory(savingPath);

            // Dimensions is filled only by BuildAnalyticalCube, so without a prior build no .dim
            // files are written.
            if (Dimensions != null)
                foreach (var dim in Dimensions.Where(x => x.IsNew))
                {
                    string dimPath = Path.Combine(DataSource.CustomFolder("cube"), this.Name);
                    string dimFile = Path.Combine(dimPath, dim.Name + ".dim");
                    // Serializes the AMO dimension, not the DimensionObject, so this needs
                    // AnalyticalDimension to have been built.
                    DynamicUdmSerializer.Serialize(dimFile, dim.AnalyticalDimension);
                }
            // The .cube file is written only when a cube object exists, which again means after a
            // build.
            if (AnalyticalCube != null)
            {
                DynamicUdmSerializer.Serialize(file, AnalyticalCube);
            }
        }

        /// <summary>
        /// Adds one calculated member to the script. The caller's mdx must hold the full body after
        /// AS: the expression, then FORMAT_STRING and VISIBLE, each ending with a comma, and
        /// optionally further scope assignments after the semicolon. All Generate methods and the
        /// Custom branch rely on this.
        /// </summary>
        public void CreateMdxMesaure(ExtendedMeasure item, string name, string suffix, string mdx, MdxScript mdxScript, string mg)
        {
            try
            {
                // The command object is added to the script before its Text is set; since the same
                // object is shared, the later assignment still takes effect.
                Command command = new Command();
                CalculationProperty properties = new CalculationProperty();

                // The reference [Measures].[name] is the key used for duplicate detection.
                properties.CalculationReference = "[Measures].[" + name + "]";
                properties.CalculationType = CalculationType.Member;
                properties.DisplayFolder = item.Operation;
                properties.AssociatedMeasureGroupID = mg;


                // A member whose reference already exists in CalculationProperties is silently
                // skipped, so a repeat call with the same name, such as a second time dimension
                // producing the same name, adds nothing.
                if (!mdxScript.CalculationProperties.Contains(properties.CalculationReference))
                {
                    // The command and its properties entry are added together, keeping Commands
                    // and CalculationProperties in step for each new member.
                    mdxScript.Commands.Add(command);
                    command.Text =
                        "CREATE MEMBER CURRENTCUBE.[Measures].[" + name + "] AS \n" + mdx;
                    mdxScript.CalculationProperties.Add(properties);
                }

            }
            catch (Exception e)
            {
                // Rethrows as a plain Exception that carries only the message text.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Year to Date
        /// </summary>
        public void GenerateYTD(ExtendedMeasure item, MdxScript mdxScript, string mg)
        {
            // Builds five members for every cube dimension whose dimension type is Time, each
            // named with the dimension appended. For baseName Sales and dimension Date: Sales YTD
            // Date, Sales YTD Last Date, Sales YTD Index Date, Sales YTD Variance Date and Sales
            // YTD Variance % Date. It reads AnalyticalCube, so the cube must already hold its
            // dimensions.
            string baseName = Utils.AnaliticalName(item.BaseMeasure.Name);
            // Iterates the cube dimensions, so each role-played time dimension gets its own set
            // under its own cube-dimension name.
            foreach (CubeDimension dim in AnalyticalCube.Dimensions)
            {
                if (dim.Dimension.Type == DimensionType.Time)
                {
                    // The YTD member sums the base measure with YTD(). Scope assignments then
                    // override quarter members of the Date YQMD hierarchy and week members of the
                    // Date YWD hierarchy with PERIODSTODATE at each hierarchy's Year level, so
                    // those hierarchies need a Year level too.
                    string dimName = dim.Name,
                        sufijo = " YTD",
                        name = baseName + sufijo;
                    //---------------------------------
                    string mdx = "SUM(YTD(), [Measures].[" + baseName + "]),\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;\n\n" +

                        "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YQMD].[Quarter].Members) = " +
                        "SUM(PERIODSTODATE([" + dimName + "].[Date YQMD].[Year], [" + dimName + "].[Date YQMD]), " +
                        "[Measures].[" + baseName + "]);\n" +

                        "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YWD].[Week].Members) = " +
                        "SUM(PERIODSTODATE([" + dimName + "].[Date YWD].[Year], [" + dimName + "].[Date YWD]), " +
                        "[Measures].[" + baseName + "]);";
                    //---------------------------------
                    CreateMdxMesaure(item, name + " " + dimName, sufijo, mdx, mdxScript, mg);
                    //---------------------------------
                    //---------------------------------
                    sufijo = " YTD Last";
                    string nameLast = baseName + sufijo;
                    // "Last" takes the same YTD value one year back. The referenced names here
                    // carry the same dimension suffix as the created members.
                    mdx = "(PARALLELPERIOD([" + dimName + "].[Date YMD].[Year], 1), " +
                                 "[Measures].[" + name + " " + dimName + "]),\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;\n\n" +

                        "([Measures].[" + nameLast + " " + dimName + "], [" + dimName + "].[Date YQMD].[Quarter].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YQMD].[Year], 1), " +
                        "[Measures].[" + name + " " + dimName + "]);\n" +

                        "([Measures].[" + nameLast + " " + dimName + "], [" + dimName + "].[Date YWD].[Week].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YWD].[Year], 1), " +
                        "[Measures].[" + name + " " + dimName + "]);";

                    CreateMdxMesaure(item, nameLast + " " + dimName, sufijo, mdx, mdxScript, mg);

                    //-----------------------------------
                    sufijo = " YTD Index";
                    // Index is current YTD divided by last year's YTD, and NULL when last year is
                    // empty or zero so no divide-by-zero appears. For example 120 over 100 gives
                    // 1.2, shown as 120% by the Percent format.
                    string nameIndex = baseName + sufijo;
                    mdx = "IIF(ISEMPTY([Measures].[" + nameLast + " " + dimName + "]) OR [Measures].[" + nameLast + " " + dimName + "] = 0, NULL, [Measures].[" + name + " " + dimName + "] / [Measures].[" + nameLast + " " + dimName + "]),\n" +
                                 "FORMAT_STRING = \"Percent\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameIndex + " " + dimName, sufijo, mdx, mdxScript, mg);
                    //---------------------------------------
                    sufijo = " YTD Variance";
                    // Variance is the plain difference: with YTD 120 and last-year YTD 100 it
                    // yields 20.
                    string nameVariance = baseName + sufijo;
                    mdx = "[Measures].[" + name + " " + dimName + "] - [Measures].[" + nameLast + " " + dimName + "],\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameVariance + " " + dimName, sufijo, mdx, mdxScript, mg);
                    //-------------------------------------
                    sufijo = " YTD Variance %";
                    // Variance % is the ratio minus one, with the same empty-or-zero guard as
                    // Index; for 120 against 100 it yields 0.2, shown as 20%.
                    string nameVariancePer = baseName + sufijo;
                    mdx = "IIF(ISEMPTY([Measures].[" + nameLast + " " + dimName + "]) OR [Measures].[" + nameLast + " " + dimName + "] = 0, NULL, " +
                                 "([Measures].[" + name + " " + dimName + "] / [Measures].[" + nameLast + " " + dimName + "]) - 1),\n" +
                                 "FORMAT_STRING = \"Percent\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameVariancePer + " " + dimName, sufijo, mdx, mdxScript, mg);
                }
            }
        }

        /// <summary>
        /// Month to Date
        /// </summary>
        public void GenerateMTD(ExtendedMeasure item, MdxScript mdxScript, string mg)
        {
            // Iterates the Dimensions list, not the cube's dimensions, so it needs
            // BuildAnalyticalCube to have filled Dimensions first. It tests
            // AnalyticalDimension.Type and uses the DimensionObject name in the MDX.
            string baseName = Utils.AnaliticalName(item.BaseMeasure.Name);
            foreach (DimensionObject dim in Dimensions)
            {
                if (dim.AnalyticalDimension.Type == DimensionType.Time)
                {
                    // Member names here carry no dimension suffix, for example Sales YTD, so with
                    // two time dimensions the second set has the same references and
                    // CreateMdxMesaure skips it.
                    string dimName = dim.Name,
                        sufijo = " YTD",
                        name = baseName + sufijo;
                    //---------------------------------
                    string mdx = "SUM(YTD(), [Measures].[" + baseName + "]),\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;\n\n" +

                        "([Measures].[" + name + "], [" + dimName + "].[Date YQMD].[Quarter].Members) = " +
                        "SUM(PERIODSTODATE([" + dimName + "].[Date YQMD].[Year], [" + dimName + "].[Date YQMD]), " +
                        "[Measures].[" + baseName + "]);\n" +

                        "([Measures].[" + name + "], [" + dimName + "].[Date YWD].[Week].Members) = " +
                        "SUM(PERIODSTODATE([" + dimName + "].[Date YWD].[Year], [" + dimName + "].[Date YWD]), " +
                        "[Measures].[" + baseName + "]);";
                    //---------------------------------
                    CreateMdxMesaure(item, name, sufijo, mdx, mdxScript, mg);
                    //---------------------------------
                    //---------------------------------
                    sufijo = " YTD Last";
                    // The MDX bodies and names match the YTD set apart from the missing dimension
                    // suffix, so if both methods run for one measure, whichever runs second adds
                    // nothing for matching names.
                    string nameLast = baseName + sufijo;
                    mdx = "(PARALLELPERIOD([" + dimName + "].[Date YMD].[Year], 1), " +
                                 "[Measures].[" + name + "]),\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;\n\n" +

                        "([Measures].[" + nameLast + "], [" + dimName + "].[Date YQMD].[Quarter].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YQMD].[Year], 1), " +
                        "[Measures].[" + name + "]);\n" +

                        "([Measures].[" + nameLast + "], [" + dimName + "].[Date YWD].[Week].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YWD].[Year], 1), " +
                        "[Measures].[" + name + "]);";

                    // Each member is added in dependency order, so the YTD and Last members exist
                    // in the script before Index and the variances refer to them.
                    CreateMdxMesaure(item, nameLast, sufijo, mdx, mdxScript, mg);

                    //-----------------------------------
                    sufijo = " YTD Index";
                    string nameIndex = baseName + sufijo;
                    mdx = "IIF(ISEMPTY([Measures].[" + nameLast + "]) OR [Measures].[" + nameLast + "] = 0, NULL, [Measures].[" + name + "] / [Measures].[" + nameLast + "]),\n" +
                                 "FORMAT_STRING = \"Percent\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameIndex, sufijo, mdx, mdxScript, mg);
                    //---------------------------------------
                    sufijo = " YTD Variance";
                    string nameVariance = baseName + sufijo;
                    mdx = "[Measures].[" + name + "] - [Measures].[" + nameLast + "],\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameVariance, sufijo, mdx, mdxScript, mg);
                    //-------------------------------------
                    sufijo = " YTD Variance %";
                    string nameVariancePer = baseName + sufijo;
                    mdx = "IIF(ISEMPTY([Measures].[" + nameLast + "]) OR [Measures].[" + nameLast + "] = 0, NULL, " +
                                 "([Measures].[" + name + "] / [Measures].[" + nameLast + "]) - 1),\n" +
                                 "FORMAT_STRING = \"Percent\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameVariancePer, sufijo, mdx, mdxScript, mg);
                }
            }
        }

        /// <summary>
        /// Week to Date
        /// </summary>
        public void GenerateWTD(ExtendedMeasure item, MdxScript mdxScript, string mg)
        {
            // Like GenerateMTD, this walks Dimensions and uses unsuffixed names. Its first three
            // members are named WTD, WTD Last and WTD Index, while their formulas use YTD() and
            // PERIODSTODATE at the Year level.
            string baseName = Utils.AnaliticalName(item.BaseMeasure.Name);
            foreach (DimensionObject dim in Dimensions)
            {
                if (dim.AnalyticalDimension.Type == DimensionType.Time)
                {
                    // For baseName Sales the first member is Sales WTD, whose body is the same
                    // YTD-style sum as above.
                    string dimName = dim.Name,
                        sufijo = " WTD",
                        name = baseName + sufijo;
                    //---------------------------------
                    string mdx = "SUM(YTD(), [Measures].[" + baseName + "]),\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;\n\n" +

                        "([Measures].[" + name + "], [" + dimName + "].[Date YQMD].[Quarter].Members) = " +
                        "SUM(PERIODSTODATE([" + dimName + "].[Date YQMD].[Year], [" + dimName + "].[Date YQMD]), " +
                        "[Measures].[" + baseName + "]);\n" +

                        "([Measures].[" + name + "], [" + dimName + "].[Date YWD].[Week].Members) = " +
                        "SUM(PERIODSTODATE([" + dimName + "].[Date YWD].[Year], [" + dimName + "].[Date YWD]), " +
                        "[Measures].[" + baseName + "]);";
                    //---------------------------------
                    CreateMdxMesaure(item, name, sufijo, mdx, mdxScript, mg);
                    //---------------------------------
                    //---------------------------------
                    sufijo = " WTD Last";
                    // Sales WTD Last takes Sales WTD one year back through PARALLELPERIOD at each
                    // hierarchy's Year level.
                    string nameLast = baseName + sufijo;
                    mdx = "(PARALLELPERIOD([" + dimName + "].[Date YMD].[Year], 1), " +
                                 "[Measures].[" + name + "]),\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;\n\n" +

                        "([Measures].[" + nameLast + "], [" + dimName + "].[Date YQMD].[Quarter].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YQMD].[Year], 1), " +
                        "[Measures].[" + name + "]);\n" +

                        "([Measures].[" + nameLast + "], [" + dimName + "].[Date YWD].[Week].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YWD].[Year], 1), " +
                        "[Measures].[" + name + "]);";

                    CreateMdxMesaure(item, nameLast, sufijo, mdx, mdxScript, mg);

                    //-----------------------------------
                    sufijo = " WTD Index";
                    string nameIndex = baseName + sufijo;
                    mdx = "IIF(ISEMPTY([Measures].[" + nameLast + "]) OR [Measures].[" + nameLast + "] = 0, NULL, [Measures].[" + name + "] / [Measures].[" + nameLast + "]),\n" +
                                 "FORMAT_STRING = \"Percent\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameIndex, sufijo, mdx, mdxScript, mg);
                    //---------------------------------------
                    sufijo = " YTD Variance";
                    // The last two members here get the YTD Variance and YTD Variance % names
                    // while comparing the WTD members. When a member of that name already exists
                    // in the script, the duplicate check keeps the earlier one.
                    string nameVariance = baseName + sufijo;
                    mdx = "[Measures].[" + name + "] - [Measures].[" + nameLast + "],\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameVariance, sufijo, mdx, mdxScript, mg);
                    //-------------------------------------
                    sufijo = " YTD Variance %";
                    string nameVariancePer = baseName + sufijo;
                    mdx = "IIF(ISEMPTY([Measures].[" + nameLast + "]) OR [Measures].[" + nameLast + "] = 0, NULL, " +
                                 "([Measures].[" + name + "] / [Measures].[" + nameLast + "]) - 1),\n" +
                                 "FORMAT_STRING = \"Percent\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameVariancePer, sufijo, mdx, mdxScript, mg);
                }
            }
        }

        /// <summary>
        /// Period on Period
        /// </summary>
        public void GeneratePOP(ExtendedMeasure item, MdxScript mdxScript, string mg)
        {
            // Adds a previous-period member and its index per time cube dimension, for example
            // Sales POP Date and Sales POP Index Date.
            string baseName = Utils.AnaliticalName(item.BaseMeasure.Name);
            foreach (CubeDimension dim in AnalyticalCube.Dimensions)
            {
                if (dim.Dimension.Type == DimensionType.Time)
                {
                    // PARALLELPERIOD with the current member's own level and lag 1 returns the
                    // previous sibling period, so a month member gets the prior month and a
                    // quarter member the prior quarter, repeated for the YQMD and YWD hierarchies.
                    string dimName = dim.Name,
                        sufijo = " POP",
                        name = baseName + sufijo;
                    //---------------------------------
                    string mdx = "(PARALLELPERIOD([" + dimName + "].[Date YMD].CurrentMember.Level, 1, [" + dimName + "].[Date YMD].CurrentMember), " +
                                 "[Measures].[" + baseName + "]),\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;\n\n" +

                        "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YQMD].[Quarter].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YQMD].CurrentMember.Level, 1, [" + dimName + "].[Date YQMD].CurrentMember), " +
                        "[Measures].[" + baseName + "]);\n" +

                        "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YWD].[Week].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YWD].CurrentMember.Level, 1, [" + dimName + "].[Date YWD].CurrentMember), " +
                        "[Measures].[" + baseName + "]);";
                    //---------------------------------
                    CreateMdxMesaure(item, name + " " + dimName, sufijo, mdx, mdxScript, mg);
                    //---------------------------------
                    sufijo = " POP Index";
                    string nameIndex = baseName + sufijo;
                    // Index is the current base value divided by the prior period, NULL when the
                    // prior period is empty or zero; 150 over 100 shows as 150%.
                    mdx = "IIF(ISEMPTY([Measures].[" + name + " " + dimName + "]) OR [Measures].[" + name + " " + dimName + "] = 0, NULL, [Measures].[" + baseName + "] / [Measures].[" + name + " " + dimName + "]),\n" +
                                 "FORMAT_STRING = \"Percent\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameIndex + " " + dimName, sufijo, mdx, mdxScript, mg);
                }
            }
        }

        /// <summary>
        /// Year on Year
        /// </summary>
        public void GenerateYOY(ExtendedMeasure item, MdxScript mdxScript, string mg)
        {
            // Adds a same-period-last-year member and its index per time cube dimension, for
            // example Sales YOY Date and Sales YOY Index Date.
            string baseName = Utils.AnaliticalName(item.BaseMeasure.Name);
            foreach (CubeDimension dim in AnalyticalCube.Dimensions)
            {
                if (dim.Dimension.Type == DimensionType.Time)
                {
                    // PARALLELPERIOD at the Year level with lag 1 picks the same position in the
                    // previous year, so March maps to March of the year before.
                    string dimName = dim.Name,
                        sufijo = " YOY",
                        name = baseName + sufijo;
                    //---------------------------------
                    string mdx = "(PARALLELPERIOD([" + dimName + "].[Date YMD].Year, 1, [" + dimName + "].[Date YMD].CurrentMember), " +
                        "[Measures].[" + baseName + "]),\n" +
                        "FORMAT_STRING = \"#,#.00\",\n" +
                        "VISIBLE = 1;\n\n\n\n" +

                        "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YQMD].[Quarter].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YQMD].Year, 1, [" + dimName + "].[Date YQMD].CurrentMember), " +
                        "[Measures].[" + baseName + "]);\n" +

                        "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YWD].[Week].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YWD].Year, 1, [" + dimName + "].[Date YWD].CurrentMember), " +
                        "[Measures].[" + baseName + "]);";
                    //---------------------------------
                    CreateMdxMesaure(item, name + " " + dimName, sufijo, mdx, mdxScript, mg);
                    //---------------------------------
                    sufijo = " YOY Index";
                    // The index divides the current base value by last year's value, with the same
                    // NULL guard on empty or zero used throughout.
                    string nameIndex = baseName + sufijo;
                    mdx = "IIF(ISEMPTY([Measures].[" + name + " " + dimName + "]) OR [Measures].[" + name + " " + dimName + "] = 0, NULL, [Measures].[" + baseName + "] / [Measures].[" + name + " " + dimName + "]),\n" +
                                 "FORMAT_STRING = \"Percent\",\n" +
                                 "VISIBLE = 1;";
                    CreateMdxMesaure(item, nameIndex + " " + dimName, sufijo, mdx, mdxScript, mg);

                }
            }
        }

        /// <summary>
        /// Last Periods
        /// </summary>
        public void GenerateLP(ExtendedMeasure item, MdxScript mdxScript, string mg)
        {
            // Adds twelve members per time cube dimension, each holding the base measure i months
            // back, for i from 1 to 12.
            string baseName = Utils.AnaliticalName(item.BaseMeasure.Name);
            foreach (CubeDimension dim in AnalyticalCube.Dimensions)
            {
                if (dim.Dimension.Type == DimensionType.Time)
                {
                    string dimName = dim.Name;

                    // The suffix has a trailing space and the name later gets another space plus
                    // the dimension, so i = 3, baseName Sales and dimension Date give Sales -3M
                    // Date with two spaces.
                    for (int i = 1; i < 13; i++)
                    {
                        //---------------------------------
                        string sufijo = " -" + i + "M ",
                        name = baseName + sufijo;
                        //---------------------------------

                        string mdx = "(PARALLELPERIOD([" + dimName + "].[Date YMD].Month, " + i + ", [" + dimName + "].[Date YMD].CurrentMember), " +
                                     "[Measures].[" + baseName + "]),\n" +
                                     "FORMAT_STRING = \"#,#.00\",\n" +
                                     "VISIBLE = 1;\n\n" +

                            "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YQMD].[Quarter].Members) = " +
                            "(PARALLELPERIOD([" + dimName + "].[Date YQMD].Month, " + i + ", [" + dimName + "].[Date YQMD].CurrentMember), " +
                            "[Measures].[" + baseName + "]);\n" +

                            "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YWD].[Week].Members) = " +
                            "(PARALLELPERIOD([" + dimName + "].[Date YWD].Month, " + i + ", [" + dimName + "].[Date YWD].CurrentMember), " +
                            "[Measures].[" + baseName + "]);";
                        //---------------------------------
                        CreateMdxMesaure(item, name + " " + dimName, sufijo, mdx, mdxScript, mg);
                    }
                }
            }
        }

        /// <summary>
        /// Rolling
        /// </summary>
        public void GenerateROLLING(ExtendedMeasure item, MdxScript mdxScript, string mg)
        {
            // Adds one member per time cube dimension with the sum of the base measure over the
            // twelve months before the current one, for example Sales Rolling 12 Month Date.
            string baseName = Utils.AnaliticalName(item.BaseMeasure.Name);
            foreach (CubeDimension dim in AnalyticalCube.Dimensions)
            {
                if (dim.Dimension.Type == DimensionType.Time)
                {
                    // In order, the body sums the 12 members before the current one on Date YMD,
                    // NULL when fewer than 12 exist. Year members on Date YQMD take the previous
                    // year's base value, day members use the 12 periods before their parent, and
                    // quarter members use the 12 months ending at the last month of the previous
                    // quarter. Week members on Date YWD are set to NULL.
                    string dimName = dim.Name;
                    //---------------------------------
                    string sufijo = " Rolling 12 Month",
                    name = baseName + sufijo;
                    //---------------------------------

                    string mdx = "IIF(LastPeriods(12, [" + dimName + "].[Date YMD].PrevMember).Count<12, NULL, " +
                                 "SUM(LastPeriods(12, [" + dimName + "].[Date YMD].PrevMember), " +
                                 "[Measures].[" + baseName + "])),\n" +
                                 "FORMAT_STRING = \"#,#.00\",\n" +
                                 "VISIBLE = 1;\n\n" +

                        "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YQMD].[Year].Members) = " +
                        "(PARALLELPERIOD([" + dimName + "].[Date YQMD].[Year], 1), " +
                        "[Measures].[" + baseName + "]);\n" +


                        "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YQMD].[Day].Members) = " +
                        "IIF(LastPeriods(12, [" + dimName + "].[Date YMD].Parent.PrevMember).Count<12, NULL, " +
                        "SUM(LastPeriods(12, [" + dimName + "].[Date YMD].Parent.PrevMember), " +
                        "[Measures].[" + baseName + "]));\n\n" +

                        "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YQMD].[Quarter].Members) = " +

                        "IIF(LastPeriods(12, Tail( Descendants( [" + dimName + "].[Date YQMD].CurrentMember.PrevMember, [" + dimName + "].[Date YQMD].[Month]), 1).Item(0)).Count<12, NULL, " +
                        "SUM(LastPeriods(12, Tail(Descendants([" + dimName + "].[Date YQMD].CurrentMember.PrevMember, " +
                        "[" + dimName + "].[Date YQMD].[Month]), 1).Item(0)), " +
                        "[Measures].[" + baseName + "]));\n" +

                        "([Measures].[" + name + " " + dimName + "], [" + dimName + "].[Date YWD].[Week].Members) = NULL;";

                    // One call per time dimension; the name includes the dimension, so each
                    // dimension gets its own member.
                    CreateMdxMesaure(item, name + " " + dimName, sufijo, mdx, mdxScript, mg);
                }
            }
        }

        /// <summary>
        /// Builds the AMO cube inside a fresh in-memory Database. A custom cube is created from
        /// scratch; otherwise the existing cube is taken from the data source and extended. Each
        /// custom fact then gets a MOLAP measure group with a partition, regular dimension links,
        /// measures and MDX calculated members.
        /// </summary>
        public void BuildAnalyticalCube()
        {
            // Reset on each call, so Dimensions only reflects the facts seen in this run.
            Dimensions = new List<DimensionObject>();
            // The Database is never sent to a server here; it acts as the parent that the AMO cube
            // and dimension collections need.
            Microsoft.AnalysisServices.Database Database = new Microsoft.AnalysisServices.Database();
            MdxScript mdxScript;
            string source;

            try
            {
                // DataSourceView gets a new empty schema whose tables are added per measure group
                // below.
                DataSourceView = new Microsoft.AnalysisServices.DataSourceView("RenveRex");
                DataSourceView.Schema = new DataSet();

                // --- CREAMOS EL CUBO --- //
                if (IsCustom)
                {
                    // A custom cube binds to the data source view ID RenveRex, which is also used
                    // for partitions and new dimensions.
                    source = "RenveRex";
                    // The first argument becomes the cube name and the second its ID, so the ID
                    // comes from the SQL-style Name.
                    AnalyticalCube = Database.Cubes.Add(Utils.AnaliticalName(this.BI4Name), Utils.CheckReservedWords(Name));
                    AnalyticalCube.Source = new Microsoft.AnalysisServices.DataSourceViewBinding(source);
                    AnalyticalCube.StorageMode = StorageMode.Molap;

                    // A new script starts with the CALCULATE command, and every calculated member
                    // is appended after it.
                    mdxScript = AnalyticalCube.MdxScripts.Add("MdxScript");
                    mdxScript.Commands.Add(new Microsoft.AnalysisServices.Command("CALCULATE;"));
                    Utils.AddTranslations(Translations, AnalyticalCube, true);
                }
                else
                {
                    // A non-custom cube must already exist in the data source under Name;
                    // otherwise the build stops with an exception.
                    var cube = DataSource.GetExistingCube(Name);
                    if (cube == null)
                        throw new Exception("Error loading Exsiting Cube!");

                    AnalyticalCube = cube;
                    Database.Cubes.Add(AnalyticalCube);

                    // The existing cube is expected to own a script named MdxScript, which new
                    // members are added to.
                    mdxScript = AnalyticalCube.MdxScripts.GetByName("MdxScript");

                    // New partitions and dimensions of an existing cube bind to that cube's own
                    // data source view ID.
                    source = cube.Source.DataSourceViewID;
                }

                // --- CREAMOS EL MEASURE GROUD --- ----
                foreach (var fct in Facts.Where(x => x.IsCustom))
                {
                    // Only custom facts get a measure group, named from BI4Name and identified by
                    // the checked Name, like the cube itself.
                    var measureGroup = AnalyticalCube.MeasureGroups.Add(Utils.AnaliticalName(fct.BI4Name), Utils.CheckReservedWords(fct.Name));
                    measureGroup.StorageMode = StorageMode.Molap;
                    measureGroup.ProcessingMode = ProcessingMode.Regular;
                    Utils.AddTranslations(fct.Translations, measureGroup, true);

                    // The partition gets the same name and ID as its measure group.
                    Microsoft.AnalysisServices.Partition partition = measureGroup.Partitions.Add(measureGroup.Name, measureGroup.ID);
                    partition.StorageMode = StorageMode.Molap;
                    partition.ProcessingMode = ProcessingMode.Regular;
                    partition.CurrentStorageMode = StorageMode.Molap;
                    // Partitions and measures bind to the table named by fct.Type, an underscore
                    // and fct.Name, for example Fact_Sales when Type is Fact and Name is Sales.
                    partition.Source = new Microsoft.AnalysisServices.DsvTableBinding(source, fct.Type + "_" + fct.Name);

                    // A placeholder table named fact_ plus the measure group ID is added to the
                    // view schema; no columns are defined for it here.
                    DataSourceView.Schema.Tables.Add("fact_" + measureGroup.ID);

                    // --- MODIFICA LOS DIMENSIONES Y RELACIONES ---
                    foreach (var dim in fct.FactDimensions)
                    {
                        //① En caso de ser nueva la dimensión, no está registrada en el repositorio
                        if (dim.Dimension.IsNew)
                        {
                            // A new dimension builds its AMO object here and binds it to the same
                            // data source view as the cube.
                            dim.Dimension.BuildAnalyticalDimension();
                            dim.Dimension.AnalyticalDimension.Source = new Microsoft.AnalysisServices.DataSourceViewBinding(source);
                        }
                        else
                        //② Si la dimensión ya existe en el repositorio, 
                        {
                            // An existing dimension reuses the repository's AMO dimension with the
                            // same Name; with no match it keeps what it had, possibly null.
                            DimensionObject existing = this.DataSource.ExistingDimensions.Where(x => x.Name == dim.Dimension.Name).FirstOrDefault();
                            if (existing != null)
                                dim.Dimension.AnalyticalDimension = existing.AnalyticalDimension;
                        }

                        // Facts whose dimension still has no AMO object are linked to nothing and
                        // left out of Dimensions.
                        if (dim.Dimension.AnalyticalDimension == null)
                            continue;

                        // Find matches by ID, so a dimension shared by several facts is added to
                        // the Database once.
                        if(Database.Dimensions.Find(dim.Dimension.AnalyticalDimension.ID)==null)
                        {
                            Database.Dimensions.Add(dim.Dimension.AnalyticalDimension);
                        }
                        // ③ Verifico si ya existe o se crea la dimensión en el cubo
                        // ④ Se crea la unión entre las dimensiones y los grupos
                        var cubeDimension = AnalyticalCube.Dimensions.Find(dim.BI4Name);
                        if (cubeDimension == null) 
                            cubeDimension = AnalyticalCube.Dimensions.Add(dim.Dimension.AnalyticalDimension.ID, dim.BI4Name, dim.Name);

                        // The relation object is created on every pass, but it is only attached to
                        // the measure group when the group has no link to this cube dimension yet.
                        var rELATION = new Microsoft.AnalysisServices.RegularMeasureGroupDimension(cubeDimension.ID);

                        MeasureGroupDimensionCollection dims = null;
                        dims = measureGroup.Dimensions;
                        // Contains checks by cube dimension ID, so a dimension listed twice for
                        // one fact is linked once.
                        if (!dims.Contains(cubeDimension.ID))
                        {
                            measureGroup.Dimensions.Add(rELATION);
                        }

                        // ⑤ Por cada Dimensión se crea el nexo entre el grupo y ella (aunque ya fueron identificadas preciamente en el MeasureGroup)
                        foreach (Microsoft.AnalysisServices.DimensionAttribute attr in dim.Dimension.AnalyticalDimension.Attributes)
                        {
                            // The key attribute is bound at granularity to the fact table's key
                            // column, which joins fact rows to the dimension.
                            if (attr.Usage == AttributeUsage.Key)
                            {
                                Microsoft.AnalysisServices.MeasureGroupAttribute col = rELATION.Attributes.Add(attr.ID);
                                col.Type = MeasureGroupAttributeType.Granularity;
                                // The DataItem reads dim.KeyColumn from the fact table and
                                // converts its type with Utils.ConvertColumnType.
                                col.KeyColumns.Add(new Microsoft.AnalysisServices.DataItem(fct.Type + "_" + fct.Name, dim.KeyColumn.Name, Utils.ConvertColumnType(dim.KeyColumn.Type)));
                            }
                            else
                            {
                                // Non-key attributes copy the dimension's own key bindings; this
                                // assumes each binding source is a ColumnBinding, as the cast
                                // below expects.
                                Microsoft.AnalysisServices.MeasureGroupAttribute col = rELATION.Attributes.Add(attr.ID);
                                foreach (Microsoft.AnalysisServices.DataItem item in attr.KeyColumns)
                                {
                                    // With the as cast, a source of any other binding type gives
                                    // null, and reading TableID on it throws.
                                    Microsoft.AnalysisServices.ColumnBinding source2 = item.Source as Microsoft.AnalysisServices.ColumnBinding;
                                    col.KeyColumns.Add(new Microsoft.AnalysisServices.DataItem(source2.TableID, source2.ColumnID, item.DataType));
                                }
                            }
                        }

                        // ⑥ Lista de dimensiones utilizadas sin repetir (verificando por el nombre)
                        if (!Dimensions.Select(x => x.Name).Contains(dim.Dimension.Name))
                        {
                            // Dimensions stays unique by name, so a dimension shared by several
                            // facts appears once for Save and GenerateMTD and GenerateWTD.
                            Dimensions.Add(dim.Dimension);
                        }
                    }

                    // --- CREAMOS EL MEASURE --- //
                    foreach (BaseMeasure mes in fct.Mesaures)
                    {
                        // Each base measure becomes a physical measure in this fact's group, named
                        // through Utils.AnaliticalName; the Generate methods refer to it by the
                        // same name.
                        var measure = measureGroup.Measures.Add(Utils.AnaliticalName(mes.Name));
                        measure.AggregateFunction = Utils.GetOperation(mes.Operation);
                        measure.FormatString = mes.Format;
                        measure.Visible = mes.Visible;
                        // The measure reads FactColumn from the same fact table the partition
                        // binds to.
                        measure.Source = new Microsoft.AnalysisServices.DataItem(fct.Type + "_" + fct.Name, mes.FactColumn.Name, Utils.ConvertColumnType(mes.FactColumn.Type));
                        Utils.AddTranslations(mes.Translations, measure, true);
                    }

                    foreach (ExtendedMeasure item in fct.ExtendedMeasures)
                    {
                        // Dispatch is by exact, case-sensitive operation text; any other value,
                        // including MTD or WTD, adds no member here.
                        if (item.Operation == "Custom")
                        {
                            string name = Utils.AnaliticalName(item.Name);
                            // A Custom item supplies only the expression; the fixed format and
                            // visibility are appended so the body fits the CREATE MEMBER form that
                            // CreateMdxMesaure builds.
                            string mdx = item.MDX + ",\n" +
                                         "FORMAT_STRING = \"#,#.00\",\n" +
                                         "VISIBLE = 1;";
                            CreateMdxMesaure(item, name, "", mdx, mdxScript, measureGroup.ID);
                        }
                        //----------------------------------------
                        // YTD
                        //----------------------------------------
                        if (item.Operation == "YTD")
                            GenerateYTD(item, mdxScript, measureGroup.ID);
                        //----------------------------------------
                        // POP
                        //----------------------------------------
                        if (item.Operation == "POP")
                            GeneratePOP(item, mdxScript, measureGroup.ID);
                        //----------------------------------------
                        // YOY
                        //----------------------------------------
                        if (item.Operation == "YOY")
                            GenerateYOY(item, mdxScript, measureGroup.ID);
                        //----------------------------------------
                        // LAST PERIODS
                        //----------------------------------------
                        if (item.Operation == "LAST PERIODS")
                            GenerateLP(item, mdxScript, measureGroup.ID);
                        //----------------------------------------
                        // ROLLING
                        //----------------------------------------
                        if (item.Operation == "ROLLING")
                            GenerateROLLING(item, mdxScript, measureGroup.ID);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the build surfaces as a plain Exception that keeps only the
                // message text.
                throw new Exception(ex.Message);
            }
        }
    }
}
