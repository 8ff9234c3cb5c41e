/*
 * Lets the user extend the module's custom dimension with new attribute columns. Refresh with
 * "Init" or "RefreshModel" builds the attribute tree from that dimension. Two pop-ups, an
 * add-column window and a templated-column window, report chosen columns through
 * AttributeAddedEvent. AddItem or BuildItem then puts each column into the tree and into
 * AddedColumns, and closes the pop-up. Only one pop-up can be open, because both open commands
 * check IsWindowVisible. A toggle swaps the tree for a syntax-colored rebuilt SQL script, and
 * Execute saves AddedColumns on a background TaskRunner.
 */
namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
	using RenveRex.Common.Controls.TreeListView.Tree;
	using RenveRex.Common.HelpClasses;
	using RenveRex.Common.View.Controls;
	using RenveRex.Common.View.DevelopmentWizard;
	using RenveRex.Model;
	using RenveRex.Model.Interface.Wizard;
	using RenveRex.Model.SqlObjects;
	using RenveRex.Model.UI;
	using RenveRex.Model.UI.TreeView;
	using RenveRex.Data.Module;
	using RenveRex.TaskNew;
	using RenveRex.Utility;
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System.Windows.Documents;
	using System.Windows.Media;

	[ViewExport(typeof (ModelStepViewModel))]
	public class ModelStepViewModel : DevelopmentWizardViewModelBase, IDevelopmentWizardViewModel, IWizardViewModel, IViewModel
	{
		private TreeListViewNodeCollection attributes = null;
		/// <summary>
		/// Created by Refresh; AddAttributes needs it, so columns can only be added after an Init
		/// or RefreshModel refresh.
		/// </summary>
		private ModelMenuBuilder attributeListBuilder;
		private bool buildWindowVisible = false;
		private bool addWindowVisible = false;
		private AddColumn addWindow;
		private TemplatedColumn buildWindow;
		/// <summary>
		/// Columns added in this session, later passed to the module by SaveDimension.
		/// </summary>
		private List<SqlColumn> addedColumns;
		private FlowDocument code;
		private DelegateCommand<object> _openTemplatedColumnCommand = null;
		private DelegateCommand _sqlCommand = null;
		private DelegateCommand _modelCommand = null;
		private DelegateCommand<TreeNode> _itemSelectedCommand = null;
		private DelegateCommand<object> _addItemCommand = null;
		private TreeNode selectedTreeNode;
		private bool isModelVisible;

		/// <summary>
		/// Lazy getter, so after Reset sets null the next read returns a new empty list.
		/// </summary>
		public List<SqlColumn> AddedColumns
		{
			get
			{
				if (addedColumns == null)
					addedColumns = new List<SqlColumn>();
				return addedColumns;
			}
			set
			{
				addedColumns = value;
			}
		}
		public FlowDocument Code
		{
			get
			{
				if (code == null)
					code = new FlowDocument();
				return code;
			}
			set
			{
				code = value;
				OnPropertyChanged("Code");
			}
		}
		public string OldScript { get; set; }
		/// <summary>
		/// Plain text of the whole Code document, read anew on each access.
		/// </summary>
		public string Script
		{
			get
			{
				return new TextRange(Code.ContentStart, Code.ContentEnd).Text;
			}
		}
		public TreeNode SelectedTreeNode
		{
			get
			{
				return selectedTreeNode;
			}
			set
			{
				selectedTreeNode = value;
				OnPropertyChanged("SelectedTreeNode");
			}
		}
		/// <summary>
		/// Direct cast, so a selected node's Tag must hold a TreeListViewNode.
		/// </summary>
		public TreeListViewNode SelectedNode
		{
			get
			{
				if (SelectedTreeNode != null)
					return (TreeListViewNode) SelectedTreeNode.Tag;
				else
					return null;
			}
		}
		public TreeListViewNodeCollection Attributes
		{
			get
			{
				return attributes;
			}
			set
			{
				attributes = value;
				OnPropertyChanged("Attributes");
			}
		}
		public bool IsModelVisible
		{
			get
			{
				return isModelVisible;
			}
			set
			{
				// Also raises IsSqlVisible, which is derived as the negation of this flag and has
				// no field of its own.
				isModelVisible = value;
				OnPropertyChanged("IsModelVisible");
				OnPropertyChanged("IsSqlVisible");
			}
		}
		public bool IsSqlVisible
		{
			get
			{
				return !IsModelVisible;
			}
		}
		public bool BuildWindowVisible
		{
			get
			{
				return buildWindowVisible;
			}
			set
			{
				// Showing initializes the window for the custom dimension and subscribes
				// BuildItem; hiding clears it and unsubscribes, so each open has one subscription.
				// Hiding an already hidden window only clears it, since removing an absent handler
				// does nothing. With no window set, only the flag changes.
				if (buildWindow != null)
				{
					if (value)
					{
						buildWindow.ViewModel.Init(DevelopmentModule.CustomDimension);
						buildWindow.ViewModel.AttributeAddedEvent += BuildItem;
					}
					else
					{
						buildWindow.ViewModel.Clear();
						buildWindow.ViewModel.AttributeAddedEvent -= BuildItem;
					}
				}

				buildWindowVisible = value;
				OnPropertyChanged("BuildWindowVisible");
			}
		}
		public bool AddWindowVisible
		{
			get
			{
				return addWindowVisible;
			}
			set
			{
				addWindowVisible = value;
				// Same pairing as BuildWindowVisible, with AddItem as the handler.
				if (addWindow != null)
				{
					if (value)
					{
						addWindow.ViewModel.Init(DevelopmentModule.CustomDimension);
						addWindow.ViewModel.AttributeAddedEvent += AddItem;
					}
					else
					{
						addWindow.ViewModel.Clear();
						addWindow.ViewModel.AttributeAddedEvent -= AddItem;
					}
				}

				addWindowVisible = value;
				OnPropertyChanged("AddWindowVisible");
			}
		}
		public bool IsWindowVisible
		{
			get
			{
				return AddWindowVisible || BuildWindowVisible;
			}
		}

		public DelegateCommand<object> OpenTemplatedColumnCommand
		{
			get
			{
				if (_openTemplatedColumnCommand == null)
					_openTemplatedColumnCommand = new DelegateCommand<object>(OnOpenTemplatedColumnCommand);

				return _openTemplatedColumnCommand;
			}
		}
		public DelegateCommand SqlCommand
		{
			get
			{
				if (_sqlCommand == null)
					_sqlCommand = new DelegateCommand(OnSqlCommand);

				return _sqlCommand;
			}
		}
		public DelegateCommand ModelCommand
		{
			get
			{
				if (_modelCommand == null)
					_modelCommand = new DelegateCommand(OnModelCommand);

				return _modelCommand;
			}
		}
		public DelegateCommand<TreeNode> ItemSelectedCommand
		{
			get
			{
				if (_itemSelectedCommand == null)
					_itemSelectedCommand = new DelegateCommand<TreeNode>(OnItemSelectedCommand);

				return _itemSelectedCommand;
			}
		}
		public DelegateCommand<object> AddItemCommand
		{
			get
			{
				if (_addItemCommand == null)
					_addItemCommand = new DelegateCommand<object>(OnAddItemCommand);

				return _addItemCommand;
			}
		}

		private void OnOpenTemplatedColumnCommand(object param)
		{
			// Ignored while either pop-up is open. A parameter that is not a TemplatedColumn
			// leaves buildWindow null, so only the flag is set.
			if (!IsWindowVisible)
			{
				buildWindow = param as TemplatedColumn;
				BuildWindowVisible = true;
			}
		}

		private void OnItemSelectedCommand(TreeNode parameter)
		{
			if (parameter == null)
				return;
			// The previous node leaves edit mode before the selection moves.
			if (SelectedNode != null)
                SelectedNode.IsInEditMode = false;
			SelectedTreeNode = parameter;
		}
		private void OnModelCommand()
		{
			IsModelVisible = true;
		}
		private void OnSqlCommand()
		{
			// Toggles the views. Each switch to SQL rebuilds the script from the custom
			// dimension's main view and keeps it in OldScript. It then replaces the document with
			// a single Courier New paragraph, and FlowDocumentManager colors its words with
			// SqlSyntaxProvider.
			if (IsModelVisible)
			{
				IsModelVisible = false;
				string sql = DevelopmentModule.CustomDimension.GetViewRebuiltScript(DevelopmentModule.CustomDimension.mainView);
				OldScript = sql;
				SqlSyntaxProvider sqlStyle = new SqlSyntaxProvider();
				Run run = new Run(sql);
				run.FontFamily = new FontFamily("Courier New");
				// Clearing first keeps exactly one paragraph; otherwise each switch would append
				// another copy of the script.
				Code.Blocks.Clear();
				Code.Blocks.Add(new Paragraph(run));
				FlowDocumentManager fdm = new FlowDocumentManager(Code, sqlStyle);
				fdm.FormatWords();
				OnPropertyChanged("Code");
			}
			else
			{
				IsModelVisible = true;
			}

		}
		private void AddAttributes(List<SqlColumn> AddedAttributes)
		{
			// Each column goes both into the tree shown to the user and into AddedColumns, which
			// Execute later saves.
			foreach (SqlColumn column in AddedAttributes)
			{
				attributeListBuilder.AddAttribute(column, Attributes);
				AddedColumns.Add(column);
			}

		}
		private void AddItem(bool add)
		{
			// When add is false the pop-up was dismissed. It is hidden either way, which also
			// unsubscribes this handler.
			if (add)
				AddAttributes(addWindow.ViewModel.AddedAttributes);
			AddWindowVisible = false;
		}
		public void BuildItem(bool add)
		{
			if (add)
				AddAttributes(buildWindow.ViewModel.AddedAttributes);
			BuildWindowVisible = false;
		}
		private void OnAddItemCommand(object param)
		{
			if (!IsWindowVisible)
			{
				addWindow = param as AddColumn;
				AddWindowVisible = true;
			}
		}
		private void ChangeTextMarkup(TextRange range)
		{
			if (range == null)
				return;
			range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Colors.DodgerBlue));
		}

		public string ViewName
		{
			get
			{
				return "Step 4: Build attributes";
			}
		}

		public int ViewSquenceNumber
		{
			get
			{
				return 4;
			}
		}

		private void OnSaveDimensionException(object o)
		{
			LoggerService.ShowError(o);
			IsExecuting = false;
			OnTaskExecuted(false);
			ShowInfoColumn = true;
		}

		private void OnSaveDimensionFinished(object o)
		{

			// Other steps refresh with "AnalysisDimension", and this step rebuilds its tree from
			// the saved dimension through "RefreshModel".
			Parent.RefreshViews("AnalysisDimension");
			Refresh("RefreshModel");

			IsExecuting = false;
			OnTaskExecuted(true);
			ShowInfoColumn = false;
		}

		public void SaveDimension()
		{
			DevelopmentModule.SaveDimension(AddedColumns);
		}


		/// <summary>
		/// Returns null: the save runs on the runner, and the step ends through
		/// OnSaveDimensionFinished or OnSaveDimensionException. The as-cast requires WizardProgress
		/// to be a ProgressViewWizard.
		/// </summary>
		public bool? Execute()
		{
			((WizardProgress as ProgressViewWizard)).SetLoggerService(LoggerService);
			OnShowSuccess(false, "", "");
			OnTaskStarted(true);
			IsExecuting = true;
			LoggerService.LogInfo("INFO_115", DevelopmentModule.CustomDimension.Name);
			TaskRunner runner = new TaskRunner(null, OnSaveDimensionFinished, null, OnSaveDimensionException);


			runner.AddQueue(SaveDimension);

			runner.Run(true);
			return null;
		}

		public override void Refresh(string propertyName = "")
		{
			// Only "Init" and "RefreshModel" rebuild; other names are ignored. Each rebuild makes
			// a fresh builder and returns the view to the model tree.
			if (propertyName == "Init" || propertyName == "RefreshModel")
			{
				attributeListBuilder = new ModelMenuBuilder();
				Attributes = attributeListBuilder.CreateModelMenu(DevelopmentModule.CustomDimension,	DevelopmentModule.CustomDimension.MainView.SubQuery);
				IsModelVisible = true;
			}
		}

		public void OnSelected()
		{
			// Entering the step closes any pop-up left open and unsubscribes its handler.
			AddWindowVisible = false;
			BuildWindowVisible = false;
		}

		public void Reset()
		{
			// Code and AddedColumns come back as new empty objects on their next read because
			// their getters are lazy. Hiding the windows also clears them and unsubscribes their
			// handlers.
			SelectedTreeNode = null;
			Attributes = null;
			AddedColumns = null;
			Code = null;
			attributeListBuilder = null;
			AddWindowVisible = false;
			BuildWindowVisible = false;
		}
	}
}
