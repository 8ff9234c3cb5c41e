using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Serialization;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Two models sit side by side: the wrapper objects in the collections below, and the AMO
    /// objects inside Dimension. Most methods must update both, and most validation failures are
    /// recorded as a state on the affected wrapper rather than thrown.
    /// </summary>
    public class DimensionObject : CustomizationObjectNamedComponentBase, IDimensionObject
    {
        #region "Properties"

        /// <summary>
        /// The concrete type depends on the customization type: DwhDimensionMultipleTablesObject
        /// for tables-union dimensions and DwhDimensionSingleTableObject otherwise. Several methods
        /// cast it to the single-table type with `as` or a direct cast, so they require that
        /// variant.
        /// </summary>
        public DwhDimensionObjectBase DwhDimensionObject { get; set; }
        /// <summary>
        /// Holds base attributes (CustomDimAttribute type) and standard attributes reloaded from an
        /// existing AMO dimension. The table-driven generation, the key attribute and the
        /// company/data source attributes all land here.
        /// </summary>
        public ObservableCollection<DimensionAttributeObject> DimensionAttributes { get; set; }
        /// <summary>
        /// Holds attributes of type CustomDimAttributeCustom, such as the generated option-field
        /// description attributes. The JSON constructor does not create it, so code that reads it
        /// checks for null first.
        /// </summary>
        public ObservableCollection<DimensionAttributeObject> CustomDimensionAttributes { get; set; }
        /// <summary>
        /// Hierarchy wrappers; custom ones are reattached to the AMO dimension after JSON load, and
        /// standard ones come from the AMO dimension in the reload constructor.
        /// </summary>
        public ObservableCollection<DimensionHierarchyObject> DimensionHierarchies { get; set; }
        
        /// <summary>
        /// Derived from AnalyticalObject on every read and excluded from JSON; it is null when
        /// there is no analytical object or when that object is not an AMO Dimension.
        /// </summary>
        [JsonIgnore]
        public Dimension Dimension
        {
            get
            {
                return AnalyticalObject != null ? AnalyticalObject as Dimension : null;
            }
        }

        /// <summary>
        /// Delegates to AMO's KeyAttribute, but only after confirming the dimension and its
        /// Attributes collection exist; otherwise it returns null. The reload constructor and
        /// RebuildKeyAttributeAttributeRelationships both branch on this being null.
        /// </summary>
        [JsonIgnore]
        public DimensionAttribute KeyAttribute
        {
            get
            {
                return Dimension != null && Dimension.Attributes != null ? Dimension.KeyAttribute : null;
            }
        }

        /// <summary>
        /// Not serialized, so after JSON load it stays null until something assigns it. While it is
        /// null, name validation marks the dimension Bad_MissingAnalysisObject, translations fall
        /// back to the parameterless default caption, and the cube language cascade does nothing.
        /// </summary>
        [JsonIgnore]
        public CustomizationAnalysisDatabase Parent { get; set; }

        #endregion
        #region "Constructors"

        /// <summary>
        /// Used by JSON deserialization: it creates the default AMO Dimension so Dimension is
        /// non-null, but leaves the collections and DwhDimensionObject for the serializer to fill,
        /// which is why later code tests them for null.
        /// </summary>
        [JsonConstructor]
        public DimensionObject() : base()
        {
            CreateDefaultAnalyticalObject("Dimension");
        }
        /// <summary>
        /// Creates neither the collections, the analytical object nor the warehouse object; all of
        /// them remain null after this constructor.
        /// </summary>
        public DimensionObject(CustomizationType customizationType, List<int> availableLanguages): base(customizationType, availableLanguages)
        {

        }

        /// <summary>
        /// Builds an empty custom dimension: empty collections, a default AMO Dimension, an empty
        /// BI4Name and a single-table warehouse object that receives this dimension as its owner.
        /// </summary>
        public DimensionObject(CustomizationAnalysisDatabase parentDatabase, 
                                CustomizationType customizationType,
                                List<int> availableLanguages) : 
                                base(customizationType, availableLanguages)
        {
            Parent = parentDatabase;

            DimensionAttributes = new ObservableCollection<DimensionAttributeObject>();
            CustomDimensionAttributes = new ObservableCollection<DimensionAttributeObject>();
            DimensionHierarchies = new ObservableCollection<DimensionHierarchyObject>();
            CreateDefaultAnalyticalObject("Dimension");

            BI4Name = string.Empty;
            DwhDimensionObject = new DwhDimensionSingleTableObject(this);
        }

        /// <summary>
        /// Builds a dimension from a source table. The warehouse object must exist before
        /// InitializeDimensionFromTable, because that method casts it to the single-table type and
        /// builds the stage table, the key, company, data source and primary-key attributes through
        /// it.
        /// </summary>
        public DimensionObject(CustomizationAnalysisDatabase parentDatabase,
                                CustomizationType customizationType,
                                List<int> availableLanguages,
                                SourceTable sourceTable) :
                                base(customizationType, availableLanguages)
        {
            Parent = parentDatabase;

            DimensionAttributes = new ObservableCollection<DimensionAttributeObject>();
            CustomDimensionAttributes = new ObservableCollection<DimensionAttributeObject>();
            DimensionHierarchies = new ObservableCollection<DimensionHierarchyObject>();
            CreateDefaultAnalyticalObject("Dimension");

            // The dimension's name is derived from the table through the utility helper rather
            // than passed in by the caller.
            BI4Name = Utils.GenerateNameForDimensionFromTable(sourceTable);
            DwhDimensionObject = new DwhDimensionSingleTableObject(this);

            // The stage table returned by the initializer is not used here.
            InitializeDimensionFromTable(sourceTable);
            
            // Source table translations, when present, are copied onto the dimension after its
            // attributes are built.
            if (sourceTable.Translations != null)            
                EditTranslations(sourceTable.Translations);
            
        }

        /// <summary>
        /// Builds a field-driven dimension whose BI4Name is the given id. The customization type
        /// selects both the warehouse variant and the initializer; a type that matches none of the
        /// branches leaves DwhDimensionObject null.
        /// </summary>
        public DimensionObject(CustomizationAnalysisDatabase parentDatabase,
                            CustomizationType customizationType,
                            List<int> availableLanguages, 
                            string id,
                            StageColumnObject stageColumn) : 
                            base(customizationType, availableLanguages)
        {
            Parent = parentDatabase;

            DimensionAttributes = new ObservableCollection<DimensionAttributeObject>();
            CustomDimensionAttributes = new ObservableCollection<DimensionAttributeObject>();
            DimensionHierarchies = new ObservableCollection<DimensionHierarchyObject>();
            CreateDefaultAnalyticalObject("Dimension");
            BI4Name = id;

            // Plain field: single-table warehouse object, key attribute, and a name attribute
            // taken from the stage column.
            if (customizationType == CustomizationType.CustomDimFromField)
            {
                DwhDimensionObject = new DwhDimensionSingleTableObject(this);
                InitializeDimensionFromField(stageColumn);
            }
            else if (customizationType == CustomizationType.CustomDimFromOptionField)
            {
                DwhDimensionObject = new DwhDimensionSingleTableObject(this);
                InitializeDimensionFromOptionField(stageColumn);
            }
            else if (customizationType == CustomizationType.CustomDimFromField)
            {
                DwhDimensionObject = new DwhDimensionSingleTableObject(this);
                InitializeDimensionFromField(stageColumn);
            }
            else if (customizationType == CustomizationType.CustomDimFromTablesUnion)
            {
                DwhDimensionObject = new DwhDimensionMultipleTablesObject(this);
                InitializeDimensionFromTablesUnion(stageColumn);
            }

        }

        /// <summary>
        /// Wraps an existing AMO dimension. Wrappers are rebuilt from its attributes and
        /// hierarchies, and the warehouse table is inferred from the key attribute's first key
        /// column binding. Example: a key bound to table "dim_Customer", column "CustomerKey",
        /// gives stage table id "Customer" and a primary key "CustomerKey" of type "int"; with no
        /// key attribute, Dimension.ID is the table id.
        /// </summary>
        public DimensionObject(Dimension dim, CustomizationAnalysisDatabase parentDatabase) : base(dim)
        {
            DimensionAttributes = new ObservableCollection<DimensionAttributeObject>();
            CustomDimensionAttributes = new ObservableCollection<DimensionAttributeObject>();
            DimensionHierarchies = new ObservableCollection<DimensionHierarchyObject>();

            // Parent is left unset when null is passed, so it keeps whatever the base constructor
            // gave it.
            if (parentDatabase != null)
                Parent = parentDatabase;

            // Both reloads run before the key attribute lookup below, which searches
            // DimensionAttributes for the wrapper of the AMO key attribute.
            ReloadAttributeObjectsFromAnalyticalDimension();
            ReloadHierarchyObjectsFromAnalysisDimension();

            if (KeyAttribute != null)
            {
                // Assumes the first key column is bound through a ColumnBinding; any other binding
                // type makes this cast throw InvalidCastException.
                var stageTableId = ((ColumnBinding)KeyAttribute.KeyColumns[0].Source).TableID;
                var keyCol = ((ColumnBinding)KeyAttribute.KeyColumns[0].Source).ColumnID;

                // Replace removes every occurrence of "dim_", not only a leading one:
                // "dim_dim_Item" becomes "Item".
                stageTableId = stageTableId.Replace("dim_", "");

                DwhDimensionObject = new DwhDimensionSingleTableObject(this, stageTableId, true);
                // The primary key takes the key column's ID as its name and is typed "int" no
                // matter what the AMO column type is.
                DwhDimensionObject.InitPrimaryKeyForExistingStdDimension(keyCol, "int");

                // Links the AMO key attribute's wrapper to the warehouse primary key, found by
                // reference to the AMO object, so GetKeyAttDwhName and GetKeyAttDwhColType can
                // resolve a column. If the key attribute was skipped during reload because of a
                // custom description, no wrapper is found and nothing is linked.
                if(DwhDimensionObject.TablePrimaryKey != null)
                {
                    var atribute = DimensionAttributes.FirstOrDefault(x=>x.DimensionAttribute == KeyAttribute);
                    if (atribute != null)
                        atribute.DwhColumn = DwhDimensionObject.TablePrimaryKey;
                }
            }
            else
                DwhDimensionObject = new DwhDimensionSingleTableObject(this, Dimension.ID, true);

        }
        /// <summary>
        /// True only for CustomDimFromTable; CustomOverridenDimFromTable also generates base
        /// attributes from its table, yet returns false here.
        /// </summary>
        public bool CanManageDimension() => CustomizationType == CustomizationType.CustomDimFromTable;

        #endregion

        #region "Methods"

        /// <summary>
        /// Order matters: base state first, then the warehouse table name and stage links, then the
        /// option-field source check, then base attributes, custom attributes and hierarchies are
        /// reattached to the AMO dimension, whose Attributes and Hierarchies the JSON does not
        /// carry.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();

            //Modeliranje dim objekata
            try
            {                
                // With no warehouse object, renaming and stage relinking are skipped, but the
                // option-field check below still dereferences it.
                if (DwhDimensionObject != null)
                {
                    // The same rename pair runs in OnAnalyticalComponentAddedInParentCollection,
                    // so a loaded dimension gets the same table naming as one just added to its
                    // database.
                    DwhDimensionObject.SetDwhTableName(AnalyticalObjectId);
                    DwhDimensionObject.RenamePrimaryKey();

                    // Restores the links from warehouse columns to stage table objects, which the
                    // option-field check and later attribute code read through
                    // DwhColumn.StageColumn.
                    DwhDimensionObject.SetStageTableObjectsAfterDeserialization();
                }
                //check all columns are filled in for option field target dim
                if (CustomizationType == CustomizationType.CustomDimFromOptionField)
                {
                    // Throws unless some column has a SourceColumn-typed source whose
                    // OptionFieldValues is non-null.
                    if (!DwhDimensionObject.DwhColumns.Any(x => (x.StageColumn != null) && (x.StageColumn.SourceColumn != null) && 
                            (x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn)) && 
                            ((SourceColumn)x.StageColumn.SourceColumn).OptionFieldValues != null))                    
                            throw new NullReferenceException("Mising source for option field!");
                }
            }
            catch (NullReferenceException ex)
            {
                // Every NullReferenceException from the block, including the option-field failure
                // and one raised when DwhDimensionObject is null for an option-field dimension, is
                // rethrown as a new exception that keeps only the message.
                throw new NullReferenceException(ex.Message);
            }

            // Only CustomDimAttribute entries are processed; standard attributes in the same list
            // are left as they are.
            foreach (var dimAtt in DimensionAttributes.Where(x=>x.CustomizationType == CustomizationType.CustomDimAttribute))
            {
                dimAtt.SetPropertiesAfterJsonDeserialization();
                // The Contains test is by AnalyticalObjectId, so an attribute already in the AMO
                // collection is not added twice. An Add failure here is not caught, unlike in the
                // custom-attribute loop below.
                if (dimAtt.IsAddedInParentCollection && !Dimension.Attributes.Contains(dimAtt.AnalyticalObjectId))
                    Dimension.Attributes.Add(dimAtt.DimensionAttribute);

                // Refreshes the display name after the AMO attribute is attached.
                dimAtt.RefreshBI4Name();
            }
            if(CustomDimensionAttributes != null)
            {
                // A lazy query over a list that RemoveCustomDimensionAttributeObject shrinks
                // inside the loop; Count and each ElementAt re-run the filter against the current
                // list.
                var customDimAtts = CustomDimensionAttributes.Where(x => x.CustomizationType == CustomizationType.CustomDimAttributeCustom);
                // Walks backwards so a removal does not shift positions not yet visited. Example:
                // three matches at positions 0, 1 and 2; if position 2 is removed, the next pass
                // (i = 1) still reaches the element it expects.
                for (int i = customDimAtts.Count() - 1; i >= 0; i--)
                {
                    var dimAtt = customDimAtts.ElementAt(i);

                    dimAtt.SetPropertiesAfterJsonDeserialization();
                    if (dimAtt.IsAddedInParentCollection && !Dimension.Attributes.Contains(dimAtt.AnalyticalObjectId))
                    {
                        try
                        {
                            // The first attempt uses the attribute's current name. If AMO rejects
                            // it, the name is set to the wrapper's ID and the add is tried again;
                            // a second failure discards the attribute.
                            Dimension.Attributes.Add(dimAtt.DimensionAttribute);
                        }
                        catch(Exception)
                        {
                            try
                            {
                                dimAtt.DimensionAttribute.Name = dimAtt.ID;
                                Dimension.Attributes.Add(dimAtt.DimensionAttribute);
                            }
                            catch(Exception)
                            {
                                // Removal also clears order-by, name-column and rollup references
                                // to it and removes the hierarchy levels sourced from it; continue
                                // skips RefreshBI4Name for the discarded object.
                                RemoveCustomDimensionAttributeObject(dimAtt);
                                continue;
                            }

                        }
                    }
                    
                    dimAtt.RefreshBI4Name();                        
                        
                }
            }
                        
            // Iterated backwards because RemoveAt(i) happens inside the loop. Non-custom
            // hierarchies are skipped. A custom hierarchy stays only if it is flagged as added and
            // AMO's CanAdd accepts it; otherwise it is dropped from the wrapper list, and the
            // error text is not used.
            if (DimensionHierarchies != null)
                for (int i = DimensionHierarchies.Count - 1; i >= 0; i--)
                {
                    var dimHier = DimensionHierarchies[i];
                    if (dimHier.CustomizationType != CustomizationType.CustomDimHierarchy) continue;

                    dimHier.SetPropertiesAfterJsonDeserialization();

                    string error;
                    if(dimHier.IsAddedInParentCollection && Dimension.Hierarchies.CanAdd(dimHier.Hierarchy, out error))
                        Dimension.Hierarchies.Add(dimHier.Hierarchy);
                    else
                        DimensionHierarchies.RemoveAt(i);
                }
        }

        /// <summary>
        /// Base validation failures arrive as ArgumentException and become a Bad_Invalid state
        /// instead of propagating. A dimension not yet in its parent collection is then checked
        /// against the database's Dimensions with CanAdd, so a clash is reported as Bad_Duplicated
        /// before it is added. A dimension already added skips that check.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            try
            {
                base.OnBI4NameChanged();
            }
            catch (ArgumentException ex)
            {
                RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }

            //Provera validnosti imena samo za field objekte, za standardne nemamo objekat u AS
            if (!IsAddedInParentCollection)
            {
                if (Parent != null && Parent.AnalysisDatabase != null && AnalyticalObject != null)
                {
                    string error = string.Empty;
                    if (!Parent.AnalysisDatabase.Dimensions.CanAdd(Dimension, out error))
                    {
                       RefreshObjectState(error, CustomizationObjectState.Bad_Duplicated);
                    }
                }
                else
                {
                    // Reached when Parent, its AnalysisDatabase or the analytical object is
                    // missing, which includes a freshly loaded dimension whose Parent has not been
                    // set.
                    RefreshObjectState("Analytical object for dimension or database is missing!",CustomizationObjectState.Bad_MissingAnalysisObject);                
                }
            }
                    
        }

        /// <summary>
        /// Returns false at the first problem: a name state other than OK, no base or custom
        /// attributes of the two custom types, an attribute that fails its structure check, a
        /// hierarchy with no levels, or a custom or combined hierarchy that fails its own check.
        /// Example: a dimension holding only standard attributes reloaded from AMO returns false at
        /// the count check.
        /// </summary>
        public bool RefreshDimensionState()
        {
            //Vraca false ukoliko dim nije okej
            if (NameState != CustomizationObjectState.OK) return false;

            // Base and custom attributes are pooled so the non-empty rule and the structure check
            // apply to both lists at once.
            List<DimensionAttributeObject> allDimAtts = new List<DimensionAttributeObject>();

            if(DimensionAttributes != null)
                allDimAtts.AddRange(DimensionAttributes.Where(x=>x.CustomizationType == CustomizationType.CustomDimAttribute));
            if(CustomDimensionAttributes != null)
                allDimAtts.AddRange(CustomDimensionAttributes.Where(x=> x.CustomizationType == CustomizationType.CustomDimAttributeCustom));

            if (allDimAtts.Count == 0) return false;

            foreach (var allDimAtt in allDimAtts)
                if (!allDimAtt.IsDimensionAttributeOkStructured()) return false;
            if(DimensionHierarchies != null)
                foreach (var dimHier in DimensionHierarchies)
                {
                    // Any hierarchy with zero levels fails, whatever its customization type; the
                    // structure check below runs only for custom and combined hierarchies.
                    if (dimHier.HierarchyLevels.Count == 0 ) return false;

                    //provera hijerarhija
                    if (dimHier.CustomizationType == CustomizationType.CustomDimHierarchy ||
                        dimHier.CustomizationType == CustomizationType.CombinedDimHierarchy )
                        if (!dimHier.IsHierarchyOkStructured()) return false;
                }

            return true;

        }

        /// <summary>
        /// Only WizardException from GetKeyAtt (no key, or more than one) becomes an empty string;
        /// a key attribute whose DwhColumn is null still throws NullReferenceException here.
        /// </summary>
        public string GetKeyAttDwhName()
        {
            try
            {
                var keyAtt = GetKeyAtt();
                return keyAtt.DwhColumn.ColumnName;
            }
            catch (WizardException ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gathers, from both attribute lists, the entries that are added on the dimension and have
        /// Key usage. Zero or more than one throws WizardException "ERROR_W32"; exactly one is
        /// returned. Example: the key created by InitKeyAttribute plus a custom attribute switched
        /// to Key makes two, and the call throws.
        /// </summary>
        public DimensionAttributeObject GetKeyAtt()
        {
            var atts = new List<DimensionAttributeObject>();

            if(DimensionAttributes != null)
                atts.AddRange(DimensionAttributes.Where(x =>x.IsAddedOnDimension && x.AttributeUsage == AttributeUsage.Key));
            if(CustomDimensionAttributes != null)
                atts.AddRange(CustomDimensionAttributes.Where(x=>x.IsAddedOnDimension && x.AttributeUsage == AttributeUsage.Key));

            if(atts.Count == 0)
            {
                throw new WizardException("ERROR_W32", string.Format("Key attribute is not specified on dimension {0}.", BI4Name), null, "DimensionObject.GetKeyAtt");
                
            }

            if(atts.Count > 1)
            {
                throw new WizardException("ERROR_W32",string.Format("To many key attributes specified on dimension {0}. Only one is allowed.",BI4Name),null, "DimensionObject.GetKeyAtt");
            }

            return atts.FirstOrDefault();

        }

        /// <summary>
        /// Same lookup as GetKeyAttDwhName, returning the key column's data type, with an empty
        /// string when there is no single key attribute.
        /// </summary>
        public string GetKeyAttDwhColType()
        {
            try
            {
                var keyAtt = GetKeyAtt();
                return keyAtt.DwhColumn.ColumnDataType;
            }
            catch (WizardException ex)
            {
                return string.Empty;
            }
        }

        
        #endregion

        #region "Public actions"
        /// <summary>
        /// Order: description and compatibility level, translations, the key check, base attribute
        /// generation with the warehouse rebuild, then every base attribute, custom attribute and
        /// hierarchy, and the key attribute's relationships last so they cover every attribute
        /// present after the earlier steps. Any exception is rethrown as WizardException
        /// "ERROR_W32" carrying the original message and the caught exception's inner exception.
        /// </summary>
        public override void Rebuild()
        {
            try
            {
                //Description 
                if (CustomizationType == CustomizationType.Standard)
                    Dimension.Description = null;
                else
                    Dimension.Description = CustomizationType.GetEnumDescription();
                                
                // Reassigned on every rebuild, so whatever value the loaded AMO dimension carried
                // is replaced.
                Dimension.StringStoresCompatibilityLevel = 1100;
                // Translations are rebuilt before any attribute work, from the dictionary held on
                // this wrapper.
                RebuildTranslations();

                //dodatna logika za sambo dimenziju
                if (CustomizationType != CustomizationType.CustomDimFromSelfJoin)
                    GetKeyAtt();

                
                //update or generate basic dimension attributes
                GenerateBaseDimensionAttributes();
                // DimensionAttributes is read without a null check, unlike the custom and
                // hierarchy lists.
                foreach (DimensionAttributeObject dimAtt in DimensionAttributes)
                    dimAtt.RebuildDimensionAttributeObject();

                //rebuild dim atts
                if (CustomDimensionAttributes != null)
                {
                    foreach (DimensionAttributeObject dimAtt in CustomDimensionAttributes)
                        dimAtt.RebuildDimensionAttributeObject();
                }

                if (DimensionHierarchies != null)
                {
                    foreach (DimensionHierarchyObject dimHierarchy in DimensionHierarchies)
                        dimHierarchy.Rebuild();
                }

                // Runs after all attribute rebuilds so the relationship list matches the final
                // Dimension.Attributes.
                RebuildKeyAttributeAttributeRelationships();
            }
            catch(Exception ex)
            {
                throw new WizardException("ERROR_W32", ex.Message, ex.InnerException, "DimensionObject.RebuildDimension");
            }
            
        }
        
        /// <summary>
        /// Both table-based types sync base attributes with the stage columns, and only
        /// CustomDimFromTable also gets description attributes for option-field index columns. The
        /// warehouse dimension is rebuilt for every type, after any attribute changes.
        /// </summary>
        public void GenerateBaseDimensionAttributes()
        {
            if (CustomizationType == CustomizationType.CustomDimFromTable ||
                CustomizationType == CustomizationType.CustomOverridenDimFromTable )
            {
                GenerateBaseDimensionAttributesForTableDim();

                if (CustomizationType == CustomizationType.CustomDimFromTable)
                    GenerateCustomAttributesForDistinctEnumKeyFields();
            }

            DwhDimensionObject.RebuildDwhDimension();
        }
        
        /// <summary>
        /// Clears the AMO key attribute's relationships and adds one for each attribute whose usage
        /// is not Key, by ID. Example: attributes Key, Name and City leave the key with
        /// relationships to Name and City. Nothing happens when there is no key attribute.
        /// </summary>
        private void RebuildKeyAttributeAttributeRelationships()
        {            
            if(KeyAttribute != null)
            {
                //clear existing relations
                KeyAttribute.AttributeRelationships.Clear();

                //add all attributes that are not keys
                foreach(DimensionAttribute dimAtt in Dimension.Attributes)
                {
                    if (dimAtt.Usage == AttributeUsage.Key) continue;

                    KeyAttribute.AttributeRelationships.Add(dimAtt.ID);
                }
            }

        }
        /// <summary>
        /// Builds the path by plain concatenation: folder "out" and ID "Customer" give
        /// "out\Customer.dim"; a folder ending in a backslash gets a doubled separator.
        /// </summary>
        public void SaveDimension(string folderPath)
        {
            string fileName = folderPath + "\\" + Dimension.ID + ".dim";
            DynamicUdmSerializer.Serialize(fileName, Dimension);            
        }
        /// <summary>
        /// Clears the AMO translations and writes one entry per language in Translations. A null or
        /// empty value is replaced by a generated default caption, using the data source's instance
        /// default language when Parent and its data source exist. Nothing happens without a
        /// Dimension or a Translations dictionary.
        /// </summary>
        internal override void RebuildTranslations()
        {
            if (Dimension != null && Translations != null)
            {
                Dimension.Translations.Clear();

                foreach(var translationPair in Translations)
                {
                    if(translationPair.Value != null && translationPair.Value != string.Empty)
                        Dimension.Translations.Add(translationPair.Key, translationPair.Value);
                    else
                    {
                        if (Parent != null && Parent.CustomizationDataSource != null)
                            Dimension.Translations.Add(translationPair.Key, GenerateDefaultCaptionValue(Parent.CustomizationDataSource.InstanceDefaultLanguage));
                        else
                            Dimension.Translations.Add(translationPair.Key, GenerateDefaultCaptionValue());
                    }
                }

            }
        }
        
        /// <summary>
        /// Dodaje jezik na dimenziju i sve nize atribute
        /// </summary>
        /// <param name="code"></param>
        public override void AddNewLanguage(int code)
        {
            // The base call updates this object's own translations first. Each child list is
            // skipped when null, and cube dimension action items are reached only when this
            // dimension is in its parent collection.
            base.AddNewLanguage(code);

            if(DimensionAttributes != null)
            {
                foreach (DimensionAttributeObject dimAtt in DimensionAttributes)
                    dimAtt.AddNewLanguage(code);
            }

            if(CustomDimensionAttributes != null)
            {
                foreach (DimensionAttributeObject dimAtt in CustomDimensionAttributes)
                    dimAtt.AddNewLanguage(code);
            }

            if(DimensionHierarchies != null)
            {
                foreach (DimensionHierarchyObject dimHier in DimensionHierarchies)
                    dimHier.AddNewLanguage(code);
            }

            if(IsAddedInParentCollection)
                AddNewLanguageOnAllRelatedCubeDimensionsAcrossCubes(code);
        }

        /// <summary>
        /// Brise jezik na dimenziju i sve nize atribute
        /// </summary>
        /// <param name="code"></param>
        public override void DeleteLanguage(int code)
        {
            // Mirrors AddNewLanguage in the same order, so a language added and then deleted
            // touches the same set of objects.
            base.DeleteLanguage(code);

            if(DimensionAttributes != null)
            {
                foreach (DimensionAttributeObject dimAtt in DimensionAttributes)
                    dimAtt.DeleteLanguage(code);
            }

            if(CustomDimensionAttributes != null)
            {
                foreach (DimensionAttributeObject dimAtt in CustomDimensionAttributes)
                    dimAtt.DeleteLanguage(code);
            }

            if(DimensionHierarchies != null)
            {
                foreach (DimensionHierarchyObject dimHier in DimensionHierarchies)
                    dimHier.DeleteLanguage(code);
            }

            if(IsAddedInParentCollection)
                DeleteLanguageOnAllRelatedCubeDimensionsAcrossCubes(code);
        }

        /// <summary>
        /// Pozivaju se samo ako je targetDimenzija dodata u bazu - IsAddedInParentCollection = true
        /// </summary>
        /// <param name="code"></param>
        private void AddNewLanguageOnAllRelatedCubeDimensionsAcrossCubes(int code)
        {
            // Walks every cube's measure groups and their six action-item lists, updating items
            // that are marked Deploy and reference this object by identity. Items not marked
            // Deploy are not updated. A new action-item list added to measure groups must be added
            // here and in the delete method.
            if (Parent != null && Parent.CubeObjects != null)
                foreach (var cube in Parent.CubeObjects)
                {
                    if (cube.MeasureGroupObjects != null)
                        foreach (var mg in cube.MeasureGroupObjects)
                        {
                            if (mg.DimensionActionItemsFromField != null)
                                foreach (var cMeasures in mg.DimensionActionItemsFromField.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.AddNewLanguage(code);
                                    }
                                }
                            if (mg.DimensionActionItemsFromOptionField != null)
                                foreach (var cMeasures in mg.DimensionActionItemsFromOptionField.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.AddNewLanguage(code);
                                    }
                                }
                            if (mg.DimensionActionItemsFromTablesUnion != null)
                                foreach (var cMeasures in mg.DimensionActionItemsFromTablesUnion.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.AddNewLanguage(code);
                                    }
                                }
                            if (mg.DimensionActionItemsCustom != null)
                                foreach (var cMeasures in mg.DimensionActionItemsCustom.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.AddNewLanguage(code);
                                    }
                                }
                            if (mg.DimensionActionItemsFromRelation != null)
                                foreach (var cMeasures in mg.DimensionActionItemsFromRelation.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.AddNewLanguage(code);
                                    }
                                }
                            if (mg.DimensionActionItemsManyToMany != null)
                                foreach (var cMeasures in mg.DimensionActionItemsManyToMany.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.AddNewLanguage(code);
                                    }
                                }
                        }
                }
        }

        /// <summary>
        /// Same traversal and filters as AddNewLanguageOnAllRelatedCubeDimensionsAcrossCubes,
        /// calling DeleteLanguage instead.
        /// </summary>
        private void DeleteLanguageOnAllRelatedCubeDimensionsAcrossCubes(int code)
        {
            if (Parent != null && Parent.CubeObjects != null)
                foreach (var cube in Parent.CubeObjects)
                {
                    if (cube.MeasureGroupObjects != null)
                        foreach (var mg in cube.MeasureGroupObjects)
                        {
                            if (mg.DimensionActionItemsFromField != null)
                                foreach (var cMeasures in mg.DimensionActionItemsFromField.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.DeleteLanguage(code);
                                    }
                                }
                            if (mg.DimensionActionItemsFromOptionField != null)
                                foreach (var cMeasures in mg.DimensionActionItemsFromOptionField.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.DeleteLanguage(code);
                                    }
                                }
                            if (mg.DimensionActionItemsFromTablesUnion != null)
                                foreach (var cMeasures in mg.DimensionActionItemsFromTablesUnion.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.DeleteLanguage(code);
                                    }
                                }
                            if (mg.DimensionActionItemsCustom != null)
                                foreach (var cMeasures in mg.DimensionActionItemsCustom.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.DeleteLanguage(code);
                                    }
                                }
                            if (mg.DimensionActionItemsFromRelation != null)
                                foreach (var cMeasures in mg.DimensionActionItemsFromRelation.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.DeleteLanguage(code);
                                    }
                                }
                            if (mg.DimensionActionItemsManyToMany != null)
                                foreach (var cMeasures in mg.DimensionActionItemsManyToMany.Where(x => x.Deploy))
                                {
                                    if (cMeasures.DimensionObject == this)
                                    {
                                        cMeasures.DeleteLanguage(code);
                                    }
                                }
                        }
                }
        }

        /// <summary>
        /// Vraća poruku grešku ukoliko se dati attribut ne može dodati u dimenziju
        /// Provera na nivou naziva attributa i usage
        /// Provera provera na nivou KeyColumna se ne vrši
        /// </summary>
        /// <param name="dimAtt"></param>
        /// <returns></returns>
        public string CanAddDimensionAttributeToDimension(DimensionAttribute dimAtt)
        {
            // The outcome is whatever CanAdd writes to error; its boolean result is not used, so
            // callers judge success from the returned string. A missing dimension gives a fixed
            // message.
            string error = string.Empty;

            if (Dimension != null)
                Dimension.Attributes.CanAdd(dimAtt, out error);
            else
                return "Analytical object for Dimension is missing!";

            return error;
        }
        #endregion
        #region "Private actions"

        /// <summary>
        /// Prunes first, then, for each used stage column that has a source, finds the base
        /// attribute bound to it. A missing attribute is created; it goes on every area when the
        /// column is used on analysis, and only into the wrapper list otherwise. An existing
        /// attribute not yet on the AMO dimension is attached once its column becomes used on
        /// analysis. Requires the single-table warehouse object because of the cast below.
        /// </summary>
        private void GenerateBaseDimensionAttributesForTableDim()
        {
            //1. Kreiranje dimatt objekata za postojece kolone koje nemaju dimatt
            RemoveUnusuedBaseDimensionAttributeObjects();
            //2. Ukolink postoji dimensionAttObject a dwh kolona ima Use = false 
            //a dimAttribute je dodat na dimenziju ukloniti ga sa dimenzije

            foreach(var stageTable in ((DwhDimensionSingleTableObject)DwhDimensionObject).Stage.Tables)
            {
                foreach (var stageColumn in stageTable.Columns.Where(x=>x.SourceColumn!=null && x.Use))
                {
                    //pronadji atribut koji odgovara stage koloni
                    var dimAtt = DimensionAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null &&
                                                                    x.DwhColumn.StageColumn.Equals(stageColumn));

                    if (dimAtt == null)
                    {
                        dimAtt = new DimensionAttributeObject(this, stageColumn,false,true, AttributeUsage.Regular);

                        if (stageColumn.UseOnAnalysis)
                            AddDimensionAttributeObjectOnAllAreas(dimAtt);
                        else
                            AddDimensionAttributeObject(dimAtt,false);
                           
                    }
                    else
                    {
                        //ukoliko je posotjeci attribut za stage kolonu na dimenziji, ali atribut nije primenjen na DIM.Attributes kolekciju
                        if (stageColumn.UseOnAnalysis && dimAtt.IsAddedOnDimension == false)
                        {                            
                            // Attaches to the AMO dimension only; the warehouse column and stage
                            // flags are already set for this column.
                            AddDimensionAttributeObjectOnAnalyis(dimAtt);
                            // The display name is reset to the stage column's name as it stands.
                            dimAtt.BI4Name = dimAtt.DwhColumn.StageColumn.Name;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks backwards because both removal paths can take the attribute out of
        /// DimensionAttributes. A stage column no longer in use removes the attribute from every
        /// area; a column still used but no longer on analysis detaches only the AMO attribute and
        /// keeps the wrapper. Attributes without a stage column, such as the key, are untouched.
        /// </summary>
        private void RemoveUnusuedBaseDimensionAttributeObjects()
        {
            for(int i=DimensionAttributes.Count - 1; i>=0; i--)
            {
                var dimAtt = DimensionAttributes[i];

                if (dimAtt.DwhColumn != null && dimAtt.DwhColumn.StageColumn != null &&
                        !dimAtt.DwhColumn.StageColumn.Use )                
                    RemoveDimensionAttributeObjectOnAllAreas(dimAtt);
                else if (dimAtt.DwhColumn != null && dimAtt.DwhColumn.StageColumn != null
                    && dimAtt.DwhColumn.StageColumn.Use && 
                    dimAtt.DwhColumn.StageColumn.UseOnAnalysis == false && 
                    dimAtt.IsAddedOnDimension == true)
                    RemoveDimensionAttributeObject(dimAtt,true);
                
            }
            
        }
        /// <summary>
        /// Stops early if the AMO or wrapper add fails, leaving warehouse columns and stage flags
        /// unchanged. On success the warehouse column is added once, the stage column is forced
        /// back to Use and UseOnAnalysis, and BI4Name becomes the stage column name stripped of
        /// characters SSAS rejects.
        /// </summary>
        public void AddDimensionAttributeObjectOnAllAreas(DimensionAttributeObject dimAttObject)
        {
            if (!AddDimensionAttributeObject(dimAttObject)) return;
            
            //dwh address

            if (dimAttObject.DwhColumn != null)
            {
                if (!DwhDimensionObject.DwhColumns.Contains(dimAttObject.DwhColumn))
                    DwhDimensionObject.DwhColumns.Add(dimAttObject.DwhColumn);

                //Ako je dwh kolona stage kolona tada je stage vraca na Use i UseOnAnalysis = true
                if (dimAttObject.DwhColumn.StageColumn != null)
                {
                    dimAttObject.DwhColumn.StageColumn.Use = true;
                    dimAttObject.DwhColumn.StageColumn.UseOnAnalysis = true;
                    dimAttObject.BI4Name = Utils.ClearInvalidSSASCharacters(dimAttObject.DwhColumn.StageColumn.Name);
                }

            }
        }
        /// <summary>
        /// Removes the warehouse column, switches the stage column off and clears its custom SQL
        /// expression, then removes the wrapper and AMO attribute. UseOnAnalysis is left as it was.
        /// </summary>
        public void RemoveDimensionAttributeObjectOnAllAreas(DimensionAttributeObject dimAttObject)
        {

            //dwh
            if (dimAttObject.DwhColumn != null)
            {
                if (DwhDimensionObject.DwhColumns.Contains(dimAttObject.DwhColumn))
                    DwhDimensionObject.DwhColumns.Remove(dimAttObject.DwhColumn);


                //Ako je dwh kolona stage kolona tada je stage vraca na Use = false
                if (dimAttObject.DwhColumn.StageColumn != null)
                {
                    dimAttObject.DwhColumn.StageColumn.Use = false;
                    dimAttObject.DwhColumn.StageColumn.CustomSqlViewExpression = null;
                }
            }
            //analysis

            RemoveDimensionAttributeObject(dimAttObject);
        }

        /// <summary>
        /// After the full removal, also drops the column from the warehouse index key columns and,
        /// for a single-table-core warehouse object (including derived types), removes the stage
        /// column from the stage itself.
        /// </summary>
        internal void DeleteAttributeWithoutSouce(DimensionAttributeObject dimAttObject)
        {
            RemoveDimensionAttributeObjectOnAllAreas(dimAttObject);
            
            //remove stagecolumn from IndexKeyColumnsCollection     
            if (DwhDimensionObject.DimensionIndex != null && 
                (DwhDimensionObject.DimensionIndex.KeyColumns != null) && 
                (DwhDimensionObject.DimensionIndex.KeyColumns.Contains(dimAttObject.DwhColumn)))
                      DwhDimensionObject.DimensionIndex.KeyColumns.Remove(dimAttObject.DwhColumn);

            if (DwhDimensionObject is DwhDimensionSingleTableCore && dimAttObject.DwhColumn!=null && dimAttObject.DwhColumn.StageColumn!=null)
            {                
                ((DwhDimensionSingleTableCore)DwhDimensionObject).Stage.RemoveStageColumn(dimAttObject.DwhColumn.StageColumn);
            }
        }

        /// <summary>
        /// Returns false and marks this dimension Bad_MissingAnalysisObject when there is no AMO
        /// dimension, whatever addOnAnalysis is. The wrapper is added at most once per
        /// AnalyticalObjectId, and only after the AMO add succeeds or is skipped.
        /// </summary>
        internal bool AddDimensionAttributeObject(DimensionAttributeObject dimAttObject, bool addOnAnalysis = true)
        {
            if (Dimension == null)
            {
                RefreshObjectState("Analytical object for Dimension is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                return false;
            }

            if (addOnAnalysis)
            {
                if(!AddDimensionAttributeObjectOnAnalyis(dimAttObject)) return false;
            }
            
            if (!DimensionAttributes.Any(x => x.AnalyticalObjectId == dimAttObject.AnalyticalObjectId))
                DimensionAttributes.Add(dimAttObject);

            return true;
        }

        /// <summary>
        /// An attribute whose ID is already in the AMO collection counts as success without
        /// changing IsAddedOnDimension. An AMO add failure is recorded as Bad_Duplicated on the
        /// attribute, and a missing AMO attribute as Bad_MissingAnalysisObject. The caller must
        /// ensure Dimension is non-null, because this method dereferences it.
        /// </summary>
        internal bool AddDimensionAttributeObjectOnAnalyis(DimensionAttributeObject dimAttObject)
        {
            //add custom dim att to ASdimension
            if (dimAttObject.DimensionAttribute != null)
            {
                if (!Dimension.Attributes.Contains(dimAttObject.AnalyticalObjectId))
                {
                    try
                    {
                        Dimension.Attributes.Add(dimAttObject.DimensionAttribute);
                        dimAttObject.IsAddedOnDimension = true;
                    }

                    catch (Exception ex)
                    {
                        dimAttObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }

                }
            }
            else
            {
                dimAttObject.RefreshObjectState("Analytical object for DimensionAttribute is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Order: order-by references to the attribute's ID are cleared, and the AMO attribute is
        /// detached by reference. Unless removeOnlyAnalysis is set, the wrapper, its custom index
        /// column and any name or rollup references are removed as well. Hierarchy levels sourced
        /// from the attribute are removed in both modes.
        /// </summary>
        public void RemoveDimensionAttributeObject(DimensionAttributeObject dimAttObject, bool removeOnlyAnalysis = false)
        {
            //reset refered OrderByAttributeIds for gived Analytical DimID           
            ClearOrderByAttributeIdsOnAttributes(dimAttObject.AnalyticalObjectId);

            if (Dimension != null && dimAttObject.DimensionAttribute != null)
            {
                if (Dimension.Attributes.Contains(dimAttObject.DimensionAttribute))
                {
                    Dimension.Attributes.Remove(dimAttObject.DimensionAttribute);
                    dimAttObject.IsAddedOnDimension = false;
                }
            }
                        

            if (!removeOnlyAnalysis)
            {
                if (DimensionAttributes.Contains(dimAttObject))
                    DimensionAttributes.Remove(dimAttObject);

                // An exact type match, so subclasses of the single-table warehouse object skip the
                // index column cleanup.
                if (DwhDimensionObject.GetType() == typeof(DwhDimensionSingleTableObject))
                {
                    var dwhDimSingle = (DwhDimensionSingleTableObject)DwhDimensionObject;

                    // A standard attribute has no warehouse column, so there is nothing to clean up.
                    if (dwhDimSingle.HasCustomIndexColumns && dimAttObject.DwhColumn != null && dwhDimSingle.CustomIndexColumns.Contains(dimAttObject.DwhColumn.StageColumn))
                        dwhDimSingle.CustomIndexColumns.Remove(dimAttObject.DwhColumn.StageColumn);
                }

                if (dimAttObject.DwhColumn != null)
                {
                    // References are matched by column name, not identity. Example: removing an
                    // attribute on column "CustomerName" clears every NameColumn and
                    // CustomRollupColumn whose ColumnName is "CustomerName", in both lists.
                    foreach (var dimAtt in DimensionAttributes.Where(x => x.NameColumn != null && x.NameColumn.ColumnName == dimAttObject.DwhColumn.ColumnName))
                        dimAtt.NameColumn = null;

                    if (CustomDimensionAttributes != null)
                    {
                        foreach (var dimAtt in CustomDimensionAttributes.Where(x => x.NameColumn != null && x.NameColumn.ColumnName == dimAttObject.DwhColumn.ColumnName))
                            dimAtt.NameColumn = null;
                    }
                    foreach (var dimAtt in DimensionAttributes.Where(x => x.CustomRollupColumn != null && x.CustomRollupColumn.ColumnName == dimAttObject.DwhColumn.ColumnName))
                        dimAtt.CustomRollupColumn = null;

                    if (CustomDimensionAttributes != null)
                    {
                        foreach (var dimAtt in CustomDimensionAttributes.Where(x => x.CustomRollupColumn != null && x.CustomRollupColumn.ColumnName == dimAttObject.DwhColumn.ColumnName))
                            dimAtt.CustomRollupColumn = null;
                    }
                }
            }

            RemoveHierarchyLevelsWithReferencedAttribute(dimAttObject);
        }

        /// <summary>
        /// Unlike AddDimensionAttributeObject, this does not stop on failure: a missing dimension
        /// or a rejected AMO add is only recorded as a state, and the wrapper still joins
        /// CustomDimensionAttributes. The warehouse column is added first, before any AMO check. A
        /// successful AMO add also fires the attribute's added-in-parent callback, which base
        /// attribute adds do not do.
        /// </summary>
        public void AddCustomDimensionAttributeObject(IDimAtt dimAtt)
        {
            var dimAttObject = dimAtt as DimensionAttributeObject;

            if (DwhDimensionObject != null)
                DwhDimensionObject.DwhColumns.Add(dimAttObject.DwhColumn);

            if (Dimension == null)
            {
                RefreshObjectState("Analytical object for Dimension is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }

            //add custom dim att to ASdimension
            if (dimAttObject.DimensionAttribute != null)
            {
                if (!Dimension.Attributes.Contains(dimAttObject.AnalyticalObjectId))
                {
                    try
                    {
                        Dimension.Attributes.Add(dimAttObject.DimensionAttribute);
                        dimAttObject.OnAnalyticalComponentAddedInParentCollection();
                        dimAttObject.IsAddedOnDimension = true;
                    }

                    catch (Exception ex)
                    {
                        //Ovde ne izbacuje exception, vec samo refreshuje state objekta
                        dimAttObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                    }

                }
            }
            else
            {
                dimAttObject.RefreshObjectState("Analytical object for DimensionAttribute is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }

            // Deduplicated by AnalyticalObjectId, so calling this again for the same attribute
            // does not add a second wrapper.
            if (!CustomDimensionAttributes.Any(x => x.AnalyticalObjectId == dimAttObject.AnalyticalObjectId))
                CustomDimensionAttributes.Add(dimAttObject);

        }
        /// <summary>
        /// Mirrors AddCustomDimensionAttributeObject: the warehouse column and AMO attribute are
        /// removed, the removed-from-parent callback fires, and name, rollup, order-by and
        /// hierarchy-level references are cleared the same way as for base attributes.
        /// </summary>
        public void RemoveCustomDimensionAttributeObject(IDimAtt dimAtt)
        {
            var dimAttObject = dimAtt as DimensionAttributeObject;

            //reset refered OrderByAttributeIds for gived Analytical DimID            
            ClearOrderByAttributeIdsOnAttributes(dimAttObject.AnalyticalObjectId);

            if (DwhDimensionObject != null && DwhDimensionObject.DwhColumns.Contains(dimAttObject.DwhColumn))
                DwhDimensionObject.DwhColumns.Remove(dimAttObject.DwhColumn);

            if (Dimension != null && dimAttObject.DimensionAttribute != null)
            {
                if (Dimension.Attributes.Contains(dimAttObject.DimensionAttribute))
                {
                    Dimension.Attributes.Remove(dimAttObject.DimensionAttribute);
                    dimAttObject.OnAnalyticalComponentRemovedFromParentCollection();
                    dimAttObject.IsAddedOnDimension = false;
                }
            }

            if (dimAttObject.DwhColumn != null)
            {
                foreach (var att in DimensionAttributes.Where(x => x.NameColumn != null && x.NameColumn.ColumnName == dimAttObject.DwhColumn.ColumnName))
                    att.NameColumn = null;

                if (CustomDimensionAttributes != null)
                {
                    foreach (var att in CustomDimensionAttributes.Where(x => x.NameColumn != null && x.NameColumn.ColumnName == dimAttObject.DwhColumn.ColumnName))
                        att.NameColumn = null;
                }
                foreach (var att in DimensionAttributes.Where(x => x.CustomRollupColumn != null && x.CustomRollupColumn.ColumnName == dimAttObject.DwhColumn.ColumnName))
                    att.CustomRollupColumn = null;

                if (CustomDimensionAttributes != null)
                {
                    foreach (var att in CustomDimensionAttributes.Where(x => x.CustomRollupColumn != null && x.CustomRollupColumn.ColumnName == dimAttObject.DwhColumn.ColumnName))
                        att.CustomRollupColumn = null;
                }
            }

            if (CustomDimensionAttributes.Contains(dimAttObject))
                CustomDimensionAttributes.Remove(dimAttObject);
            RemoveHierarchyLevelsWithReferencedAttribute(dimAttObject);
        }        
        /// <summary>
        /// For each custom index column whose source is exactly a SourceColumn with option values,
        /// the matching base attribute is renamed to "&lt;column&gt; ID", and a custom
        /// "&lt;ID&gt;Description" attribute is created once with a CASE expression mapping each
        /// value to its name. The existence check by AnalyticalObjectId lets repeated rebuilds skip
        /// already created description attributes.
        /// </summary>
        private void GenerateCustomAttributesForDistinctEnumKeyFields()
        {
            //Generise se samo za kljuceve standardne samo za opcione polje

            if (CustomizationType == CustomizationType.CustomDimFromTable)
            {
                if (DwhDimensionObject != null && DwhDimensionObject.GetType() == typeof(DwhDimensionSingleTableObject) &&
                        ((DwhDimensionSingleTableObject)DwhDimensionObject).HasCustomIndexColumns)
                {
                    var idxOptCols = ((DwhDimensionSingleTableObject)DwhDimensionObject).CustomIndexColumns.Where(x => x.SourceColumn != null && x.SourceColumn.GetType() == typeof(SourceColumn) &&
                        ((SourceColumn)x.SourceColumn).OptionFieldValues != null);

                    foreach (var stageCol in idxOptCols)
                    {
                        //1. Za option/enum polja praviti dim atrubut kolone koji je description koji se nalazi u posebnoj koloni
                        var dimAtt = DimensionAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn == stageCol);
                        if (dimAtt != null)
                        {
                            // Example: stage column "Status" gives the base attribute the name
                            // "Status ID".
                            dimAtt.BI4Name = Utils.ClearInvalidSSASCharacters(stageCol.Name) + " ID";

                            //2. Cusom dim atribut 

                            var dimAttDesc = dimAtt.ID + "Description";
                            // Found by AnalyticalObjectId equal to the base attribute's ID plus
                            // "Description"; a match means the description attribute already
                            // exists and nothing more is done for this column.
                            var dimAttCustom = CustomDimensionAttributes.FirstOrDefault(x => x.AnalyticalObjectId == dimAttDesc);

                            if (dimAttCustom == null)
                            {
                                dimAttCustom = new DimensionAttributeObject(this, AttributeUsage.Regular);

                                dimAttCustom.BI4Name = dimAttDesc;
                                // The warehouse column takes the description ID as its name and
                                // holds text of up to 255 characters.
                                dimAttCustom.DwhColumn.SetColumnName(dimAttDesc);
                                dimAttCustom.DwhColumn.SetColumnDataType("nvarchar(255)");

                                string expression = "CASE";

                                    foreach (var optionValue in ((SourceColumn)stageCol.SourceColumn).OptionFieldValues)
                                {
                                    
                                    // Spaces are stripped from the column name in brackets and
                                    // single quotes in names are doubled; a null name gives ''.
                                    // Example: column "Order Status" with values 1 "Open" and 2
                                    // "It's done" gives CASE WHEN <alias>.[OrderStatus] = 1 THEN
                                    // 'Open' WHEN <alias>.[OrderStatus] = 2 THEN 'It''s done' ELSE
                                    // 'N/A' END.
                                    expression += " WHEN " + stageCol.StageTableAliasQ + ".[" + stageCol.Name.Replace(" ", "").Trim() + "] = " + optionValue.ID + " THEN '" + (optionValue.Name ?? string.Empty).Replace("'", "''") + "'";
                                }
                                expression += " ELSE 'N/A' END";
                                dimAttCustom.CustomSqlViewExpression = expression;
                                // Languages come from this dimension before the attribute is
                                // added, so it starts with the same language set.
                                dimAttCustom.InitializeLanguagesFromParentComponentObject(this);
                                AddCustomDimensionAttributeObject(dimAttCustom);

                                // After the add under the description ID, the display name
                                // switches to the stage column name without special characters.
                                dimAttCustom.BI4Name = Utils.ClearInvalidSSASCharacters(stageCol.Name);

                            }


                        }

                    }

                }
            }
        }
        /// <summary>
        /// Clears OrderByAttributeID in both lists wherever it equals the given ID; a null ID
        /// matches nothing because of the null guard.
        /// </summary>
        private void ClearOrderByAttributeIdsOnAttributes(string dimAttId)
        {
            foreach (var attribute in DimensionAttributes.Where(x => x.OrderByAttributeID != null && x.OrderByAttributeID == dimAttId))
            {
                attribute.OrderByAttributeID = null;
            }

            if (CustomDimensionAttributes != null)
            {
                foreach (var attribute in CustomDimensionAttributes.Where(x => x.OrderByAttributeID != null && x.OrderByAttributeID == dimAttId))
                {
                    attribute.OrderByAttributeID = null;
                }
            }
        }

        /// <summary>
        /// Vraća poruku ukoliko se hijerarhija ne može dodati u dimenziju
        /// Provera na nivou naziva hijerarhije se vrši u Hierarchy konstruktoru gde se inicijalizuje id te se ne vrši provera ponovo
        /// </summary>
        /// <param name="hierarchy"></param>
        /// <returns></returns>
        public string CanAddDimensionHierarchyToDimension(Hierarchy hierarchy)
        {
            // As with attributes, the caller reads the error string written by CanAdd; the boolean
            // result is ignored.
            string error = string.Empty;

            if (Dimension != null)
                Dimension.Hierarchies.CanAdd(hierarchy, out error);
            else
                return "Analytical object for Dimension is missing!";

            return error;
        }

        /// <summary>
        /// Unlike the attribute add methods, a missing AMO dimension or AMO hierarchy throws
        /// ArgumentException carrying the recorded error. A rejected AMO add is only recorded as
        /// Bad_Duplicated, and the wrapper is still added. The wrapper list is deduplicated by
        /// AnalyticalObjectId.
        /// </summary>
        public void AddDimensionHierarchyObject(IHierarchyObject dimHierarchy)
        {
            var dimHierarchyObject = dimHierarchy as DimensionHierarchyObject;

            if (Dimension == null)
            {
                RefreshObjectState("Analytical object for Dimension is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                throw new ArgumentException(this.Error);
            }

            //add custom dim att to ASdimension
            if (dimHierarchyObject.Hierarchy != null)
            {
                if (!Dimension.Hierarchies.Contains(dimHierarchyObject.AnalyticalObjectId))
                {
                    try
                    {
                        Dimension.Hierarchies.Add(dimHierarchyObject.Hierarchy);
                        dimHierarchyObject.OnAnalyticalComponentAddedInParentCollection();
                    }

                    catch (Exception ex)
                    {

                        //Ovde ne izbacuje exception, vec samo refreshuje state objekta
                        dimHierarchyObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);                       

                    }

                }
            }
            else
            {
                dimHierarchyObject.RefreshObjectState("Analytical object for Hierarchy is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                throw new ArgumentException(dimHierarchyObject.Error);
            }

            if (!DimensionHierarchies.Any(x => x.AnalyticalObjectId == dimHierarchyObject.AnalyticalObjectId))
                DimensionHierarchies.Add(dimHierarchyObject);
        }

        /// <summary>
        /// The AMO hierarchy is found by ID and the wrapper by reference; the removed-from-parent
        /// callback fires only when the AMO hierarchy was present.
        /// </summary>
        public void RemoveDimensionHierarchyObject(IHierarchyObject dimHierarchy)
        {
            var destHierarchy = dimHierarchy as DimensionHierarchyObject;

            if (Dimension != null && destHierarchy.Hierarchy != null)
            {
                if (Dimension.Hierarchies.Contains(destHierarchy.Hierarchy.ID))
                {
                    Dimension.Hierarchies.Remove(destHierarchy.Hierarchy);
                    destHierarchy.OnAnalyticalComponentRemovedFromParentCollection();
                }
            }

            if (DimensionHierarchies.Contains(destHierarchy))
                DimensionHierarchies.Remove(destHierarchy);
        }
        /// <summary>
        /// Works only with the single-table warehouse object; for any other type the `as` cast
        /// gives null and the call throws.
        /// </summary>
        public void AddDimensionTable(SourceObjectBase sourceTable, StageTableObject selectedStageTable)
        {
            var dwhDim = DwhDimensionObject as DwhDimensionSingleTableObject;
            dwhDim.AddDwhDimTable(sourceTable, selectedStageTable);
        }
        /// <summary>
        /// Pruning runs after the table is removed, so attributes whose stage columns are no longer
        /// in use are removed with it.
        /// </summary>
        public void RemoveDimensionTable(StageTableObject stageTable)
        {
            var dwhDim = DwhDimensionObject as DwhDimensionSingleTableObject;
            dwhDim.RemoveDwhDimTable(stageTable);

            RemoveUnusuedBaseDimensionAttributeObjects();
        }
        /// <summary>
        /// Only tables-union and table types get a new warehouse object, which replaces the old one
        /// with its columns and stage; other types keep the current one. Attribute and hierarchy
        /// wrappers are not touched.
        /// </summary>
        public void ChangeDimensionType(CustomizationType customizationType)
        {

            CustomizationType = customizationType;
                       
            if (customizationType == CustomizationType.CustomDimFromTablesUnion)
                DwhDimensionObject = new DwhDimensionMultipleTablesObject(this);
            else if (customizationType == CustomizationType.CustomDimFromTable)
                DwhDimensionObject = new DwhDimensionSingleTableObject(this);
            
        }

        #endregion
       
        #region "Field driven procedures"

        /// <summary>
        /// Order: the warehouse init returns the initial stage column, the key attribute is
        /// created, then a name attribute on that column, then translations, company and data
        /// source attributes, and finally the index on the name column. Example: a stage column
        /// "Customer Group" gets warehouse column name "CustomerGroup".
        /// </summary>
        private void InitializeDimensionFromField(StageColumnObject stageColumn)
        {
            var dwh = DwhDimensionObject as DwhDimensionSingleTableObject;

            var init = dwh.InitDwhDimensionFromField(stageColumn);

            //KeyColumn
            InitKeyAttribute();

            DimensionAttributeObject source = null;
            
            //Name column
            if (init != null)
            {

                source = new DimensionAttributeObject(this, init, false, true, AttributeUsage.Regular);
                source.DwhColumn.SetColumnName(init.Name.Replace(" ", ""));
                AddDimensionAttributeObjectOnAllAreas(source);
                
                //Prenos translacija sa SourceColumn objekta

                if (init.SourceColumn != null && init.SourceColumn.Translations != null)
                    EditTranslations(init.SourceColumn.Translations);
            }

            //Atributi za DSID
            InitCompanyDataSourceIdAttributes();
            // The index needs the name attribute's warehouse column, so it is built only when the
            // warehouse init returned a column.
            if (source != null)
                dwh.InitDimIndexForDimensionFromField(source.DwhColumn);

        }

        /// <summary>
        /// Builds a description column from the option field and a "Desc" name column beside it.
        /// Example: description column "Order Status" gives the name column "OrderStatusDesc",
        /// typed nvarchar(255). Unlike the field and table paths, no company or data source
        /// attributes are created here.
        /// </summary>
        private void InitializeDimensionFromOptionField(StageColumnObject stageColumn)
        {
            var init = ((DwhDimensionSingleTableObject)DwhDimensionObject).InitDwhDimensionFromOptionField(stageColumn);

            //KeyColumn
            InitKeyAttribute();
            DwhColumnObject description = null;

            //Key and Name column
            if (init != null)
            {
                description = DwhDimensionObject.CreateDwhOptionFieldColumn(init);

                // This wrapper is added on every area so its warehouse column and stage flags are
                // set, and is then detached from AMO only, as the existing comment notes.
                var dimAttKey = new DimensionAttributeObject(this, description, false, AttributeUsage.Regular);                
                AddDimensionAttributeObjectOnAllAreas(dimAttKey);

                //remove only from analysis, keep it in DimensionAttributes (dim att is not needed on analysis)
                RemoveDimensionAttributeObject(dimAttKey,true);

                //NAZIV
                var descName = description.ColumnName.Replace(" ", "") + "Desc";
                var dimCol = new DwhColumnObject(descName, "nvarchar(255)", false, false);            
                var dimAttName = new DimensionAttributeObject(this, dimCol, true, AttributeUsage.Regular);
                
                AddDimensionAttributeObjectOnAllAreas(dimAttName);
                
                //Prenos translacija sa SourceColumn objekta
                if (init.SourceColumn != null && init.SourceColumn.Translations != null)
                    EditTranslations(init.SourceColumn.Translations);
            }

            // The index is built on the description column, not the "Desc" name column.
            if (description != null)
                ((DwhDimensionSingleTableObject)DwhDimensionObject).InitDimIndexForDimenisonFromOptionField(description);
            
        }

        /// <summary>
        /// The key attribute is created before the warehouse init here, while the field path
        /// creates it after. The stage column's source is cast directly to SourceColumn, so another
        /// source type throws InvalidCastException.
        /// </summary>
        private void InitializeDimensionFromTablesUnion(StageColumnObject stageColumn)
        {
            //KeyColumn
            var dwh = (DwhDimensionMultipleTablesObject)DwhDimensionObject;

            InitKeyAttribute();
            dwh.InitializeDimFromTablesUnion((SourceColumn)stageColumn.SourceColumn);            

            //Source id atts
            InitCompanyDataSourceIdAttributes();
            

            //Translations
            if (stageColumn.SourceColumn != null && stageColumn.SourceColumn.Translations != null)
                EditTranslations(stageColumn.SourceColumn.Translations);           
        }
        #endregion
        #region "Table driven logic"

        /// <summary>
        /// Builds the stage table, the key and company/data source attributes, then one attribute
        /// per source primary-key column that has a matching stage column; each such column is
        /// locked. Primary-key columns without a stage column are skipped. The index from the main
        /// table's primary key is built last and the stage table is returned.
        /// </summary>
        public StageTableObject InitializeDimensionFromTable(SourceTable sourceTable)
        {
            var dsTable = DwhDimensionObject as DwhDimensionSingleTableObject;
            var stageTable = dsTable.InitDwhDimensionFromTable(sourceTable);

            
            //KeyColumn
            InitKeyAttribute();
            InitCompanyDataSourceIdAttributes();

            // An exact type match; a derived source table type skips the primary-key attributes.
            if (stageTable.SourceTable.GetType() == typeof(SourceTable) && ((SourceTable)stageTable.SourceTable).PrimaryKey != null)
            {
                var pkColumn = ((SourceTable)stageTable.SourceTable).PrimaryKey.KeyColumns;

                foreach (var sourcePrimaryColumn in pkColumn)
                {
                    var stageColumn = stageTable.Columns.FirstOrDefault(c => c.SourceColumn != null && c.SourceColumn == sourcePrimaryColumn);

                    if (stageColumn != null)
                    {
                        stageColumn.IsLocked = true;
                        var dimAtt = new DimensionAttributeObject(this, stageColumn, true, true,AttributeUsage.Regular);
                        AddDimensionAttributeObjectOnAllAreas(dimAtt);
                    }
                }
            }

            dsTable.InitDimIndexFromMainTableSourcePrimaryKey();
            return stageTable;
        }

        /// <summary>
        /// Same steps as the SourceTable overload for framework tables, but it returns nothing.
        /// </summary>
        public void InitializeDimensionFromTable(SourceFrameworkTable sourceTable)
        {
            var dsTable = DwhDimensionObject as DwhDimensionSingleTableObject;
            var stageTable = dsTable.InitDwhDimensionFromTable(sourceTable);


            //KeyColumn
            InitKeyAttribute();
            InitCompanyDataSourceIdAttributes();

            if (stageTable.SourceTable.GetType() == typeof(SourceFrameworkTable) && ((SourceFrameworkTable)stageTable.SourceTable).PrimaryKey != null)
            {
                var pkColumn = ((SourceFrameworkTable)stageTable.SourceTable).PrimaryKey.KeyColumns;

                foreach (var sourcePrimaryColumn in pkColumn)
                {
                    var stageColumn = stageTable.Columns.FirstOrDefault(c => c.SourceColumn != null && c.SourceColumn == sourcePrimaryColumn);

                    if (stageColumn != null)
                    {
                        stageColumn.IsLocked = true;
                        var dimAtt = new DimensionAttributeObject(this, stageColumn, true, true, AttributeUsage.Regular);
                        AddDimensionAttributeObjectOnAllAreas(dimAtt);
                    }
                }
            }

            dsTable.InitDimIndexFromMainTableSourcePrimaryKey();
        }

        
        /// <summary>
        /// Once the AMO dimension is in its parent collection, the warehouse table takes the
        /// analytical ID as its name and the primary key is renamed to match.
        /// </summary>
        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            base.OnAnalyticalComponentAddedInParentCollection();

            if(DwhDimensionObject != null)
            {
                DwhDimensionObject.SetDwhTableName(AnalyticalObjectId);
                DwhDimensionObject.RenamePrimaryKey();
            }
        }

        /// <summary>
        /// Removal clears the warehouse table name, the reverse of the added callback.
        /// </summary>
        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            base.OnAnalyticalComponentRemovedFromParentCollection();

            if (DwhDimensionObject != null)
            {
                DwhDimensionObject.SetDwhTableName(string.Empty);
                DwhDimensionObject.RenamePrimaryKey();
            }

        }

        #endregion

        #region "General procedures"
        
        /// <summary>
        /// Creates a Key-usage attribute on the warehouse primary key, added to the AMO dimension
        /// and the wrapper list only; warehouse columns and stage flags are not touched. With no
        /// primary key, no key attribute exists and GetKeyAtt will later throw.
        /// </summary>
        protected virtual void InitKeyAttribute()
        {
            if(DwhDimensionObject != null && DwhDimensionObject.TablePrimaryKey != null)
            {
                DimensionAttributeObject dimAtt = new DimensionAttributeObject(this, DwhDimensionObject.TablePrimaryKey, false, AttributeUsage.Key);                
                AddDimensionAttributeObject(dimAtt);                
            }
        }

        /// <summary>
        /// Prazne CompanyId i DataSourceId staze kolone 
        /// </summary>
        protected virtual void InitCompanyDataSourceIdAttributes()
        {            
            //Company
            var companyCol = DwhDimensionObject.AddCompanyToDwhColumns();
            // The company column is added to the warehouse columns first; the stage column is
            // switched on only when the attribute add succeeds.
            if (companyCol != null && companyCol.StageColumn != null)
                if(AddDimensionAttributeObject(new DimensionAttributeObject(this, companyCol, false, AttributeUsage.Regular),true))
                    {
                        companyCol.StageColumn.Use = true;
                        companyCol.StageColumn.UseOnAnalysis = true;
                    }

            //DataSource
            var dataSourceCol = DwhDimensionObject.AddDataSourceToDwhColumns();
            // Same pattern for the data source column. DwhDimensionObject is assumed non-null by
            // both calls.
            if (dataSourceCol != null && dataSourceCol.StageColumn != null)
            {
                if(AddDimensionAttributeObject(new DimensionAttributeObject(this, dataSourceCol, false, AttributeUsage.Regular), true))
                {
                    dataSourceCol.StageColumn.Use = true;
                    dataSourceCol.StageColumn.UseOnAnalysis = true;
                }
            }

        }

        

        /// <summary>
        /// Walks each hierarchy's levels backwards so a removal during the loop does not skip the
        /// next level; a level matches only when its source attribute is this exact wrapper.
        /// </summary>
        private void RemoveHierarchyLevelsWithReferencedAttribute(DimensionAttributeObject dimAttObject)
        {
            if (DimensionHierarchies == null) return;

            foreach(var dimHierarchy in DimensionHierarchies)
            {
                for(int i = dimHierarchy.HierarchyLevels.Count -1; i >=0; i--)
                {
                    var hierarchyLevel = dimHierarchy.HierarchyLevels[i];

                    if (hierarchyLevel.SourceAttributeObject != null && hierarchyLevel.SourceAttributeObject == dimAttObject)
                        dimHierarchy.RemoveHierarchyLevelObject(hierarchyLevel);
                }
            }

        }
        /// <summary>
        /// Replaces the whole base list with wrappers for AMO attributes whose Description does not
        /// mark them as base or custom attributes, so only standard ones are wrapped, and each is
        /// marked as added on the dimension. Nothing is cleared when there is no analytical
        /// component.
        /// </summary>
        internal void ReloadAttributeObjectsFromAnalyticalDimension()
        {
            if(AnalyticalModelComponent != null)
            {
                DimensionAttributes.Clear();

                foreach(DimensionAttribute dimAtt in (AnalyticalModelComponent as Dimension).Attributes)
                {
                    //Base Dim Attribute
                    if (dimAtt.Description == CustomizationType.CustomDimAttribute.GetEnumDescription()) continue;

                    //Custom Dim Attribute 
                    if (dimAtt.Description == CustomizationType.CustomDimAttributeCustom.GetEnumDescription()) continue;

                    //standard atts
                    var dimAttObject = new DimensionAttributeObject(this, dimAtt);

                    DimensionAttributes.Add(dimAttObject);
                    dimAttObject.IsAddedOnDimension = true;
                }

            }
        }

        /// <summary>
        /// Replaces the hierarchy list with wrappers for AMO hierarchies whose Description is not
        /// the custom-hierarchy marker; combined hierarchies are not filtered out. Nothing changes
        /// when there is no analytical component.
        /// </summary>
        internal void ReloadHierarchyObjectsFromAnalysisDimension()
        {
            if (AnalyticalModelComponent != null)
            {
                if (DimensionHierarchies != null && DimensionHierarchies.Count > 0)
                    DimensionHierarchies.Clear();

                foreach (Hierarchy hierarchy in (AnalyticalModelComponent as Dimension).Hierarchies)
                {                    

                    //Custom hierarchies
                    if (hierarchy.Description == CustomizationType.CustomDimHierarchy.GetEnumDescription()) continue;

                    //standard hierarchies
                    var dimHierarchyObject = new DimensionHierarchyObject(hierarchy, this);
                    
                    DimensionHierarchies.Add(dimHierarchyObject);
                }

            }
        }

        internal void ReloadKeyAtt()
        {

        }
        #endregion
        #region "Report functions"

        /// <summary>
        /// Reads through Parent, its data source and instance without null checks, so all three
        /// must be set.
        /// </summary>
        public string GetDecimalPrecisionFromInstance()
        {
            return Parent.CustomizationDataSource.Instance.DecimalPrecisionStage;
        }
        #endregion

        /// <summary>
        /// Falls back to an empty string so display code never gets null.
        /// </summary>
        public override string ToString()
        {
            return BI4Name != null ? BI4Name : String.Empty;
        }
    }
}
