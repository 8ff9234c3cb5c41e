/*
 * Keeps the customization settings for one Analysis Services measure: its aggregation, format
 * string, visibility, zero handling, staging-column source and display folder. The measure itself
 * is the base class's analytical object, read through the Measure property. The Operation,
 * FormatString and Visible setters write into that measure at once, and
 * SetPropertiesAfterJsonDeserialization repeats those writes. RebuildMeasureObject later writes
 * the description, the source column and the translations. OnBI4NameChanged checks the name
 * against the cube and the parent measure group and records any problem through
 * RefreshObjectState. Clone and GetDuplicateMeasureIndex handle duplicate measures whose IDs end
 * in "_n".
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System.Data.OleDb;
using System.ComponentModel;
using System.Linq;
using System;

using DisplayFolderObject = RenveRex.Model.CustomizationModuleRepository.Tabular.TabularDisplayFolderObject;
namespace RenveRex.Model.CustomizationModuleRepository
{
    public class MeasureObject : CustomizationObjectNamedComponentBase, IMeasureObject
    {
        private MeasureOperation _operation;
        private string _formatString;
        private bool _visible;
        private bool _oppositeSign;
        private string _customSqlViewExpression;

        /// <summary>
        /// Defaults to true. SetMeasureSource maps true to NullProcessing.Automatic and false to
        /// NullProcessing.Preserve.
        /// </summary>
        private bool _zeroAsNull = true;
        private DisplayFolderObject _displayFolderObject;

        [JsonIgnore]
        public Measure Measure
        {
            get
            {
                if (AnalyticalObject != null)
                    return AnalyticalObject as Measure;
                return null;
            }
        }

        public MeasureGroupObject Parent { get; set; }

        public StageColumnObject StageColumn { get; set; }

        [JsonIgnore]
        public string TableName
        {
            get
            {
                if (StageColumn != null && StageColumn.Parent != null)
                    return StageColumn.Parent.TableAlias;
                else
                    return "";
            }
        }

        [JsonIgnore]
        public string MeasureGroupName
        {
            get
            {
                if (Parent != null && Parent.BI4Name != null)
                    return Parent.BI4Name;
                else
                    return string.Empty;
            }
        }

        public string CustomSqlViewExpression
        {
            get { return _customSqlViewExpression; }
            set
            {
                _customSqlViewExpression = value;
                OnPropertyChanged("CustomSqlViewExpression");
            }
        }

        public DisplayFolderObject DisplayFolderObject
        {
            get { return _displayFolderObject; }
            set
            {
                _displayFolderObject = value;
                OnPropertyChanged("DisplayFolderObject");
            }
        }

        #region IMeasureObject implementation

        /// <summary>
        /// The setter writes the new aggregation into the Measure before raising the change
        /// notification.
        /// </summary>
        public MeasureOperation Operation
        {
            get { return _operation; }
            set
            {
                _operation = value;
                SetAnalyticalMeasureAgregation();
                OnPropertyChanged("Operation");
            }
        }

        public string FormatString
        {
            get { return _formatString; }
            set
            {
                _formatString = value;
                SetAnalyticalMeasureFormatString();
                OnPropertyChanged("FormatString");
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                SetAnalyticalMeasureVisibility();
                OnPropertyChanged("Visible");
            }
        }

        public bool OppositeSign
        {
            get { return _oppositeSign; }
            set
            {
                _oppositeSign = value;
                OnPropertyChanged("OppositeSign");
            }
        }

        /// <summary>
        /// Unlike Operation, FormatString and Visible, this setter does not touch the Measure. The
        /// value takes effect only when RebuildMeasureObject runs SetMeasureSource.
        /// </summary>
        public bool ZeroAsNull
        {
            get { return _zeroAsNull; }
            set
            {
                _zeroAsNull = value;
                OnPropertyChanged("ZeroAsNull");
            }
        }

        /// <summary>
        /// Clone sets this to true. It is a plain auto-property and raises no change notification.
        /// </summary>
        public bool IsDuplicate { get; set; }

        #endregion

        [JsonIgnore]
        public bool HasStageColumn
        {
            get { return StageColumn != null; }
        }

        #region Constructors

        /// <summary>
        /// Creates the default analytical measure first, as the two customization constructors
        /// below do.
        /// </summary>
        [JsonConstructor]
        public MeasureObject() : base()
        {
            CreateDefaultAnalyticalObject("Measure");
        }

        /// <summary>
        /// Parent and languages are set before the analytical object is created. The generated
        /// BI4Name uses the group's analytical ID, or an empty string when there is no group or it
        /// has no ID.
        /// </summary>
        public MeasureObject(StageColumnObject stageCol, MeasureGroupObject measGroupObject = null) : base(CustomizationType.CustomMeasure)
        {
            StageColumn = stageCol;
            if (measGroupObject != null)
            {
                Parent = measGroupObject;
                InitializeLanguagesFromParentComponentObject(measGroupObject);
            }          
            CreateDefaultAnalyticalObject("Measure");
            var parentId = (measGroupObject != null && measGroupObject.AnalyticalObjectId != null) ? measGroupObject.AnalyticalObjectId : string.Empty;
            BI4Name = Utils.GenerateMeasureID(StageColumn, parentId);
            // The analytical object exists by now, so these setters also write SUM, the format
            // string and visibility into the new Measure.
            Operation = MeasureOperation.SUM;
            FormatString = "#,#0.00";
            Visible = true;
            OppositeSign = false;
            IsDuplicate = false;
        }
        /// <summary>
        /// This constructor leaves StageColumn null. SetMeasureSource then uses AnalyticalObjectId
        /// as the column name with a numeric(32,16) type.
        /// </summary>
        public MeasureObject(MeasureGroupObject measGroupObject) : base(CustomizationType.CustomMeasureCustom)
        {
            Parent = measGroupObject;
            InitializeLanguagesFromParentComponentObject(measGroupObject);
            CreateDefaultAnalyticalObject("Measure");
            Operation = MeasureOperation.SUM;
            FormatString = "#,#0.00";
            Visible = true;
            OppositeSign = false;
            BI4Name = string.Empty;
        }
        /// <summary>
        /// Copies the aggregation, format string and visibility from the existing measure. The
        /// setters write the same values back into it. A display folder is attached only when one
        /// of the parent cube's folders has the same name.
        /// </summary>
        public MeasureObject(Measure measure) : base(measure)
        {
            Operation = Utils.GetOperationEnum(measure.AggregateFunction);
            FormatString = measure.FormatString;
            Visible = measure.Visible;
            InitializeDisplayFolderObjectFromMeasure(measure);
        }
        #endregion

        /// <summary>
        /// Rewrites the aggregation, format string and visibility into the Measure after the base
        /// class has restored its own state.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();

            SetAnalyticalMeasureAgregation();
            SetAnalyticalMeasureFormatString();
            SetAnalyticalMeasureVisibility();
        }

        /// <summary>
        /// An ArgumentException marks the object Bad_Invalid and returns early, which skips the
        /// parent-collection check below. A name already used by another measure in the cube marks
        /// it Bad_Duplicated.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            try
            {
                base.OnBI4NameChanged();
                if (Parent != null && Parent.ParentCubeObject != null)
                {
                    var otherMeasures = Parent.ParentCubeObject.Cube.AllMeasures.Cast<Measure>().ToList();
                    // The reference comparison leaves out this object's own Measure, so a measure
                    // is never reported as a duplicate of itself.
                    Measure duplicate = otherMeasures.FirstOrDefault(x => x != Measure && x.Name == BI4Name);
                    if (duplicate != null)
                    {
                        string message = $"Another 'Measure' object on '{ duplicate.Parent.Name }' fact has the '{ BI4Name }' name.";
                        this.RefreshObjectState(message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
            catch (ArgumentException ae) { this.RefreshObjectState(ae.Message, CustomizationObjectState.Bad_Invalid); return; }

            // Only objects not yet added to their parent collection are checked against the
            // measure group. A null message means the measure is accepted.
            if (!IsAddedInParentCollection)
            {
                if (Measure != null)
                {
                    // Without a parent there is no measure group to check against.
                    var message = Parent != null ? Parent.CanAddMeasureToMeasureGroup(Measure) : null;
                    if (message != null)
                        this.RefreshObjectState(message, CustomizationObjectState.Bad_Duplicated);
                }
                else
                    this.RefreshObjectState("Analytical object for Measure is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }
        }

        /// <summary>
        /// Measure must be non-null, because it is dereferenced without a check. Standard measures
        /// get a null description; custom ones get their customization type's enum description. The
        /// source is set before the translations.
        /// </summary>
        public void RebuildMeasureObject()
        {
            if (this.CustomizationType == CustomizationType.Standard)
                // Modificare standard
                Measure.Description = null;
            else
                //Modificare custom
                Measure.Description = EnumHelper.GetEnumDescription(this.CustomizationType);

            this.SetMeasureSource();
            this.RebuildTranslations();
        }

        /// <summary>
        /// Clears the Measure's translations and rebuilds them. A null or empty value gets a
        /// generated default caption, which uses the instance default language when the database's
        /// data source can be reached. This path dereferences Parent and Parent.ParentCubeObject.
        /// </summary>
        internal override void RebuildTranslations()
        {
            if (this.Measure != null && this.Translations != null)
            {
                this.Measure.Translations.Clear();
                foreach (var trx in this.Translations)
                {
                    if (trx.Value != null && trx.Value != string.Empty)
                        this.Measure.Translations.Add(trx.Key, trx.Value);
                    else
                    {
                        if (this.Parent.ParentCubeObject.Parent != null && this.Parent.ParentCubeObject.Parent.CustomizationDataSource != null)
                            this.Measure.Translations.Add(trx.Key, base.GenerateDefaultCaptionValue(this.Parent.ParentCubeObject.Parent.CustomizationDataSource.InstanceDefaultLanguage));
                        else
                            this.Measure.Translations.Add(trx.Key, base.GenerateDefaultCaptionValue());
                    }
                }
            }

            // Runs after the translations are rebuilt, because it writes DisplayFolder into the
            // Translation objects just added.
            if (this.CustomizationType != CustomizationType.Standard)
                RebuildDisplayFolderTranslations();
        }

        public override void AddNewLanguage(int code)
        {
            base.AddNewLanguage(code);
        }
        public override void DeleteLanguage(int code)
        {
            base.DeleteLanguage(code);
        }

        //Se foloseste doar la crearea unei masuri create automat pe baza unei coloane de tip masura
        public void SetBI4NameAndInitializeLanguagesForBaseMeasure()
        {
            // Used only for measures created automatically from a staging column; StageColumn and
            // its SourceColumn must be non-null. Source translations are copied only when there is
            // at least one, and the name is generated afterwards.
            if (StageColumn.SourceColumn.Translations != null && StageColumn.SourceColumn.Translations.Count > 0)
                EditTranslations(StageColumn.SourceColumn.Translations);
            BI4Name = Utils.GenerateMeasureName(StageColumn);
        }

        /// <summary>
        /// Sets the folder name on the Measure. For each measure translation: if the folder has a
        /// non-blank entry for that language, that entry is used; a blank entry gets a generated
        /// default caption; a language with no entry gets the plain folder name. With no folder or
        /// an empty name, DisplayFolder becomes null. If the folder's Translations is null, the
        /// translations' folders are left unchanged.
        /// </summary>
        private void RebuildDisplayFolderTranslations()
        {
            if (this.Measure != null)
            {
                if (this.DisplayFolderObject != null && this.DisplayFolderObject.DisplayFolderName != string.Empty)
                {
                    this.Measure.DisplayFolder = this.DisplayFolderObject.DisplayFolderName;

                    if(this.DisplayFolderObject.Translations != null)
                    {
                        foreach(Translation analyticalTranslation in this.Measure.Translations)
                        {
                            if(this.DisplayFolderObject.Translations.Keys.Contains(analyticalTranslation.Language))
                            {
                                var translation = this.DisplayFolderObject.Translations.First(x => x.Key == analyticalTranslation.Language);
                                if (!string.IsNullOrWhiteSpace(translation.Value))
                                {
                                    analyticalTranslation.DisplayFolder = translation.Value;
                                }
                                else
                                {
                                    if (this.Parent.ParentCubeObject.Parent != null && this.Parent.ParentCubeObject.Parent.CustomizationDataSource != null)
                                        analyticalTranslation.DisplayFolder = this.DisplayFolderObject.GenerateDefaultCaptionValue(this.Parent.ParentCubeObject.Parent.CustomizationDataSource.InstanceDefaultLanguage);
                                    else
                                        analyticalTranslation.DisplayFolder = this.DisplayFolderObject.GenerateDefaultCaptionValue();
                                }
                            }
                            else
                                analyticalTranslation.DisplayFolder = this.DisplayFolderObject.DisplayFolderName;
                        }
                    }
                }
                else
                    this.Measure.DisplayFolder = null;
            }
        }

        private void InitializeDisplayFolderObjectFromMeasure(Measure measure)
        {
            if(measure.DisplayFolder != null)
            {
                if(Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.DisplayFolderObjects != null)
                {
                    var displayFolderObject = Parent.ParentCubeObject.DisplayFolderObjects.FirstOrDefault(x => x.DisplayFolderName == measure.DisplayFolder);
                    if (displayFolderObject != null)
                        this.DisplayFolderObject = displayFolderObject;
                }
            }
        }

        /// <summary>
        /// An Operation missing from MeasureAggregationsDictionary leaves the Measure's
        /// AggregateFunction as it was.
        /// </summary>
        private void SetAnalyticalMeasureAgregation()
        {
            if (Measure != null)
            {
                AggregationFunction function;
                if (CustomizationDictionaries.MeasureAggregationsDictionary.TryGetValue(
                    Operation, out function))
                {
                    Measure.AggregateFunction = function;
                }
            }
        }

        private void SetAnalyticalMeasureFormatString()
        {
            if (Measure != null)
            {
                Measure.FormatString = FormatString;
            }
        }
        
        private void SetAnalyticalMeasureVisibility()
        {
            if (Measure != null)
            {
                Measure.Visible = Visible;
            }
        }

        /// <summary>
        /// Parent and its FactObject must be non-null. The table name joins the schema and the DWH
        /// table name with an underscore, so schema "dbo" with table "Sales" gives "dbo_Sales".
        /// </summary>
        private void SetMeasureSource()
        {
            if (this.Measure != null)
            {
                var columnName = string.Empty;
                OleDbType oleDbType = OleDbType.Empty;
                if (HasStageColumn)
                {
                    columnName = Utils.GenerateFactColumnName(StageColumn);
                    oleDbType = Utils.ConvertToOleDbTypeFactColumns(StageColumn.DataType);
                }
                else
                {
                    // Cazul constant -> 
                    columnName = AnalyticalObjectId;
                    oleDbType = Utils.ConvertToOleDbTypeFactColumns("numeric(32,16)");
                }

                // A new DataItem replaces any previous source, so NullProcessing is set on it
                // afterwards every time.
                this.Measure.Source = new DataItem(Parent.FactObject.Schema + "_" + Parent.FactObject.DWHTableName, columnName, oleDbType);

                if (ZeroAsNull)
                    this.Measure.Source.NullProcessing = Microsoft.AnalysisServices.NullProcessing.Automatic;
                else
                    this.Measure.Source.NullProcessing = Microsoft.AnalysisServices.NullProcessing.Preserve;
            }
        }

        /// <summary>
        /// Reads the number after the last underscore of ID and adds one: "M_3" gives 4. If that
        /// part is not a number, as in "Sales_Amount", TryParse leaves 0 and the result is 1.
        /// </summary>
        public int GetDuplicateMeasureIndex()
        {
            int index;
            var parts = ID.Split('_');
            int.TryParse(parts.Last(), out index);
            return index + 1;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the copy shares Parent, StageColumn and
        /// DisplayFolderObject with the original. It gets the ID suffix "_i", a newly created
        /// default analytical object and then a refreshed BI4Name.
        /// </summary>
        public MeasureObject Clone(int i)
        {
            var copy = MemberwiseClone() as MeasureObject;
            copy.IsDuplicate = true;
            copy.ID = this.ID + "_" + i.ToString();
            copy.CreateDefaultAnalyticalObject("Measure");
            copy.RefreshBI4Name();

            return copy;
        }
    }
}
