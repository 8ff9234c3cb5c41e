/*
 * Backs the wizard step that lists framework tables and lets the user add, save, generate scripts
 * for and delete them. The visible list is a copy of Parent.DataSource.FrameworkTableObjects,
 * rebuilt by OnSelected. The selection is stored on the parent as FrameworkTableObjectManaging, so
 * other steps see the same table. Save, generate and delete follow one path: mark the task
 * started, show a progress message, open the info panel, then queue a worker method on a
 * TaskRunner. The runner's finished or exception callback ends the task and updates the panel.
 * Workers rewrap any failure as a WizardException that carries a code and the worker's method
 * name.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Framework;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility.CustomMessageBox;
using RenveRex.Common.View.FwTablesWizard;
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Data;

namespace RenveRex.Common.ViewModel.FwTablesWizard {
	[ViewExport(typeof(ManageFwTablesViewModel))]
	public class ManageFwTablesViewModel : FwTablesWizardStepViewModelBase, IFwTablesWizardViewModel {
		//Available framework tables reference
		public ObservableCollection<FrameworkTableObject> AvailableFrameworkTables { get; set; } = new ObservableCollection<FrameworkTableObject>();


		/// <summary>
		/// The value is stored on Parent, not here. With no parent, the getter returns null and the
		/// setter only raises the change notification.
		/// </summary>
		public FrameworkTableObject SelectedFrameworkTable {
			get => Parent?.FrameworkTableObjectManaging;
			set {
				if (Parent != null) Parent.FrameworkTableObjectManaging = value;
				OnPropertyChanged("SelectedFrameworkTable");
			}
		}


		/// <summary>
		/// Each command is built on first read and then reused, so every binding gets the same
		/// instance.
		/// </summary>
		private DelegateCommand _newTableCommand = null;
		public DelegateCommand NewTableCommand {
			get => _newTableCommand ?? (_newTableCommand = new DelegateCommand(OnAddNewTableCommand));
		}

		private DelegateCommand<FrameworkTableObject> _saveFwTableCommand = null;
		public DelegateCommand<FrameworkTableObject> SaveFwTableCommand {
			get => _saveFwTableCommand ?? (_saveFwTableCommand = new DelegateCommand<FrameworkTableObject>(OnSaveFwTable));
		}

		private DelegateCommand<FrameworkTableObject> _generateFwTableCommand = null;
		public DelegateCommand<FrameworkTableObject> GenerateFwTableCommand {
			get => _generateFwTableCommand ?? (_generateFwTableCommand = new DelegateCommand<FrameworkTableObject>(OnGenerateFwTableCommand));
		}
		private DelegateCommand<FrameworkTableObject> _deleteFwTableCommand = null;
		public DelegateCommand<FrameworkTableObject> DeleteFwTableCommand {
			get { return _deleteFwTableCommand ?? (_deleteFwTableCommand = new DelegateCommand<FrameworkTableObject>(OnDeleteFwTableCommand)); }
		}


		public ManageFwTablesViewModel() { }


		/// <summary>
		/// Clears the current collection first, then swaps in a fresh copy of the data source's
		/// list. If Parent, its DataSource or the table list is null, the step is left with an
		/// emptied list. The property has no notifying setter, so the new instance is announced by
		/// hand.
		/// </summary>
		public void ReloadFwTablesFromDataSource() {
			AvailableFrameworkTables?.Clear();
			if (Parent != null && Parent.DataSource != null && Parent.DataSource.FrameworkTableObjects != null) AvailableFrameworkTables = new ObservableCollection<FrameworkTableObject>(Parent.DataSource.FrameworkTableObjects);
			OnPropertyChanged("AvailableFrameworkTables");
		}


		/// <summary>
		/// The dialog's new table is added only when ShowDialog returns true; false or null add
		/// nothing. Only the local list changes here.
		/// </summary>
		private void OnAddNewTableCommand() {

			AddNewFwTableWindow window = new AddNewFwTableWindow(Parent.DataSource);
			var result = window.ShowDialog();
			if (result == true) {
				AvailableFrameworkTables.Add(window.ViewModel.NewTableObject);
			}
		}

		#region Save framework table

		/// <summary>
		/// fwTable must be non-null here because its name goes into the progress message, even
		/// though the worker itself accepts null.
		/// </summary>
		private void OnSaveFwTable(FrameworkTableObject fwTable) {
			OnTaskStarted(goNext: false);
			OnShowInfo(true, "Saving ...", $"Saving '{fwTable.DWHTableName}' table configuration.");
			Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
			Parent.InfoPanel.Visibility = Visibility.Visible;
			// Closes any open logger info before the new task starts, so the panel shows only this
			// task's messages.
			Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

			// SaveFwTableFinished is the success callback and SaveFwTableException the failure
			// callback; the other two slots are null.
			TaskNew.TaskRunner runner = new TaskNew.TaskRunner(null, SaveFwTableFinished, null, SaveFwTableException);
			runner.AddQueue<FrameworkTableObject>(SaveFwTableConfiguration, fwTable);

			runner.Run();
		}

		/// <summary>
		/// Maps failures to wizard codes. A WizardException keeps its code, access denied becomes
		/// ERROR_W12, other IO errors become ERROR_W13 and anything else becomes ERROR_W82. Each
		/// new exception carries the caught one's Message4BI text and its InnerException, tagged
		/// with this method's name. A null table writes nothing and succeeds.
		/// </summary>
		private void SaveFwTableConfiguration(FrameworkTableObject fwTable) {
			try {
				if (fwTable != null) FileHelper.SaveWizardFwTableConfigurationFile(Parent.Instance.InstancePath, fwTable);
			} catch (WizardException wizardEx) {
				throw new WizardException(wizardEx.Code, wizardEx.Message4BI(), wizardEx.InnerException, "ManageFwTablesViewModel.SaveFwTableConfiguration");
			} catch (UnauthorizedAccessException unAuthEx) {
				throw new WizardException("ERROR_W12", unAuthEx.Message4BI(), unAuthEx.InnerException, "ManageFwTablesViewModel.SaveFwTableConfiguration");
			} catch (System.IO.IOException ioEx) {
				throw new WizardException("ERROR_W13", ioEx.Message4BI(), ioEx.InnerException, "ManageFwTablesViewModel.SaveFwTableConfiguration");
			} catch (Exception ex) {
				throw new WizardException("ERROR_W82", ex.Message4BI(), ex.InnerException, "ManageFwTablesViewModel.SaveFwTableConfiguration");
			}
		}

		private void SaveFwTableFinished(object t) {
			OnTaskExecuted(goNext: false);
			// The name comes from the parent's managed table, not from the argument that was
			// saved.
			OnShowInfo(true, "Framework table configuration saved", $"'{Parent.FrameworkTableObjectManaging.DWHTableName}' has been successfully saved to the Wizard folder!");
		}

		/// <summary>
		/// Logs the failure, ends the task and hides the progress info, then shows the error to the
		/// user.
		/// </summary>
		private void SaveFwTableException(object exception) {
			LoggerService.LogMessage(exception);

			OnTaskExecuted(goNext: false);
			OnShowInfo(false);

			LoggerService.ShowError(exception);
		}
		#endregion


		#region Generate framework table

		/// <summary>
		/// Same flow as saving, but queues GenerateFwTableScripts with its own finished and
		/// exception callbacks; fwTable must be non-null for the message.
		/// </summary>
		private void OnGenerateFwTableCommand(FrameworkTableObject fwTable) {

			OnTaskStarted(goNext: false);
			OnShowInfo(true, "Generating ...", $"Generating '{fwTable.DWHTableName}' table scripts.");
			Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
			Parent.InfoPanel.Visibility = Visibility.Visible;
			Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

			TaskNew.TaskRunner runner = new TaskNew.TaskRunner(null, OnGenerateFwTableScriptsFinished, null, OnGenerateFwTableScriptsException);
			runner.AddQueue<FrameworkTableObject>(GenerateFwTableScripts, fwTable);

			runner.Run();
		}

		/// <summary>
		/// Saves the configuration first, so generating also persists it. It then rebuilds the
		/// table with the instance's DecimalPrecisionFact before writing the scripts. A
		/// WizardException from the nested save keeps its code but is re-tagged with this method's
		/// name.
		/// </summary>
		private void GenerateFwTableScripts(FrameworkTableObject fwTable) {
			try {
				if (fwTable != null) {
					SaveFwTableConfiguration(fwTable);
					fwTable.Rebuild(Parent.Instance.DecimalPrecisionFact);
					FileHelper.SaveFwTableScripts(Parent.Instance.InstancePath, fwTable);
				}
			} catch (WizardException wizardEx) {
				throw new WizardException(wizardEx.Code, wizardEx.Message4BI(), wizardEx.InnerException, "ManageFwTablesViewModel.GenerateFwTableScripts");
			} catch (UnauthorizedAccessException unAuthEx) {
				throw new WizardException("ERROR_W12", unAuthEx.Message4BI(), unAuthEx.InnerException, "ManageFwTablesViewModel.GenerateFwTableScripts");
			} catch (System.IO.IOException ioEx) {
				throw new WizardException("ERROR_W13", ioEx.Message4BI(), ioEx.InnerException, "ManageFwTablesViewModel.GenerateFwTableScripts");
			} catch (Exception ex) {
				throw new WizardException("ERROR_W82", ex.Message4BI(), ex.InnerException, "ManageFwTablesViewModel.GenerateFwTableScripts");
			}
		}

		private void OnGenerateFwTableScriptsFinished(object t) {
			OnTaskExecuted(goNext: false);
			OnShowInfo(true, "Framework table scripts generated", $"Scripts for table '{Parent.FrameworkTableObjectManaging.DWHTableName}' have been successfully generated and saved to the Wizard folder!");
		}

		private void OnGenerateFwTableScriptsException(object exception) {
			LoggerService.LogMessage(exception);

			OnTaskExecuted(goNext: false);
			OnShowInfo(false);

			LoggerService.ShowError(exception);
		}
		#endregion

		/// <summary>
		/// Nothing happens unless the user answers Yes. The finished callback is a lambda that
		/// captures fwTable, because DeleteFwTableFinished needs the deleted object rather than the
		/// runner's result argument.
		/// </summary>
		public void OnDeleteFwTableCommand(FrameworkTableObject fwTable) {
			if (CustomMessageBox.Show("Do you really want to delete this table?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes) {
				OnTaskStarted(goNext: false);
				Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
				Parent.InfoPanel.Visibility = Visibility.Visible;
				Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
				OnShowInfo(true, "Deleting ...", $"Deleting '{fwTable.DWHTableName}' table.");
				TaskNew.TaskRunner runner = new TaskNew.TaskRunner(null, t => DeleteFwTableFinished(fwTable), null, DeleteFwTableException);
				runner.AddQueue<FrameworkTableObject>(DeleteFwTable, fwTable);
				runner.Run();
			}
		}
		/// <summary>
		/// Deletes the configuration file, then the scripts, then removes the object from the data
		/// source. A failure partway leaves the earlier steps done. Unknown errors map to ERROR_W83
		/// here instead of ERROR_W82.
		/// </summary>
		private void DeleteFwTable(FrameworkTableObject fwTable) {
			try {
				FileHelper.DeleteWizardFwTableConfigurationFile(Parent.Instance.InstancePath, fwTable);
				FileHelper.DeleteFwTableScripts(Parent.Instance.InstancePath, fwTable);
				Parent.DataSource.RemoveFrameworkTableObject(fwTable);
			} catch (WizardException wizardEx) {
				throw new WizardException(wizardEx.Code, wizardEx.Message4BI(), wizardEx.InnerException, "ManageFwTablesViewModel.DeleteFwTable");
			} catch (UnauthorizedAccessException unAuthEx) {
				throw new WizardException("ERROR_W12", unAuthEx.Message4BI(), unAuthEx.InnerException, "ManageFwTablesViewModel.DeleteFwTable");
			} catch (System.IO.IOException ioEx) {
				throw new WizardException("ERROR_W13", ioEx.Message4BI(), ioEx.InnerException, "ManageFwTablesViewModel.DeleteFwTable");
			} catch (Exception ex) {
				throw new WizardException("ERROR_W83", ex.Message4BI(), ex.InnerException, "ManageFwTablesViewModel.DeleteFwTable");
			}
		}
		/// <summary>
		/// Removes the fwTable passed to the command from the list. The selection then moves to
		/// the last remaining table, or null if the list is empty.
		/// </summary>
		private void DeleteFwTableFinished(FrameworkTableObject fwTable) {
			string tName = fwTable.DWHTableName;
			AvailableFrameworkTables.Remove(fwTable);
			SelectedFrameworkTable = AvailableFrameworkTables.LastOrDefault();
			OnTaskExecuted(goNext: false);
			OnShowInfo(true, "Framework table deleted", $" '{tName}' has been successfully deleted!");
		}
		/// <summary>
		/// Same handling as the other failure callbacks; the table stays in the visible list
		/// because DeleteFwTableFinished never runs.
		/// </summary>
		private void DeleteFwTableException(object exception) {
			LoggerService.LogMessage(exception);
			OnTaskExecuted(goNext: false);
			OnShowInfo(false);
			LoggerService.ShowError(exception);
		}

		/// <summary>
		/// Fixed title and sequence value reported through IFwTablesWizardViewModel.
		/// </summary>
		public string ViewName {
			get { return "Tables"; }
		}

		public int ViewSquenceNumber {
			get { return 1; }
		}

		/// <summary>
		/// Always returns null. The step's work happens only through its commands.
		/// </summary>
		public bool? Execute() {
			return null;
		}

		/// <summary>
		/// Reloads the tables from the data source, re-raises the selection in case another step
		/// changed it on the parent, and clears the info panel.
		/// </summary>
		public void OnSelected() {
			ReloadFwTablesFromDataSource();
			OnPropertyChanged("SelectedFrameworkTable");
			OnShowInfo(false);
		}

		/// <summary>
		/// Hides the base Reset with an empty body. A call through this type does nothing, but a
		/// call through a base-typed reference still runs the base method.
		/// </summary>
		public new void Reset() { }
	}
}
