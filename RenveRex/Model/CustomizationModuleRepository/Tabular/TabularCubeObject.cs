/*
 * Represents a tabular cube that owns measure groups, display folders and per-language captions
 * keyed by language code. Adding or removing a measure group keeps three things in step: its table
 * in the parent database's model, this object's list, and the measure group's own notifications.
 * Setting `BI4Name` validates the name against `Parent`. The resulting error and state are exposed
 * through `IDataErrorInfo` for the `BI4Name` column. Rebuilds clear the analytical cube dimensions
 * of every measure group, then rebuild each group and the model's perspective, and report any
 * failure as a `WizardException`.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class TabularCubeObject : CustomizationObjectBase, ICubeObject, IWizTranslationObject, IWizDisplayFoldersParentObject, IDataErrorInfo
    {
        /// <summary>
        /// Changing this through the property always revalidates the name, and the validation
        /// depends on `Parent`.
        /// </summary>
        private string _bi4Name;
        private CustomizationObjectState _nameState;
        /// <summary>
        /// Starts empty, so the indexer returns no error text until a validation records one.
        /// </summary>
        private string _error = string.Empty;

        [JsonConstructor]
        public TabularCubeObject()
        {

        }

        /// <summary>
        /// Order matters in this constructor. `Translations` and `MeasureGroupObjects` exist before
        /// the language loop, because `AddNewLanguage` checks the dictionary and iterates the list.
        /// `Parent` is set before `BI4Name`, so the initial empty name is validated against the
        /// parent.
        /// </summary>
        public TabularCubeObject(CustomizationTabularDatabase parentModel, List<int> availableLanguages)
        {
            Parent = parentModel;
            MeasureGroupObjects = new List<TabularMeasureGroupObject>();
            DisplayFolderObjects = new List<TabularDisplayFolderObject>();
            CustomizationType = CustObjType.BI4Cube;
            BI4Name = string.Empty;
            Translations = new Dictionary<int, string>();

            if (availableLanguages != null)
            {
                foreach (var language in availableLanguages)
                    AddNewLanguage(Convert.ToInt32(language));
            }
        }

        public string BI4Name
        {
            get
            {
                return _bi4Name;
            }
            set
            {
                _bi4Name = value;
                OnBI4NameChanged();
                OnPropertyChanged(nameof(BI4Name));
            }
        }

        public CustObjType CustomizationType { get; set; }

        public List<TabularDisplayFolderObject> DisplayFolderObjects { get; set; }

        public Dictionary<int, string> Translations { get; set; }

        public List<TabularMeasureGroupObject> MeasureGroupObjects { get; set; }

        [JsonIgnore]
        public CustomizationTabularDatabase Parent { get; set; }

        [JsonIgnore]
        public bool IsAddedInParentCollection { get; private set; }

        [JsonIgnore]
        public CustomizationObjectState NameState
        {
            get
            {
                return _nameState;
            }
        }

        [JsonIgnore]
        public string Error
        {
            get
            {
                return _error;
            }
        }

        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                switch (columnName)
                {
                    case "BI4Name":
                        {
                            if (NameState != CustomizationObjectState.OK)
                            {
                                result = Error;
                            }
                            break;
                        }
                }
                return result;
            }
        }

        /// <summary>
        /// Stores the message and state used by the indexer. Calling it with no arguments resets
        /// the object to no error and `OK`.
        /// </summary>
        public void RefreshObjectState(string errorMessage = "", CustomizationObjectState objectState = CustomizationObjectState.OK)
        {
            _error = errorMessage;
            _nameState = objectState;
        }

        #region Languages
        /// <summary>
        /// Returns false when `Translations` is null or already has the code, so a language code is
        /// never added twice.
        /// </summary>
        public bool CanAddLanguage(int code)
        {
            if (Translations != null)
            {
                if (!Translations.Keys.Contains(code))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Measure groups are asked to add the language even when the cube already had it, so a
        /// repeated call still reaches every group.
        /// </summary>
        public void AddNewLanguage(int code)
        {
            if (CanAddLanguage(code))
                Translations.Add(code, string.Empty);

            foreach (var measGroup in MeasureGroupObjects)
                measGroup.AddNewLanguage(code);
        }

        /// <summary>
        /// Removes the caption and the language from every measure group; an unknown code is simply
        /// not found in the dictionary.
        /// </summary>
        public void DeleteLanguage(int code)
        {
            Translations.Remove(code);
            foreach (var measGroup in MeasureGroupObjects)
                measGroup.DeleteLanguage(code);
        }

        public void EditTranslation(int code, string caption)
        {

        }

        /// <summary>
        /// A null import never overwrites an existing non-empty caption. For example, with 1033
        /// mapped to "Sales", importing null keeps "Sales", while importing "" clears it. A code
        /// not in `Translations` is ignored.
        /// </summary>
        public void EditTranslationOnWizardImport(int code, string importingCaption)
        {
            if (Translations != null)
            {
                if (Translations.Keys.Contains(code))
                {
                    int key = Translations.Keys.First(x => x == code);

                    if (importingCaption == null)
                    {
                        if (!string.IsNullOrEmpty(Translations[key]))
                            return;

                        importingCaption = string.Empty;
                    }

                    Translations[key] = importingCaption;
                }
            }
        }

        public void InitializeLanguagesFromParentComponentObject(IWizTranslationObject wizObj)
        {

        }
        #endregion Languages

        #region measure group
        /// <summary>
        /// Validation is delegated to `TabularValidators.CanAdd`, and its message is discarded. An
        /// argument that is not a `TabularMeasureGroupObject` reaches the validator as null.
        /// </summary>
        public bool CanAddMeasureGroupObject(IMeasureGroupObject measGroupObj)
        {
            TabularMeasureGroupObject cubeObj = measGroupObj as TabularMeasureGroupObject;

            if (TabularValidators.CanAdd(this, cubeObj, out string _))
                return true;

            return false;
        }

        public void AddMeasureGroupObject(IMeasureGroupObject measGroupObj)
        {
            TabularMeasureGroupObject cubeObj = measGroupObj as TabularMeasureGroupObject;

            try
            {
                // The fact object's warehouse table name is set before the table enters the model.
                // The model add comes before the list add, so an exception from the model leaves
                // `MeasureGroupObjects` unchanged.
                cubeObj.FactObject.SetDwhTableName(cubeObj.GenerateNamedObjectId());
                Parent.ModelObject.Model.Tables.Add(cubeObj.Table);
                MeasureGroupObjects.Add(cubeObj);
                cubeObj.OnAnalyticalComponentAddedInParentCollection();
            }
            catch (ArgumentException e)
            {
                // An `ArgumentException` marks the measure group as `Bad_Duplicated` with the
                // exception message before rethrowing it.
                cubeObj.RefreshObjectState(e.Message, CustomizationObjectState.Bad_Duplicated);
                throw e;
            }
        }

        public List<string> RemoveMeasureGroupObject(TabularMeasureGroupObject measureGroupObj)
        {
            // Data source names are collected before anything is detached, and they are returned
            // to the caller unchanged.
            List<string> dataSourceNames = measureGroupObj.OnRemoveMeasureGroupObject();

            // The table is removed from the model only if the model still holds it; the list
            // removal below is guarded the same way.
            if (measureGroupObj.Table != null && Parent.ModelObject.Model.Tables.Contains(measureGroupObj.Table))
                Parent.ModelObject.Model.Tables.Remove(measureGroupObj.Table);
            
            //tabular cube
            if (MeasureGroupObjects.Contains(measureGroupObj))
                MeasureGroupObjects.Remove(measureGroupObj);

            // Notified last, after the table has left the model and the group has left this cube's
            // list.
            measureGroupObj.OnAnalyticalComponentRemovedFromParentCollection();

            return dataSourceNames;
        }

        #endregion measure group

        #region Display Folder
        public bool CanAddDisplayFolder(IDisplayFolder displayFolder)
        {
            TabularDisplayFolderObject displayFolderObject = displayFolder as TabularDisplayFolderObject;

            if (DisplayFolderObjects == null)
                return false;

            // Rejects a folder without a name, or one whose id matches an existing id ignoring
            // case. For example, "Sales" is rejected when "sales" exists; folders with a null id
            // are skipped in the comparison.
            if (string.IsNullOrEmpty(displayFolderObject.DisplayFolderName))
                return false;


            var folderWithSameIDs = DisplayFolderObjects.Where(x => x.DisplayFolderId != null);
            if (folderWithSameIDs != null)
            {
                if (folderWithSameIDs.Select(x => x.DisplayFolderId.ToLowerInvariant()).Any(y => y == displayFolderObject.DisplayFolderId.ToLowerInvariant()))
                    return false;
            }
            return true;
        }

        public void AddDisplayFolder(IDisplayFolder displayFolder)
        {
            TabularDisplayFolderObject displayFolderObject = displayFolder as TabularDisplayFolderObject;

            // A folder without an id is never stored.
            if (string.IsNullOrEmpty(displayFolderObject.DisplayFolderId))
                return;

            if (DisplayFolderObjects == null)
                DisplayFolderObjects = new List<TabularDisplayFolderObject>();

            // This duplicate check compares ids exactly, case included, unlike
            // `CanAddDisplayFolder`.
            if (!DisplayFolderObjects.Any(x => x.DisplayFolderId == displayFolderObject.DisplayFolderId))
                DisplayFolderObjects.Add(displayFolderObject);
        }

        public void RemoveDisplayFolder(IDisplayFolder displayFolder)
        {
            TabularDisplayFolderObject displayFolderObject = displayFolder as TabularDisplayFolderObject;

            if (DisplayFolderObjects != null && DisplayFolderObjects.Contains(displayFolderObject))
                DisplayFolderObjects.Remove(displayFolderObject);

            // Detaches the folder from the display-folder collections of every plain, custom and
            // DAX measure in every measure group. Measures without a collection are skipped.
            if (MeasureGroupObjects != null)
            {
                foreach (var measGr in MeasureGroupObjects)
                {
                    foreach (var measure in measGr.MeasureObjects.Where(x => x.MeasureDisplayFolderObjects != null))
                        measure.MeasureDisplayFolderObjects.RemoveDisplayFolder(displayFolder as TabularDisplayFolderObject);

                    foreach (var measureCustom in measGr.CustomMeasureObjects.Where(x => x.MeasureDisplayFolderObjects != null))
                        measureCustom.MeasureDisplayFolderObjects.RemoveDisplayFolder(displayFolder as TabularDisplayFolderObject);

                    foreach (var measureDax in measGr.DaxMeasureObjects.Where(x => x.MeasureDisplayFolderObjects != null))
                        measureDax.MeasureDisplayFolderObjects.RemoveDisplayFolder(displayFolder as TabularDisplayFolderObject);
                }
            }
        }
        #endregion Display Folder
        #region Dimension
        /// <summary>
        /// Walks six dimension collections in each measure group, keeping deployed entries that
        /// have a dimension object of the customization type given in that loop's filter. Results
        /// are deduplicated by `BI4Name`, keeping the first one found. For example, two measure
        /// groups that both use a dimension named "Customer" yield one entry.
        /// </summary>
        public List<TabularDimensionObject> GetWizardDimensionsUsedOnCube()
        {
            var result = new List<TabularDimensionObject>();

            foreach (var measGroup in MeasureGroupObjects)
            {
                foreach (var cubeDim in measGroup.CubeDimensionsFromField.Where(d => d.DimensionObject != null && d.Deploy && d.DimensionObject.CustomizationType == CustObjType.BI4DimFromField))
                {
                    if (cubeDim.DimensionObject != null && (!result.Any(x => x.BI4Name == cubeDim.DimensionObject.BI4Name)))
                        result.Add(cubeDim.DimensionObject);
                }

                foreach (var cubeDim in measGroup.CubeDimensionsFromOtherColumn.Where(d => d.DimensionObject != null && d.Deploy && d.DimensionObject.CustomizationType == CustObjType.BI4DimFromOtherColumn))
                {
                    if (cubeDim.DimensionObject != null && (!result.Any(x => x.BI4Name == cubeDim.DimensionObject.BI4Name)))
                        result.Add(cubeDim.DimensionObject);
                }

                foreach (var cubeDim in measGroup.CubeDimensionsFromOptionField.Where(d => d.DimensionObject != null && d.Deploy && d.DimensionObject.CustomizationType == CustObjType.BI4DimFromOptionField))
                {
                    if (cubeDim.DimensionObject != null && (!result.Any(x => x.BI4Name == cubeDim.DimensionObject.BI4Name)))
                        result.Add(cubeDim.DimensionObject);
                }

                foreach (var cubeDim in measGroup.CubeDimensionsFromTablesUnion.Where(d => d.DimensionObject != null && d.Deploy && d.DimensionObject.CustomizationType == CustObjType.BI4DimFromMultipleTables))
                {
                    if (cubeDim.DimensionObject != null && (!result.Any(x => x.BI4Name == cubeDim.DimensionObject.BI4Name)))
                        result.Add(cubeDim.DimensionObject);
                }

                foreach (var cubeDim in measGroup.CubeDimensionsFromTable.Where(d => d.DimensionObject != null && d.Deploy && d.DimensionObject.CustomizationType == CustObjType.BI4DimFromTable))
                {
                    if (cubeDim.DimensionObject != null && (!result.Any(x => x.BI4Name == cubeDim.DimensionObject.BI4Name)))
                        result.Add(cubeDim.DimensionObject);
                }

                foreach (var cubeDim in measGroup.CubeDimensionsCustom.Where(d => d.DimensionObject != null && d.Deploy && d.DimensionObject.CustomizationType == CustObjType.BI4DimFromTable))
                {
                    if (cubeDim.DimensionObject != null && (!result.Any(x => x.BI4Name == cubeDim.DimensionObject.BI4Name)))
                        result.Add(cubeDim.DimensionObject);
                }
            }
            return result;
        }
        #endregion Dimension

        #region Rebuild
        public void Rebuild()
        {
            try
            {
                //Remove analytical dimensions and create new
                foreach (var measureGroup in MeasureGroupObjects)
                    measureGroup.GlobalCubeDimensions.RemoveAnalyticalCubeDimensions();

                foreach (var measureGroup in MeasureGroupObjects)
                {
                    measureGroup.Rebuild();
                }

                // The perspective is rebuilt only after all measure groups have been rebuilt,
                // against the parent database's model.
                TabularUtils.RebuildPerspective(this, Parent.ModelObject.Model);
            }
            catch (WizardException e)
            {
                // A `WizardException` is rethrown with the same code, message, inner exception and
                // method name. Any other exception becomes `ERROR_W30`, tagged with this method's
                // name, and carries that exception's `InnerException` rather than the exception
                // itself.
                throw new WizardException(e.Code, e.Message, e.InnerException, e.MethodName);
            }
            catch (Exception e)
            {
                throw new WizardException("ERROR_W30", e.Message, e.InnerException, "TabularCubeObject.Rebuild");
            }
        }

        public void RebuildPbiXmla()
        {
            try
            {
                //Remove analytical dimensions and create new
                foreach (var measureGroup in MeasureGroupObjects)
                    measureGroup.GlobalCubeDimensions.RemoveAnalyticalCubeDimensions();

                foreach (var measureGroup in MeasureGroupObjects)
                {
                    measureGroup.RebuildPbiXmla();
                }

                // As in `Rebuild`, the perspective follows all measure group rebuilds.
                TabularUtils.RebuildPerspective(this, Parent.ModelObject.Model);
            }
            catch (WizardException e)
            {
                throw new WizardException(e.Code, e.Message, e.InnerException, e.MethodName);
            }
            catch (Exception e)
            {
                throw new WizardException("ERROR_W30", e.Message, e.InnerException, "TabularCubeObject.RebuildPbiXmla");
            }
        }
        #endregion Rebuild

        /// <summary>
        /// Without a `Parent`, the stored state is left as it was. Otherwise a name rejected by
        /// `TabularValidators.CanAdd` sets `Bad_Duplicated` with the validator's message, and an
        /// accepted name resets the state to `OK`.
        /// </summary>
        public void OnBI4NameChanged()
        {
            string errorMessage = null;

            if (Parent != null)
            {
                if (!TabularValidators.CanAdd(Parent, this, out errorMessage))
                    RefreshObjectState(errorMessage, CustomizationObjectState.Bad_Duplicated);
                else
                    RefreshObjectState("", CustomizationObjectState.OK);
            }
        }

        public void RefreshBI4Name()
        {
        }

        /// <summary>
        /// A cube counts as well structured only when its name state is `OK`, it has at least one
        /// measure group, and every measure group reports itself well structured. A null or empty
        /// measure group list fails.
        /// </summary>
        public bool IsOkStructured()
        {
            if (NameState != CustomizationObjectState.OK)
                return false;
            if (MeasureGroupObjects != null && MeasureGroupObjects.Count > 0)
            {
                foreach (var measureGroup in MeasureGroupObjects)
                {
                    if (!measureGroup.IsOkStructured())
                        return false;
                }
            }
            else
                return false;
            return true;
        }

        public string GenerateNamedObjectId()
        {
            // Returns an empty id when `BI4Name` is null; otherwise the id is derived from the
            // name by `LettersOnly`.
            return BI4Name != null ? BI4Name.LettersOnly(true, true, false) : string.Empty;
        }
    }
}
