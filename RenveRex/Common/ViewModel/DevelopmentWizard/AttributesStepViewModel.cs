/*
 * Loads an Analysis Services dimension for one wizard step, either from a saved .dim file in the
 * custom dimension's working directory or from the selected module's analytical object. It mirrors
 * the dimension's attributes, hierarchies and levels into BI4 objects that the view binds to, and
 * writes edits back on Apply. LoadAnalysisDimension runs its steps in a fixed order. Attributes
 * are rebuilt before InitHierarchy, because level matching reads bi4DimensionAttributeCollection,
 * and hierarchies exist before LoadAttributeTranslations copies translations onto levels. Execute
 * queues OnApplyDimensionChangesCommand on a TaskRunner, and its callbacks reset the executing
 * state and refresh the dimension on cancel or error. The isTransLoaded flag is shared by the
 * translation loader, Apply and Reset.
 */
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Localization;
using RenveRex.Localization.NavisionTranslations;
using RenveRex.Model;
using RenveRex.Model.General.AnalysisDatabase;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.SqlObjects;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Serialization;
using Microsoft.AnalysisServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RenveRex.Common.View.Controls;
using RenveRex.Interface.Localization;

namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
	[ViewExport(typeof(AttributesStepViewModel))]
	public class AttributesStepViewModel : DevelopmentWizardViewModelBase, IDevelopmentWizardViewModel, IWizardViewModel, IViewModel
	{
		[Import("AppInstance")]
		private AppInstance App { get; set; }

		/// <summary>
		/// Reads and writes straight through to App.Instance instead of keeping its own reference.
		/// </summary>
		private RalreTo Instance { get { return App.Instance; } set { App.Instance = value; } }

		[Import]
		private IConnector connector { get; set; }

		#region properties

		public Microsoft.AnalysisServices.Dimension AnalysisDimension { get; set; }
		
		public BI4Dimension BI4Dimension { get; set; }

		/// <summary>
		/// Set by LoadAnalysisDimension and read by CheckForAddedObjects as the module's own
		/// dimension to compare against, so it is null until a load has run.
		/// </summary>
		private AnalyticalModule analyticalBI4Module;
		/// <summary>
		/// Rebuilt by GetDimensionAttributes; InitHierarchy looks levels up here by attribute name,
		/// so it must be filled first.
		/// </summary>
		private List<BI4DimensionAttribute> bi4DimensionAttributeCollection;

		public ModuleCore SelectedBI4Module
		{
			get
			{
				return DevelopmentModule == null ? null : DevelopmentModule.SelectedModule;
			}
		}

		/// <summary>
		/// Null while no BI4Dimension exists; the setter dereferences BI4Dimension directly, so it
		/// may only be assigned after one is created.
		/// </summary>
		public ObservableCollection<BI4DimensionHierarchy> DimensionHierarchies
		{
			get
			{
				return BI4Dimension == null ? null : BI4Dimension.DimensionHierarchies;
			}
			set { BI4Dimension.DimensionHierarchies = value; }
		}

		public ProcessExecutionPlan SelectedProcessExecutionPlan
		{
			get
			{
				return App.Instance.SelectedProcessExecutionPlan;
			}
		}
		#endregion

		#region Commands

		private DelegateCommand<BI4DimensionHierarchy> addNewLevelCommand = null;
		/// <summary>
		/// Each command is created on first read and cached, so every binding receives the same
		/// instance.
		/// </summary>
		public DelegateCommand<BI4DimensionHierarchy> AddNewLevelCommand
		{
			get
			{
				if (addNewLevelCommand == null)
					addNewLevelCommand = new DelegateCommand<BI4DimensionHierarchy>(OnAddNewLevelCommand);

				return addNewLevelCommand;
			}
		}

		private DelegateCommand addNewDimensionHierarchyCommand = null;
		public DelegateCommand AddNewDimensionHierarchyCommand
		{
			get
			{
				if (addNewDimensionHierarchyCommand == null)
					addNewDimensionHierarchyCommand = new DelegateCommand(OnAddNewDimensionHierarchyCommand);

				return addNewDimensionHierarchyCommand;
			}
		}

		private DelegateCommand<BI4DimensionHierarchyLevel> removeLevelFromHierarchyCommand = null;
		public DelegateCommand<BI4DimensionHierarchyLevel> RemoveLevelFromHierarchyCommand
		{
			get
			{
				if (removeLevelFromHierarchyCommand == null)
					removeLevelFromHierarchyCommand = new DelegateCommand<BI4DimensionHierarchyLevel>(OnRemoveLevelFromHierarchyCommand);

				return removeLevelFromHierarchyCommand;
			}
		}

		private DelegateCommand applyDimensionChangesCommand = null;
		public DelegateCommand ApplyDimensionChangesCommand
		{
			get
			{
				if (applyDimensionChangesCommand == null)
					applyDimensionChangesCommand = new DelegateCommand(OnApplyDimensionChangesCommand);

				return applyDimensionChangesCommand;
			}
		}

		private DelegateCommand<BI4DimensionHierarchy> removeHierarchyCommand = null;
		public DelegateCommand<BI4DimensionHierarchy> RemoveHierarchyCommand
		{
			get
			{
				if (removeHierarchyCommand == null)
					removeHierarchyCommand = new DelegateCommand<BI4DimensionHierarchy>(OnRemoveHierarchyCommand);

				return removeHierarchyCommand;
			}
		}

		private DelegateCommand<BI4DimensionHierarchyLevel> selectedLevelCommand = null;
		public DelegateCommand<BI4DimensionHierarchyLevel> SelectedLevelCommand
		{
			get
			{
				if (selectedLevelCommand == null)
					selectedLevelCommand = new DelegateCommand<BI4DimensionHierarchyLevel>(OnSelectedLevelCommand);

				return selectedLevelCommand;
			}
		}

		private void OnAddNewLevelCommand(BI4DimensionHierarchy bi4hierarchy)
		{
			// A level is only added while the hierarchy reports no duplicate levels; if duplicates
			// already exist the command does nothing.
			if (bi4hierarchy.Check4DuplicateLevels().Count == 0)
			{
				BI4DimensionHierarchyLevel newlevel = bi4hierarchy.AddNewLevel();
				// The duplicate message appears only when AddNewLevel yields a null level; a real
				// level is flagged IsNew so it can be told apart from loaded ones.
				if (!newlevel.IsNull())
				{
					newlevel.IsNew = true;
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Duplicate levels!");
				}
			}
		}

		private void OnAddNewDimensionHierarchyCommand()
		{
			// The number is count plus one, but the hierarchy is inserted at index 0 so it shows
			// first: with 3 existing hierarchies, number 4 goes to the top.
			BI4DimensionHierarchy bi4hierarchy = new BI4DimensionHierarchy(DimensionHierarchies.Count() + 1);

			bi4hierarchy.IsNew = true;
			bi4hierarchy.IsEnabled = true;

			DimensionHierarchies.Insert(0, bi4hierarchy);
			OnPropertyChanged("DimensionHierarchies");
		}

		private void OnSelectedLevelCommand(BI4DimensionHierarchyLevel selectedLevel)
		{
			// Parent must be a BI4DimensionHierarchy here.
			BI4DimensionHierarchy bi4hierarchy = selectedLevel.Parent as BI4DimensionHierarchy;

			// Undoes the choice when it creates a duplicate: the attribute is cleared and the name
			// reset to "Level_" plus the level count, e.g. "Level_3" for a hierarchy holding 3
			// levels.
			if (bi4hierarchy.Check4DuplicateLevels().Count > 0)
			{
				System.Windows.Forms.MessageBox.Show("Duplicate levels! Choose another one!");
				selectedLevel.DimensionAttribute = null;
				selectedLevel.Name = "Level_" + bi4hierarchy.LevelCollection.Count().ToString();
				return;
			}
		}

		private void OnRemoveLevelFromHierarchyCommand(BI4DimensionHierarchyLevel level)
		{
			BI4DimensionHierarchy bi4hierarchy = level.Parent as BI4DimensionHierarchy;
			// Only the BI4 model changes here; the view is told to rebind explicitly.
			bi4hierarchy.RemoveLevel(level);
			OnPropertyChanged("DimensionHierarchies");
		}

		private void OnRemoveHierarchyCommand(BI4DimensionHierarchy bi4hierarchy)
		{
			// Unlike level removal, the hierarchy is also removed from AnalysisDimension at once,
			// by ID, if it exists there; hierarchies added but never applied exist only in the
			// collection.
			DimensionHierarchies.Remove(bi4hierarchy);

			if (AnalysisDimension.Hierarchies.Contains(bi4hierarchy.ID))
			{
				AnalysisDimension.Hierarchies.Remove(bi4hierarchy.ID);
			}
		}

		private void CreateNewAttributes()
		{
			// Each added column's display name serves as both attribute name and column name,
			// bound to the first DSW table's script name as a 256-character WChar column.
			var customColumns = DevelopmentModule.CustomDimension.AddedColumns.Select(sqlCol => sqlCol.DisplayName);
			var dswTableName = SelectedBI4Module.GetDeploymentFlow().DeploymentFlow.DeployUdm.DswTables[0].ScriptName;

			foreach (var customColumn in customColumns)
			{
				// CreateNewAttributeOnDimension leaves an attribute with the same derived ID
				// untouched, so a column already present is not added twice.
				var attribute = CreateNewAttributeOnDimension(AnalysisDimension, customColumn, dswTableName, customColumn,
					OleDbType.WChar, 256);
			}

			GetDimensionAttributes();
			// An empty property name tells bindings that every property may have changed.
			OnPropertyChanged("");

		}

		/// <summary>
		/// Builds one BI4 attribute per key column, so an attribute with a composite key yields
		/// several entries sharing its name and ID.
		/// </summary>
		private void GetDimensionAttributes()
		{
			bi4DimensionAttributeCollection = new List<BI4DimensionAttribute>();

			foreach (DimensionAttribute atribut in AnalysisDimension.Attributes)
			{
				foreach (DataItem key in atribut.KeyColumns)
				{
					// The source text must contain a dot: "dbo_Customer.Name" gives table
					// "dbo_Customer" and column "Name"; text without a dot fails at index 1.
					string[] sourceTableName = key.Source.ToString().Split('.');
					BI4DimensionAttribute bi4atribut = new BI4DimensionAttribute(atribut.Name, sourceTableName[0], sourceTableName[1], key.DataType, key.DataSize);
					bi4atribut.ID = atribut.ID;
					bi4atribut.IsNew = false;
					bi4atribut.IsVisible = atribut.AttributeHierarchyVisible;
					bi4DimensionAttributeCollection.Add(bi4atribut);
				}
			}

			BI4Dimension.DimensionAttributes = new ObservableCollection<BI4DimensionAttribute>(bi4DimensionAttributeCollection);

		}

		/// <summary>
		/// Linear search by ID; returns null when no attribute matches.
		/// </summary>
		private DimensionAttribute GetDimensionAttribute(Microsoft.AnalysisServices.Dimension dimension, string attributeID)
		{
			foreach (DimensionAttribute attribute in dimension.Attributes)
			{
				if (attribute.ID == attributeID)
					return attribute;
			}
			return null;
		}

		/// <summary>
		/// With no constraint both branches return, so the result is the first attribute having any
		/// relationship whatever its name. With a constraint it is the first attribute that has
		/// relationships and whose name starts with the constraint, compared case-sensitively.
		/// Returns null if none qualifies.
		/// </summary>
		private DimensionAttribute GetDimensionAttributeWithRelations(Microsoft.AnalysisServices.Dimension dimension, string nameConstraint = "")
		{
			foreach (DimensionAttribute attribute in dimension.Attributes)
			{
				if (string.IsNullOrEmpty(nameConstraint))
				{
					if (attribute.AttributeRelationships.Count > 0 && attribute.Name.ToUpper().EndsWith("ID"))
					{
						return attribute;
					}
					else if (attribute.AttributeRelationships.Count > 0)
					{
						return attribute;
					}
				}
				else
				{
					if (attribute.AttributeRelationships.Count > 0 && attribute.Name.StartsWith(nameConstraint))
					{
						return attribute;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first attribute with a non-blank display folder whose name starts with
		/// nameConstraint; an empty constraint matches any name.
		/// </summary>
		private DimensionAttribute GetDimensionAttributeWithDisplayFolder(Microsoft.AnalysisServices.Dimension dimension, string nameConstraint = "")
		{
			foreach (DimensionAttribute attribute in dimension.Attributes)
			{
				if (string.IsNullOrEmpty(nameConstraint) && (!string.IsNullOrWhiteSpace(attribute.AttributeHierarchyDisplayFolder)))
				{
					return attribute;
				}
				else if ((!string.IsNullOrWhiteSpace(attribute.AttributeHierarchyDisplayFolder)) && attribute.Name.StartsWith(nameConstraint))
				{
					return attribute;
				}
			}
			return null;
		}

		private DimensionAttribute CreateNewAttributeOnDimension(Microsoft.AnalysisServices.Dimension dim, string attributeName, string tableName, string columnName, OleDbType columnType, int columnSize = 0, dynamic diKey = null)
		{
			// The ID is the name without spaces plus "ID": "Customer Group" becomes
			// "CustomerGroupID".
			string newAttributeID = attributeName.Replace(" ", "") + "ID";
			// Folder and relationship sources are looked up before the new attribute is added.
			DimensionAttribute folderAttribute = GetDimensionAttributeWithDisplayFolder(dim);
			DimensionAttribute relationAttribute = GetDimensionAttributeWithRelations(dim);

			DimensionAttribute newAttribute = null;

			newAttribute = dim.Attributes.Find(newAttributeID);
			// An attribute already present under the derived ID is returned without changing its
			// columns, folder or relationships.
			if (newAttribute == null)
				newAttribute = dim.Attributes.Add(attributeName, newAttributeID);
			else
				return newAttribute;
		

			// Dots in the table name become underscores, e.g. "dbo.Customer" becomes
			// "dbo_Customer".
			tableName = tableName.Replace(".", "_");

			DataItem dataItem = CreateDataItem(tableName, columnName, columnType, columnSize);

			// Without diKey the new column is the key; with diKey that item becomes the key and
			// the new column only supplies the display name.
			if (diKey == null)
			{
				newAttribute.KeyColumns.Add(dataItem);
			}
			else
			{ 
				newAttribute.KeyColumns.Add(diKey);
				newAttribute.NameColumn = dataItem;
			}

			newAttribute.AttributeHierarchyVisible = true;

			// The new attribute takes the display folder of the first attribute that has one.
			if (folderAttribute != null)
			{
				newAttribute.AttributeHierarchyDisplayFolder = folderAttribute.AttributeHierarchyDisplayFolder;
			}
			// The new attribute is registered as related to the first attribute that has
			// relationships.
			if (relationAttribute != null)
			{
				relationAttribute.AttributeRelationships.Add(newAttribute.ID);
			}

			newAttribute.OrderBy = Microsoft.AnalysisServices.OrderBy.Key;
			return newAttribute;
		}

		/// <summary>
		/// A null size uses the constructor without a size, while the default 0 passes 0
		/// explicitly. Failures are rethrown under ERROR_180; assembly load failures keep their
		/// type and assembly name.
		/// </summary>
		public DataItem CreateDataItem(string tableName, string columnName, OleDbType columnType, int? columnSize = 0)
		{
			try
			{
				if (columnSize != null)
				{
					return new DataItem(tableName, columnName, columnType, (int)columnSize);
				}
				else
				{
					return new DataItem(tableName, columnName, columnType);
				}
			}
			catch (AssemblyLoadException e)
			{
				throw new AssemblyLoadException("ERROR_180", e.Message4BI(), e, e.AssemblyName, "AnalysisDatabaseConnector.CreateDataItem");
			}
			catch (Exception e)
			{
				throw new AnalysisConnectorException("ERROR_180", e.Message4BI(), e, "AnalysisDatabaseConnector.CreateDataItem");
			}
		}

		/// <summary>
		/// Set once the saved translations file has been read, so later loads skip it; Apply and
		/// Reset clear it so the next load rereads the file.
		/// </summary>
		private bool isTransLoaded = false;

		/// <summary>
		/// Rebuilds the BI4 hierarchies from AnalysisDimension. Hierarchies are numbered by
		/// zero-based index and levels by one-based index. Each level gets the attribute whose name
		/// equals its source attribute's name, or null if there is none. SingleOrDefault throws
		/// when several entries share that name; the error is shown in a message box and the
		/// collection stays partly filled. Bindings are notified either way.
		/// </summary>
		private void InitHierarchy()
		{
			try
			{
				DimensionHierarchies.Clear();
				foreach (Hierarchy h in AnalysisDimension.Hierarchies)
				{
					int hIndex = AnalysisDimension.Hierarchies.IndexOf(h);
					BI4DimensionHierarchy bi4Hierarchy = new BI4DimensionHierarchy(hIndex)
					{
						ID = h.ID,
						Name = h.Name
					};
					foreach (Level l in h.Levels)
					{
						BI4DimensionHierarchyLevel bi4Level = new BI4DimensionHierarchyLevel(l.Name, h.Levels.IndexOf(l) + 1) { ID = l.ID };
						bi4Level.DimensionAttribute = bi4DimensionAttributeCollection.SingleOrDefault(attr => attr.Name == l.SourceAttribute.Name);

						bi4Hierarchy.AddLevel(bi4Level);
					}
					DimensionHierarchies.Add(bi4Hierarchy);
				}
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, "ERROR");
			}
			OnPropertyChanged("");
		}

		private string GetDimensionPath()
		{
			// The path is the working directory plus the dimension name plus ".dim".
			return DevelopmentModule.CustomDimension.WorkingDirectory + "\\" + DevelopmentModule.CustomDimension.Name + ".dim";
		}

		/// <summary>
		/// Saves translations to XML first, then pushes translations, hierarchies and visibility
		/// into AnalysisDimension. It clears isTransLoaded so the saved file is reread, then writes
		/// the dimension to its .dim file.
		/// </summary>
		private void OnApplyDimensionChangesCommand()
		{
			SaveAttributeTranslations();

			BI4Dimension.SetDimensionAttributeTranslations(AnalysisDimension, Instance.Language);
			BI4Dimension.UpdateDimensionAttributeHierarchies(AnalysisDimension);
			BI4Dimension.SetDimensionAttributeHierarchyVisibility(AnalysisDimension);
			isTransLoaded = false;
			DynamicUdmSerializer.Serialize(GetDimensionPath(), AnalysisDimension);
		}

		private void SaveAttributeTranslations()
		{
			FileXmlSerializer.Serialize(AttributeTranslationsFilePath, BI4Dimension.DimensionAttributes.ToList(), false);
		}

		/// <summary>
		/// Refreshes AnalysisDimension and calls OnSelected, which is empty. Exceptions are
		/// swallowed so the cancel and error callbacks still reset their state.
		/// </summary>
		private void RevertAnalysisObjects()
		{
			try
			{
				AnalysisDimension.Refresh();
				OnSelected();
			}
			catch (Exception)
			{
				
			}
		}

		#endregion

		#region IDevelopmentWizardViewModel Members

		public string ViewName
		{
			get { return "Step 5: Present cube structures"; }
		}

		public int ViewSquenceNumber
		{
			get { return 5; }
		}

		/// <summary>
		/// Clears any earlier success display, marks the step as executing and queues the apply
		/// work. It returns null because the outcome reaches the step only through the three
		/// callbacks.
		/// </summary>
		public bool? Execute()
		{
		    (WizardProgress as ProgressViewWizard).SetLoggerService(LoggerService);

			OnShowSuccess(false, String.Empty, String.Empty);

			IsExecuting = true;
			OnTaskStarted(true);
			TaskRunner runner = new TaskRunner(null, OnApplyFinished, OnApplyCancalled, OnApplyException);
			runner.AddQueue(OnApplyDimensionChangesCommand);
			runner.Run(true);
			return null;
		}

		/// <summary>
		/// Cancellation reverts the dimension and reports failure, but unlike the error path it
		/// does not re-notify CanGoNext.
		/// </summary>
		private void OnApplyCancalled(object o)
		{
			RevertAnalysisObjects();
			IsExecuting = false;
			OnTaskExecuted(false);
			ShowInfoColumn = true;
		}

		private void OnApplyException(object o)
		{
			RevertAnalysisObjects();
			LoggerService.ShowError(o);
			IsExecuting = false;
			OnTaskExecuted(false);
			ShowInfoColumn = true;
			OnPropertyChanged("CanGoNext");
		}

		/// <summary>
		/// On success the hierarchies are rebuilt from the dimension as Apply left it.
		/// </summary>
		private void OnApplyFinished(object o)
		{
			IsExecuting = false;
			OnTaskExecuted(true);
			ShowInfoColumn = true;
			OnPropertyChanged("CanGoNext");
			InitHierarchy();
			OnPropertyChanged("DimensionHierarchies");
		}

		public void OnSelected()
		{
		}

		/// <summary>
		/// A dimension is reloaded only when none is loaded or its name differs from the module's
		/// analytical object. A saved .dim file takes precedence over the module's object.
		/// </summary>
		public void LoadAnalysisDimension()
		{
			analyticalBI4Module = SelectedBI4Module.GetModuleAnalyticalDataSourceViewTables(App.Instance.Language, false);

			if (AnalysisDimension == null || AnalysisDimension != null && analyticalBI4Module.AnalyticalObject.Name != AnalysisDimension.Name)
			{
				if (File.Exists(GetDimensionPath()))
				{
					AnalysisDimension = DynamicUdmSerializer.Deserialize<Microsoft.AnalysisServices.Dimension>(File.OpenRead(GetDimensionPath()));
				}
				else
				{
					if (!analyticalBI4Module.IsNull())
					{
						AnalysisDimension = analyticalBI4Module.AnalyticalObject as Microsoft.AnalysisServices.Dimension;
					}
				}
			}

			if (AnalysisDimension != null)
			{
				BI4Dimension = new BI4Dimension(AnalysisDimension.Name);
				CreateNewAttributes();
				InitHierarchy();
				CheckForAddedObjects();
				LoadCustomTranslations();
				LoadAttributeTranslations();
				// Added columns are cleared once turned into attributes, so a later load does not
				// process them again; the dimension is then saved so the file holds them.
				DevelopmentModule.CustomDimension.AddedColumns.Clear();
				DynamicUdmSerializer.Serialize(GetDimensionPath(), AnalysisDimension);
			}
			else
			{
				// With no dimension the step logs ERROR_258 and returns without notifying
				// bindings.
				LoggerService.LogError("ERROR_258");
				return;
			}
			OnPropertyChanged("");
		}

		[Import(typeof(INavisionTranslationManager))]
		private INavisionTranslationManager NavisionTranslationManager { get; set; }

		private void LoadCustomTranslations()
		{
			// Custom captions come from NavTranslations.txt in the folder for module type "FW"
			// under the instance path; a missing file means nothing is applied.
			string customPath = FileHelper.GetFolderByModuleType("FW", Instance.InstancePath) + @"\NavTranslations.txt";
			if (File.Exists(customPath))
			{
				IEnumerable<NavCaption> navCustomTranslations = null;
				try
				{
					navCustomTranslations = NavisionTranslationManager.GetCustomNavTranslations(customPath);
				}
				catch (IOException)
				{
					LoggerService.LogError("ERROR_242");
					return;
				}
				// Instance.Language must be numeric, since it is parsed as the translation code.
				int lang = int.Parse(Instance.Language);

				if (navCustomTranslations != null)
				{
					foreach (var caption in navCustomTranslations)
					{
						// Captions are matched to attributes by name, and only non-blank
						// translations are applied, after invalid SQL characters are replaced.
						BI4DimensionAttribute dimensionAttribute = BI4Dimension.DimensionAttributes.FirstOrDefault(x => x.Name == caption.Caption);
						if (dimensionAttribute != null)
						{
							string translation = caption.GetTranslationByCode(lang);
							if (!string.IsNullOrWhiteSpace(translation))
							{
								dimensionAttribute.Translation = translation.ReplaceInvalidSqlChars();
							}
						}
					}
				}
			}
		}

		public string AttributeTranslationsFilePath
		{
			get
			{
				return DevelopmentModule.CustomDimension.WorkingDirectory + "\\AttributesTranslations.xml";
			}
		}

		/// <summary>
		/// Saved translations are matched by ID and applied only where the current translation
		/// still equals the attribute name, so custom captions set by LoadCustomTranslations are
		/// kept.
		/// </summary>
		private void LoadAttributeTranslations()
		{
			List<BI4DimensionAttribute> translations = null;
			if (File.Exists(AttributeTranslationsFilePath) && !isTransLoaded)
			{
				translations = FileXmlSerializer.Deserialize<List<BI4DimensionAttribute>>(AttributeTranslationsFilePath);
				isTransLoaded = true;
			}

			if (translations != null)
			{
				foreach (var attribute in translations)
				{
					BI4DimensionAttribute dimensionAttribute = BI4Dimension.DimensionAttributes.FirstOrDefault(x => x.ID == attribute.ID);
					if (dimensionAttribute != null)
					{
						if (dimensionAttribute.Translation != attribute.Translation.ReplaceInvalidSqlChars() && dimensionAttribute.Translation == dimensionAttribute.Name)
							dimensionAttribute.Translation = attribute.Translation.ReplaceInvalidSqlChars();
					}
				}
			}

			foreach (var hierarchy in BI4Dimension.DimensionHierarchies)
			{
				foreach (var level in hierarchy.LevelCollection)
				{
					// Every level must have an attribute here, since each level copies its
					// attribute's translation.
					level.Translation = level.DimensionAttribute.Translation.ReplaceInvalidSqlChars();
				}
			}
		}

		/// <summary>
		/// Compares against the module's own dimension. A hierarchy missing there is marked custom
		/// together with all its levels; otherwise only levels whose IDs are missing are marked.
		/// </summary>
		private void CheckForAddedObjects()
		{
			foreach (var item in BI4Dimension.DimensionHierarchies)
			{
				if (!(analyticalBI4Module.AnalyticalObject as Microsoft.AnalysisServices.Dimension).Hierarchies.Contains(item.ID))
				{
					item.IsCustom = true;
					foreach (BI4DimensionHierarchyLevel level in item.LevelCollection)
					{
						level.IsCustom = true;
					}
				}
				else
				{
					Hierarchy hierarchy = (analyticalBI4Module.AnalyticalObject as Microsoft.AnalysisServices.Dimension).Hierarchies[item.ID];
					foreach (BI4DimensionHierarchyLevel level in item.LevelCollection)
					{
						if (!hierarchy.Levels.Contains(level.ID))
						{
							level.IsCustom = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Clearing the dimension forces the next LoadAnalysisDimension to reload from the file or
		/// the module.
		/// </summary>
		public void Reset()
		{
			AnalysisDimension = null;
			isTransLoaded = false;
		}

        /// <summary>
        /// "Translations" reapplies both translation sources, "AnalysisDimension" runs the full
        /// load, and any other name reaches only the base class.
        /// </summary>
        public override void Refresh(string propertyName = "")
		{
            base.Refresh(propertyName);
			if (propertyName == "Translations")
			{
				LoadCustomTranslations();
				LoadAttributeTranslations();
			}
			if (propertyName == "AnalysisDimension")
			{
				LoadAnalysisDimension();
			}
		}

		#endregion
	}
}
