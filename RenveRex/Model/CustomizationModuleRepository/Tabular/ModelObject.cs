/*
 * Keeps a Tabular model in step with the wizard definitions of its parent database: it rebuilds
 * dimension tables, calculation groups, cubes and measure groups into the one Model and looks up
 * model tables and relationships for those objects. Every Rebuild method comes in two forms, a
 * plain one and a PbiXmla one; the latter skips the data source rebuild and passes true as the
 * third ApplyToModel argument. The _isModelBuilded flag decides between a full rebuild and a
 * partial one, so the first call of any partial Rebuild method always becomes a full
 * RebuildAllCubes or RebuildAllCubesPbiXmla. Cube dimension tables carry a
 * "typeDescription|namedObjectId" Description, which the lookup methods split on '|' to match
 * tables to dimension objects. The class also adds and removes languages across the deployed cube
 * dimensions of every cube.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
	/// <summary>
	/// Wraps the Tabular Model that hangs off the base class's AnalyticalMetadataObject and links
	/// it to its owning tabular database, from which cubes, dimensions and calc groups are read.
	/// </summary>
	public class ModelObject : CustomizationNamedMetadataObject
	{
		public CustomizationTabularDatabase Parent { get; set; }

		/// <summary>
		/// Live views over the Model, marked JsonIgnore so they are not serialized; they are
		/// recomputed on every access.
		/// </summary>
		[JsonIgnore]
		public IEnumerable<Table> AllTables
		{
			get
			{
				return this.Model.Tables;
			}
		}

		[JsonIgnore]
		public IEnumerable<Relationship> AllRelationships
		{
			get
			{
				return this.Model.Relationships;
			}
		}

		[JsonIgnore]
		public IEnumerable<Measure> AllMeasures
		{
			get
			{
				// Flattens the measures of every table into one sequence; measures are held per
				// table, not on the model.
				return this.Model.Tables.SelectMany(x => x.Measures);
			}
		}

		[JsonIgnore]
		public Microsoft.AnalysisServices.Tabular.Model Model
		{
			get
			{
				// The "as" cast yields null when the analytical object is not a Model, so every
				// member using Model relies on the constructor having created one.
				return this.AnalyticalMetadataObject as Microsoft.AnalysisServices.Tabular.Model;
			}
		}

		[JsonIgnore]
		public bool IsModelBuilded
		{
			get
			{
				return _isModelBuilded;
			}
		}

		/// <summary>
		/// Set to true at the end of a full rebuild and read by the partial Rebuild methods; no
		/// code in this class sets it back to false.
		/// </summary>
		public bool _isModelBuilded = false;

		public ModelObject(CustomizationTabularDatabase tabularDb) : base(CustObjType.BI4Model)
		{
			// Must run before the next lines, since this.Model reads the analytical object it
			// creates.
			CreateDefaultAnalyticalObject("Model");
			this.Parent = tabularDb;
			// Any missing link in the settings chain falls back to Import mode, so a null database
			// or data source still gives a usable default mode.
			this.Model.DefaultMode = tabularDb?.CustomizationDataSource?.Instance?.TabularSettings?.TabularMode ?? ModeType.Import;
		}

		/// <summary>
		/// Full rebuild: translations, perspectives, data sources, calc groups, dimensions, cubes
		/// and the framework Date table, in that order, and then marks the model as built. A null
		/// dimensions argument means every wizard dimension of the parent database.
		/// </summary>
		public void RebuildAllCubes(IEnumerable<IDimensionObject> dimensions = null)
		{
			if (dimensions == null)
				dimensions = Parent.GetAllWizardDimensionObjects();

			//Reset all model tranlsations
			ResetModelTranslations(this.Model);
			//Clear all perspectives
			this.Model.Perspectives.Clear();
			//Rebuild datasources
			TabularUtils.RebuildDataSources(this.Model, Parent.CustomizationDataSource.Instance);
			//Rebuild calc groups
			foreach (TabularDimCalcGroupObject item in Parent.DimCalcGroups)
			{
				item.Rebuild();
			}
			//Rebuild all dimensions
			foreach (TabularDimensionObject item in dimensions)
				item.ApplyToModel(this.Model, true, false);
			//Rebuild all cubes (and measure groups)
			foreach (TabularCubeObject item in Parent.CubeObjects)
				item.Rebuild();
			//Fill with framework Date if needed
			if (!IsCubeDimensionTableUsedOnModel("Date"))
				AppendFrameworkDateIfNeeded();
			_isModelBuilded = true;
		}

		/// <summary>
		/// Same sequence as RebuildAllCubes without RebuildDataSources, using the PbiXmla variants
		/// of the dimension, cube and Date table steps.
		/// </summary>
		public void RebuildAllCubesPbiXmla(IEnumerable<IDimensionObject> dimensions = null)
		{
			if (dimensions == null)
				dimensions = Parent.GetAllWizardDimensionObjects();

			//Reset all model tranlsations
			ResetModelTranslations(this.Model);
			//Clear all perspectives
			this.Model.Perspectives.Clear();
			//Rebuild calc groups
			foreach (TabularDimCalcGroupObject item in Parent.DimCalcGroups)
			{
				item.Rebuild();
			}
			//Rebuild all dimensions pbixmla
			foreach (TabularDimensionObject item in dimensions)
				item.ApplyToModel(this.Model, true, true);
			//Rebuild all cubes (and measure groups) pbiXmla
			foreach (TabularCubeObject item in Parent.CubeObjects)
				item.RebuildPbiXmla();
			//Fill with framework Date if needed
			if (!IsCubeDimensionTableUsedOnModel("Date"))
				AppendFrameworkDateIfNeeded(true);
			_isModelBuilded = true;
		}

		/// <summary>
		/// When the model is not built yet, the given dimensions feed a full rebuild of every cube
		/// instead of only cubeObj. Otherwise only these dimensions and this cube are reapplied,
		/// then translations that point at removed objects are dropped and the Date table check
		/// runs again.
		/// </summary>
		public void RebuildCubeAndDimensions(TabularCubeObject cubeObj, List<TabularDimensionObject> dimensions)
		{
			if (!_isModelBuilded)
				RebuildAllCubes(dimensions);
			else
			{
				foreach (TabularDimensionObject item in dimensions)
					item.ApplyToModel(this.Model, true, false);
				cubeObj.Rebuild();
				//Remove all referenced translations from removed objects translations
				TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(this.Model);
				if (!IsCubeDimensionTableUsedOnModel("Date"))
					AppendFrameworkDateIfNeeded();
			}
		}

		/// <summary>
		/// PbiXmla form of RebuildCubeAndDimensions, with the same fallback to a full rebuild.
		/// </summary>
		public void RebuildCubeAndDimensionsPbiXmla(TabularCubeObject cubeObj, List<TabularDimensionObject> dimensions)
		{
			if (!_isModelBuilded)
				RebuildAllCubesPbiXmla(dimensions);
			else
			{
				foreach (TabularDimensionObject item in dimensions)
					item.ApplyToModel(this.Model, true, true);
				cubeObj.RebuildPbiXmla();

				//Remove all referenced translations from removed objects translations
				TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(this.Model);
				if (!IsCubeDimensionTableUsedOnModel("Date"))
					AppendFrameworkDateIfNeeded(true);
			}
		}

		/// <summary>
		/// Unlike the cube variants, the partial path does not revisit the framework Date table.
		/// </summary>
		public void RebuildDimensions(IEnumerable<TabularDimensionObject> dimensions)
		{
			if (!_isModelBuilded)
				RebuildAllCubes(dimensions);
			else
			{
				foreach (TabularDimensionObject item in dimensions)
					item.ApplyToModel(this.Model, true, false);
				//Remove all referenced translations from removed objects translations
				TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(this.Model);
			}
		}

		public void RebuildDimensionsPbiXmla(IEnumerable<TabularDimensionObject> dimensions)
		{
			if (!_isModelBuilded)
				RebuildAllCubesPbiXmla(dimensions);
			else
			{
				foreach (TabularDimensionObject item in dimensions)
					item.ApplyToModel(this.Model, true, true);
				//Remove all referenced translations from removed objects translations
				TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(this.Model);
			}
		}

		/// <summary>
		/// On an unbuilt model, the full rebuild uses all wizard dimensions and tabularDim.Rebuild
		/// is then called as well; on a built model only this dimension is applied to the model.
		/// </summary>
		public void RebuildDimension(TabularDimensionObject tabularDim)
		{
			if (!_isModelBuilded)
			{
				RebuildAllCubes();
				tabularDim.Rebuild();
			}
			else
			{
				tabularDim.ApplyToModel(this.Model, true, false);
				//Remove all referenced translations from removed objects translations
				TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(this.Model);
			}
		}

		/// <summary>
		/// PbiXmla form of RebuildDimension, with the same two paths.
		/// </summary>
		public void RebuildDimensionPbiXmla(TabularDimensionObject tabularDim)
		{
			if (!_isModelBuilded)
			{
				RebuildAllCubesPbiXmla();
				tabularDim.RebuildPbiXmla();
			}
			else
			{
				tabularDim.ApplyToModel(this.Model, true, true);
				//Remove all referenced translations from removed objects translations
				TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(this.Model);
			}
		}

		/// <summary>
		/// The dimensions argument is only used on a built model; an unbuilt model is rebuilt with
		/// all wizard dimensions regardless.
		/// </summary>
		public void RebuildMeasureGroups(IEnumerable<IMeasureGroupObject> mgObjects, IEnumerable<IDimensionObject> dimensions)
		{
			if (!_isModelBuilded)
				RebuildAllCubes();
			else
			{
				// Analytical cube dimensions are removed from every listed group before any
				// dimension is reapplied or any group rebuilt. Each IMeasureGroupObject is cast to
				// TabularMeasureGroupObject by the foreach.
				foreach (TabularMeasureGroupObject item in mgObjects)
					item.GlobalCubeDimensions.RemoveAnalyticalCubeDimensions();

				// Null dimensions is allowed here and skips the reapply step.
				if (dimensions != null)
				{
					//Set references of needed dimension
					foreach (TabularDimensionObject dimension in dimensions)
						dimension.ApplyToModel(this.Model, true, false);
				}

				foreach (TabularMeasureGroupObject item in mgObjects)
					item.Rebuild();
				//Remove all referenced translations from removed objects translations
				TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(this.Model);
			}
		}

		/// <summary>
		/// PbiXmla form of RebuildMeasureGroups, with the same order of steps.
		/// </summary>
		public void RebuildMeasureGroupsPbiXmla(IEnumerable<IMeasureGroupObject> mgObjects, IEnumerable<IDimensionObject> dimensions)
		{
			if (!_isModelBuilded)
				RebuildAllCubesPbiXmla();
			else
			{
				foreach (TabularMeasureGroupObject item in mgObjects)
					item.GlobalCubeDimensions.RemoveAnalyticalCubeDimensions();

				if (dimensions != null)
				{
					//Set references of needed dimension
					foreach (TabularDimensionObject dimension in dimensions)
						dimension.ApplyToModel(this.Model, true, true);
				}

				foreach (TabularMeasureGroupObject item in mgObjects)
					item.RebuildPbiXmla();
				//Remove all referenced translations from removed objects translations
				TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(this.Model);
			}
		}

		/// <summary>
		/// On a built model only the parent's calc groups are rebuilt; translations and other
		/// objects are left as they are.
		/// </summary>
		public void RebuildDimCalcGroups()
		{
			if (!_isModelBuilded)
				this.RebuildAllCubes();
			else
			{
				foreach (TabularDimCalcGroupObject item in Parent.DimCalcGroups)
					item.Rebuild();
			}
		}

		/// <summary>
		/// Adds the framework Date table when at least one measure group of any cube has extended
		/// measures, or plain or custom measures aggregated as FirstChild or LastChild.
		/// </summary>
		private void AppendFrameworkDateIfNeeded(bool isPbiXmla = false)
		{
			bool appendFrameworkTimeIntelligencetable = false;
			foreach (TabularCubeObject item in Parent.CubeObjects)
			{
				// Stops the outer cube loop once the inner loop has found a match, so the scan
				// ends at the first qualifying measure group.
				if (appendFrameworkTimeIntelligencetable)
					break;
				foreach (TabularMeasureGroupObject mgObject in item.MeasureGroupObjects)
				{
					//Check extended measures
					if (mgObject.ExtendedMeasures.Any())
					{
						appendFrameworkTimeIntelligencetable = true;
						break;
					}
					//Check fictci measures
					if (mgObject.MeasureObjects.Any(x => x.Operation == TabularMeasureAgregateFunction.FirstChild || x.Operation == TabularMeasureAgregateFunction.LastChild))
					{
						appendFrameworkTimeIntelligencetable = true;
						break;
					}
					//Check custom measures
					if (mgObject.CustomMeasureObjects.Any(x => x.Operation == TabularMeasureAgregateFunction.FirstChild || x.Operation == TabularMeasureAgregateFunction.LastChild))
					{
						appendFrameworkTimeIntelligencetable = true;
						break;
					}
				}
			}
			if (appendFrameworkTimeIntelligencetable)
			{
				// Nothing is added when the parent database has no dimension object named "Date".
				TabularDimensionObject dimObject = Parent.DimensionObjects.FirstOrDefault(x => x.BI4Name == "Date");
				if (dimObject != null)
				{
					AddFrameworkDimensionTable(dimObject, isPbiXmla);
				}
			}
		}

		/// <summary>
		/// Reset all model cultures and translations
		/// </summary>
		/// <param name="model"></param>
		private void ResetModelTranslations(Microsoft.AnalysisServices.Tabular.Model model)
		{
			// Holds culture codes already seen, so a code present in several cubes is counted
			// once.
			List<int> allCultureCodes = new List<int>();
			//Reset model cultures
			model.Cultures.Clear();

			//Find all cultures
			foreach (var item in Parent.CubeObjects.Select(x => x.Translations))
			{
				foreach (var translation in item)
				{
					if (!allCultureCodes.Contains(translation.Key))
						allCultureCodes.Add(translation.Key);
				}
			}
			//Add cultures to the model
			foreach (int item in allCultureCodes)
			{
				// GetCultureInfo throws CultureNotFoundException for a code that is not a known
				// culture, which aborts the rebuild.
				CultureInfo culture = CultureInfo.GetCultureInfo(item);
				// Two codes that map to the same culture name are added only once.
				if (!model.Cultures.Any(x => x.Name == culture.Name))
					model.Cultures.Add(new Culture() { Name = culture.Name });
			}
		}

		/// <summary>
		/// If Dimension is used for more than one role in model connect and translate it
		/// </summary>
		/// <param name="cubeDim"></param>
		public void SetTranslationsOnCubeDimObjectWithSameTables(CubeDimensionBase cubeDim)
		{
			// Finds other deployed cube dimensions over the same dimension and with the same
			// BI4Name, then copies this cube dimension's languages onto each of them.
			IEnumerable<CubeDimensionBase> rolePlayingCubeDims = GetRolePlayingCubeDimensionObjects(cubeDim);
			foreach (CubeDimensionBase item in rolePlayingCubeDims)
			{
				item.SetLanguagesFromCubeDimension(cubeDim);
			}
		}

		/// <summary>
		/// Adds language code to every deployed cube dimension, in every measure group of every
		/// cube, whose DimensionObjectName equals dimensionName. Each of the six cube dimension
		/// kinds is held in its own collection, so each is scanned separately, and null collections
		/// at any level are skipped.
		/// </summary>
		protected internal void AddNewLanguageOnAllRelatedCubeDimensionsAcrossCubes(string dimensionName, int code)
		{
			if (Parent != null && Parent.CubeObjects != null)
			{
				foreach (TabularCubeObject cubeObj in this.Parent.CubeObjects)
				{
					if (cubeObj.MeasureGroupObjects != null)
					{
						foreach (TabularMeasureGroupObject mgObj in cubeObj.MeasureGroupObjects)
						{
							if (mgObj.CubeDimensionsFromField != null)
							{
								foreach (CubeDimensionFromField cubDim in mgObj.CubeDimensionsFromField.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.AddNewLanguage(code);
								}
							}

							if (mgObj.CubeDimensionsFromOtherColumn != null)
							{
								foreach (CubeDimensionFromOtherColumn cubDim in mgObj.CubeDimensionsFromOtherColumn.Where(x=>x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.AddNewLanguage(code);
								}
							}

							if (mgObj.CubeDimensionsFromOptionField != null)
							{
								foreach (CubeDimensionFromOptionField cubDim in mgObj.CubeDimensionsFromOptionField.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.AddNewLanguage(code);
								}
							}

							if (mgObj.CubeDimensionsFromTablesUnion != null)
							{
								foreach (CubeDimensionFromTablesUnion cubDim in mgObj.CubeDimensionsFromTablesUnion.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.AddNewLanguage(code);
								}
							}

							if (mgObj.CubeDimensionsFromTable != null)
							{
								foreach (CubeDimensionFromTable cubDim in mgObj.CubeDimensionsFromTable.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.AddNewLanguage(code);
								}
							}

							if (mgObj.CubeDimensionsCustom != null)
							{
								foreach (CubeDimensionCustom cubDim in mgObj.CubeDimensionsCustom.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.AddNewLanguage(code);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirror of AddNewLanguageOnAllRelatedCubeDimensionsAcrossCubes, deleting language code
		/// from the same set of deployed cube dimensions.
		/// </summary>
		protected internal void DeleteLanguageOnAllRelatedCubeDimensionsAcrossCubes(string dimensionName, int code)
		{
			if (Parent != null && Parent.CubeObjects != null)
			{
				foreach (TabularCubeObject cubeObj in this.Parent.CubeObjects)
				{
					if (cubeObj.MeasureGroupObjects != null)
					{
						foreach (TabularMeasureGroupObject mgObj in cubeObj.MeasureGroupObjects)
						{
							if (mgObj.CubeDimensionsFromField != null)
							{
								foreach (CubeDimensionBase cubDim in mgObj.CubeDimensionsFromField.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.DeleteLanguage(code);
								}
							}

							if (mgObj.CubeDimensionsFromOtherColumn != null)
							{
								foreach (CubeDimensionBase cubDim in mgObj.CubeDimensionsFromOtherColumn.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.DeleteLanguage(code);
								}
							}

							if (mgObj.CubeDimensionsFromOptionField != null)
							{
								foreach (CubeDimensionFromOptionField cubDim in mgObj.CubeDimensionsFromOptionField.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.DeleteLanguage(code);
								}
							}

							if (mgObj.CubeDimensionsFromTablesUnion != null)
							{
								foreach (CubeDimensionFromTablesUnion cubDim in mgObj.CubeDimensionsFromTablesUnion.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.DeleteLanguage(code);
								}
							}

							if (mgObj.CubeDimensionsFromTable != null)
							{
								foreach (CubeDimensionBase cubDim in mgObj.CubeDimensionsFromTable.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.DeleteLanguage(code);
								}
							}

							if (mgObj.CubeDimensionsCustom != null)
							{
								foreach (CubeDimensionBase cubDim in mgObj.CubeDimensionsCustom.Where(x => x.Deploy))
								{
									if (cubDim.DimensionObjectName == dimensionName)
										cubDim.DeleteLanguage(code);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects, across all measure groups of all cubes, every deployed cube dimension other
		/// than cubeDim itself that has the same DimensionObjectName, the same dimension object
		/// type and the same BI4Name. The search stays within the collection matching cubeDim's
		/// kind, except that FromTable and Custom are searched together. Any other kind yields an
		/// empty list.
		/// </summary>
		internal IEnumerable<CubeDimensionBase> GetRolePlayingCubeDimensionObjects(CubeDimensionBase cubeDim)
		{
			List<CubeDimensionBase> rolePlayingCubeDims = new List<CubeDimensionBase>();
			foreach (TabularCubeObject item in this.Parent.CubeObjects)
			{
				foreach (TabularMeasureGroupObject mgObject in item.MeasureGroupObjects)
				{
					// Other cube dimension kinds, such as those from another column, match no case
					// and add nothing.
					switch (cubeDim.CustomizationType)
					{
						case CustObjType.BI4CubeDimFromField:
							rolePlayingCubeDims.AddRange(mgObject.CubeDimensionsFromField.Where(x => x.Deploy && x != cubeDim && x.DimensionObjectName == cubeDim.DimensionObjectName && x.DimensionObject.CustomizationType == cubeDim.DimensionObject.CustomizationType && x.BI4Name == cubeDim.BI4Name));
							break;
						case CustObjType.BI4CubeDimFromOptionField:
							rolePlayingCubeDims.AddRange(mgObject.CubeDimensionsFromOptionField.Where(x => x.Deploy && x != cubeDim && x.DimensionObjectName == cubeDim.DimensionObjectName && x.DimensionObject.CustomizationType == cubeDim.DimensionObject.CustomizationType && x.BI4Name == cubeDim.BI4Name));
							break;
						case CustObjType.BI4CubeDimFromMultipleTables:
							rolePlayingCubeDims.AddRange(mgObject.CubeDimensionsFromTablesUnion.Where(x => x.Deploy && x != cubeDim && x.DimensionObjectName == cubeDim.DimensionObjectName && x.DimensionObject.CustomizationType == cubeDim.DimensionObject.CustomizationType && x.BI4Name == cubeDim.BI4Name));
							break;
						case CustObjType.BI4CubeDimFromTable:
						case CustObjType.BI4CubeDimCustom:
							rolePlayingCubeDims.AddRange(mgObject.CubeDimensionsFromTable.Where(x => x.Deploy && x != cubeDim && x.DimensionObjectName == cubeDim.DimensionObjectName && x.DimensionObject.CustomizationType == cubeDim.DimensionObject.CustomizationType && x.BI4Name == cubeDim.BI4Name));
							rolePlayingCubeDims.AddRange(mgObject.CubeDimensionsCustom.Where(x => x.Deploy && x != cubeDim && x.DimensionObjectName == cubeDim.DimensionObjectName && x.DimensionObject.CustomizationType == cubeDim.DimensionObject.CustomizationType && x.BI4Name == cubeDim.BI4Name));
							break;
					}
				}
			}
			return rolePlayingCubeDims;
		}

		/// <summary>
		/// Returns the first deployed cube dimension with the same dimension name, dimension type
		/// and BI4Name found in a measure group other than cubeDim's own parent, or null if none
		/// exists.
		/// </summary>
		internal CubeDimensionBase GetFirstRolePlayingCubeDimensionObject(CubeDimensionBase cubeDim)
		{
			CubeDimensionBase rolePlayingCubeDim = null;
			foreach (TabularCubeObject item in this.Parent.CubeObjects)
			{
				// Measure groups equal to cubeDim.Parent are skipped, so a match within the same
				// group is never returned.
				foreach (TabularMeasureGroupObject mgObject in item.MeasureGroupObjects.Where(x => x != cubeDim.Parent))
				{
					List<CubeDimensionBase> cubeDims = new List<CubeDimensionBase>();
					switch (cubeDim.CustomizationType)
					{
						case CustObjType.BI4CubeDimFromField:
							cubeDims.AddRange(mgObject.CubeDimensionsFromField.Where(x => x.Deploy));
							break;
						case CustObjType.BI4CubeDimFromOptionField:
							cubeDims.AddRange(mgObject.CubeDimensionsFromOptionField.Where(x => x.Deploy));
							break;
						case CustObjType.BI4CubeDimFromMultipleTables:
							cubeDims.AddRange(mgObject.CubeDimensionsFromTablesUnion.Where(x => x.Deploy));
							break;
						case CustObjType.BI4CubeDimFromTable:
						case CustObjType.BI4CubeDimCustom:
							cubeDims.AddRange(mgObject.CubeDimensionsFromTable.Where(x => x.Deploy));
							cubeDims.AddRange(mgObject.CubeDimensionsCustom.Where(x => x.Deploy));
							break;
					}
					// Candidates without a DimensionObject are excluded before their type is
					// compared.
					rolePlayingCubeDim = cubeDims.FirstOrDefault(x => x.DimensionObject != null && x.DimensionObjectName == cubeDim.DimensionObjectName && x.DimensionObject.CustomizationType == cubeDim.DimensionObject.CustomizationType && x.BI4Name == cubeDim.BI4Name);
					if (rolePlayingCubeDim != null)
						return rolePlayingCubeDim;
				}
			}
			return rolePlayingCubeDim;
		}

		/// <summary>
		/// Registers the dimension object with the parent database before adding the table to the
		/// model that is passed in, which is not necessarily this.Model.
		/// </summary>
		internal void AddCubeDimensionObject(CubeDimensionBase cubeDim, Table dimTable, Microsoft.AnalysisServices.Tabular.Model model)
		{
			Parent.AddDimensionObject(cubeDim.DimensionObject);
			//Add Table to model
			TabularUtils.AddTable(model, dimTable);
		}

		/// <summary>
		/// Only removes the cube dimension's table when a table named after its BI4Name is in the
		/// model and no relationship points to that table, so tables still used by another role
		/// stay.
		/// </summary>
		internal void RemoveCubeDimensionObjectLeaveDimension(CubeDimensionBase cubeDim)
		{
			if (AllTables.Any(x => x.Name == cubeDim.BI4Name) && !IsCubeDimTableReferencedinAnyRelationship(cubeDim))
				Model.Tables.Remove(cubeDim.Table);
		}

		/// <summary>
		/// A table counts as using the dimension when the second '|' segment of its Description
		/// equals the dimension's named object id; for "Type|Id1" the compared segment is "Id1".
		/// </summary>
		public bool IsDimensionUsedOnModel(TabularDimensionObject dimensionObj)
		{
			return AllTables.Any(x => x.Description != null && x.Description.Split('|').Length > 1 && x.Description.Split('|')[1] == dimensionObj.GenerateNamedObjectId());
		}

		/// <summary>
		/// Same check as the other overload, for when only the id string is at hand.
		/// </summary>
		public bool IsDimensionUsedOnModel(string dimensionObjNamedObjId)
		{
			return AllTables.Any(x => x.Description != null && x.Description.Split('|').Length > 1 && x.Description.Split('|')[1] == dimensionObjNamedObjId);
		}

		/// <summary>
		/// Matches by table name only, ignoring the Description.
		/// </summary>
		internal bool IsCubeDimensionTableUsedOnModel(string cubeDimName)
		{
			return AllTables.Any(x => x.Name == cubeDimName);
		}

		internal Table GetExistingCubeDimTable(CubeDimensionBase cubeDim)
		{
			// Looks only among the model tables related to cubeDim's dimension object and picks
			// the one named like cubeDim.Table.
			IEnumerable<Table> cubeDimTables = GetAllRelatedModelTables(cubeDim.DimensionObject);
			if (cubeDimTables != null)
				return cubeDimTables.FirstOrDefault(x => x.Name == cubeDim.Table.Name);
			return null;
		}

		internal Table GetExistingFramworkCubeDimTable(CubeDimensionBase cubeDim)
		{
			// Candidate tables are those whose Description starts with the framework Date or
			// framework Company type description.
			IEnumerable<Table> cubeDimTables = AllTables.Where(x => x.Description != null && (x.Description.StartsWith(EnumHelper.GetEnumDescription(CustObjType.FrameworkDimDate)) || x.Description.StartsWith(EnumHelper.GetEnumDescription(CustObjType.FrameworkDimCompany))));
			if (cubeDimTables != null)
				return cubeDimTables.FirstOrDefault(x => x.Description.Split('|').Length > 1 && x.Description.Split('|')[1] == cubeDim.DimensionObject.GenerateNamedObjectId() && x.Name == cubeDim.BI4Name);
			return null;
		}

		internal IEnumerable<Table> GetRolePlayingTablesOnModel(CubeDimensionBase cubeDim)
		{
			//Check if model contais more than one relationships with dimension table
			if ((cubeDim.DimensionObject != null && cubeDim.Parent != null) && this.AllRelationships.Any(x => x.FromTable.Name != cubeDim.Parent.Table.Name && x.Name != cubeDim.Parent.GetFactDimRelationshipName(cubeDim)))
				return GetAllRelatedModelTables(cubeDim.DimensionObject);
			return null;
		}

		internal IEnumerable<Table> GetAllRelatedModelTables(TabularDimensionObject tabularDim)
		{
			return TabularUtils.GetAllRelatedModelTables(this.Model, tabularDim);
		}

		internal Table GetExistingFactTable(TabularMeasureGroupObject mgObject)
		{
			// Fact tables are recognised by a Description exactly equal to the fact type
			// description, with no '|' id segment, plus a matching name.
			string factDesc = EnumHelper.GetEnumDescription(CustObjType.BI4Fact);
			return AllTables.FirstOrDefault(x => x.Description == factDesc && x.Name == mgObject.Table.Name);
		}

		internal Table GetTable(string tableName)
		{
			return AllTables.FirstOrDefault(x => x.Name == tableName);
		}

		/// <summary>
		/// The table added is a clone of the dimension's own table, renamed to its BI4Name and
		/// tagged "type|id" so the Description-based lookups find it. Partitions are rebuilt on the
		/// clone before it joins the model.
		/// </summary>
		private void AddFrameworkDimensionTable(TabularDimensionObject dimObj, bool isPbiXmla = false)
		{
			//If datetable doesn't already exist on the model add it
			if (!Model.Tables.Contains(dimObj.BI4Name))
			{
				Table dateTable = dimObj.Table.Clone();
				dateTable.Name = dimObj.BI4Name;
				dateTable.Description = EnumHelper.GetEnumDescription(dimObj.CustomizationType) + "|" + dimObj.GenerateNamedObjectId();
				TabularUtils.RebuildPartitions(dateTable, Model, isPbiXmla);
				Model.Tables.Add(dateTable);
			}
		}

		/// <summary>
		/// Compares by target table name, so relationships into a table object that is equal only
		/// by name also count.
		/// </summary>
		private bool IsCubeDimTableReferencedinAnyRelationship(CubeDimensionBase cubeDimension)
		{
			foreach (Relationship item in Model.Relationships)
			{
				if (item.ToTable.Name == cubeDimension.Table.Name)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a lazy query over the live relationship collection; enumerating it after
		/// relationships change reflects the change.
		/// </summary>
		protected internal IEnumerable<Relationship> GetAllCubeDimTableRelationships(Table dimTable)
		{
			return this.Model.Relationships.Where(x => x.ToTable.Name == dimTable.Name);
		}

		protected internal void RemoveDimTableRelations(Table table)
		{
			// Walks the collection backwards so that removing an entry does not shift the index of
			// relationships not yet checked.
			for (int i = Model.Relationships.Count - 1; i >= 0; i--)
			{
				var relationShip = Model.Relationships[i];
				if (relationShip.ToTable.Name == table.Name)
					Model.Relationships.Remove(relationShip);
			}
		}
	}
}
