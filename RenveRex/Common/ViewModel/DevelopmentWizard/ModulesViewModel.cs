/*
 * Runs the first wizard step, which picks a module and loads it into the shared DevelopmentModule.
 * Refresh("Modules") fills the list that a text filter narrows. Choosing an item shows a
 * placeholder and loads the module on a background TaskRunner. The load's attributes are listed
 * only if it belongs to the latest selection, and Next opens only for an editable module. Execute
 * builds the loaded module, then asks the parent to refresh with "Init", which the model step
 * reacts to by rebuilding its tree.
 */
namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Data;
	using RenveRex.Model.UI;
	using RenveRex.TaskNew;
	using RenveRex.Common.HelpClasses;
	using RenveRex.Data;
	using RenveRex.Model;
	using RenveRex.Model.Wizard;
	using RenveRex.Data.Module;
	using RenveRex.Model.Interface.Wizard;
	using RenveRex.Common.View.Controls;

	[ViewExport(typeof (ModulesViewModel))]
	public class ModulesViewModel : DevelopmentWizardViewModelBase, IDevelopmentWizardViewModel, IWizardViewModel, IViewModel
	{
		private ModelMenuBuilder modulesListBuilder;
		private string moduleFilterText = string.Empty;
		private ListItem selectedItem = null;
		private List<ListItem> modulesSource = null;
		private CollectionViewSource modules = null;
		private List<ListItem> attributes = null;
		/// <summary>
		/// Bumped by each selection; a load acts only while its number is still the latest.
		/// </summary>
		private int loadNumber = 0;

		

		public ModulesViewModel()
		{
			TabCaption = "Module";
		}

		public int TotalNumberOfAttributes
		{
			get
			{
				return Attributes == null ? 0 : Attributes.Count;
			}
		}
		public int TotalNumberOfModules
		{
			get
			{
				return ModulesSource == null ? 0 : ModulesSource.Count;
			}
		}
		public string ModuleFilterText 
		{
			get
			{
				return moduleFilterText;
			}
			set
			{
				moduleFilterText = value;
				OnPropertyChanged("ModuleFilterText");
				// The filter applies on every change. It needs ModulesSource set first, since a
				// CollectionViewSource has no View while its Source is null.
				FilterModules(moduleFilterText);
			}
		}

		public ModuleCore SelectedModule 
		{
			get
			{
				if (SelectedItem == null)
					return null;
				if (SelectedItem.Item == null)
					return null;

				// An item that is not a ModuleCore also yields null.
				return SelectedItem.Item as ModuleCore;
			}
		}
		public ListItem SelectedItem 
		{
			get
			{
				return selectedItem;
			}
			set
			{
				selectedItem = value;
				OnPropertyChanged("SelectedItem");
				// Next is disabled and the list shows one placeholder item, so
				// TotalNumberOfAttributes reads 1 until the load ends.
				CanGoNext = false;
				Attributes = new List<ListItem>() { new ListItem("Loading...")};
				LoadModule();
			}
		}
		
		public List<ListItem> ModulesSource 
		{
			get
			{
				return modulesSource;
			}
			set
			{
				modulesSource = value;
				// Modules keeps the same CollectionViewSource object, so its change is raised by
				// name after the source is swapped.
				Modules.Source = modulesSource;
				OnPropertyChanged("Modules");
				OnPropertyChanged("TotalNumberOfModules");
			}
		}
		public CollectionViewSource Modules 
		{
			get
			{
				if (modules == null)
					modules = new CollectionViewSource();
				return modules;
			}
		}
	
		public List<ListItem> Attributes
		{
			get
			{
				return attributes;
			}
			set
			{
				attributes = value;
				OnPropertyChanged("Attributes");
				OnPropertyChanged("TotalNumberOfAttributes");
			}
		}

		private void FilterModules(string filter)
		{

			Modules.View.Filter = UIFilters.FilterModules(filter);
			Modules.View.Refresh();
		}

		private void OnLoadModuleFinished(object o)
		{
			// Runs after both success and failure. With no selection or no view statement, the
			// list is cleared and the count becomes 0. The IsEditable check requires the selected
			// module to be a DimensionModule.
			if (SelectedModule != null && DevelopmentModule.CustomDimension.ViewStatement != null)
			{
				Attributes = modulesListBuilder.CreateAttributesList(DevelopmentModule.CustomDimension.ViewStatement.SubQuery);
				if ((SelectedModule as DimensionModule).IsEditable)
					CanGoNext = true;
			}
			else
				Attributes = null;
			OnPropertyChanged("TotalNumberOfAttributes");
		}
		private void LoadModule()
		{
			// The same callback handles both finishing and failing, so a failed load still
			// replaces the placeholder. Only the load of the latest selection reports back.
			int number = ++loadNumber;
			// Example: selecting A takes number 1, then B takes 2. A's task finds 1 != 2 and
			// returns, A's callback is ignored, and only B's result fills the list.
			Action<object> finished = o => { if (number == loadNumber) OnLoadModuleFinished(o); };
			TaskRunner runner = new TaskRunner(null, finished, null, finished);
			runner.AddQueue(LoadModuleTask, number);
			runner.Run(true);
		}

		private void LoadModuleTask(int number)
		{
			// Loads run one at a time on the shared module, and a load overtaken by a later
			// selection is skipped.
			lock (DevelopmentModule)
			{
				// Checked inside the lock, so a load that waited behind an earlier one rechecks
				// after acquiring it. SelectedModule is read at this point, not at selection time.
				if (number != loadNumber) return;
				DevelopmentModule.LoadModule(SelectedModule);
			}
			OnPropertyChanged("CustomDimension");
		}

		private void RefreshModelMenu()
		{
			modulesListBuilder = new ModelMenuBuilder();
			ModulesSource = modulesListBuilder.CreateListMenu();
			// Back is disabled because this is the first step.
			CanGoBack = false;
		}

		private void OnBuildModuleException(object o)
		{
			LoggerService.ShowError(o);
			IsExecuting = false;
			OnTaskExecuted(false);
			ShowInfoColumn = true;
		}

		private void OnBuildModuleFinished(object o)
		{
			Parent.RefreshViews("Init");
			IsExecuting = false;
			OnTaskExecuted(true);
			ShowInfoColumn = false;
		}

		public void BuildModule()
		{
			DevelopmentModule.BuildModule();
		}

		public override void Refresh(string propertyName = "")
		{

			if (propertyName == "Modules")
			{
				RefreshModelMenu();
			}
		}

		public void OnSelected()
		{

		}

		public bool? Execute()
		{
			// Returns false and starts nothing until a module has loaded; otherwise the build runs
			// in the background and null is returned.
			if (!DevelopmentModule.IsLoaded)
				return false;
			((WizardProgress as ProgressViewWizard)).SetLoggerService(LoggerService);
			OnShowSuccess(false, "", "");
			IsExecuting = true;
			OnTaskStarted(true);
			LoggerService.LogInfo("INFO_114", DevelopmentModule.CustomDimension.Name);
			SqlSyntaxProvider sqlStyle = new SqlSyntaxProvider();
			TaskRunner runner = new TaskRunner(null, OnBuildModuleFinished, null, OnBuildModuleException);
			runner.AddQueue(BuildModule);
			runner.Run(true);
			return null;
		}

		public void Reset()
		{
			// Writes fields directly, so no change notifications fire and no load or filter starts
			// as the setters would. Modules is recreated on its next read.
			moduleFilterText = "";
			selectedItem = null;
			modulesSource =	null;
			modules =  null;
			modulesListBuilder = null;
			attributes =  null;
		}

		public string ViewName
		{
			get
			{
				return "Step 1: Select Dimension";
			}
		}

		public int ViewSquenceNumber
		{
			get
			{
				return 1;
			}
		}
	}
}
