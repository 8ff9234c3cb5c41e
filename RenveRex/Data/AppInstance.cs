/*
 * Holds application-wide state that MEF exports both by the name "AppInstance" and as IGlobal.
 * This state covers the open instance object, whether tasks are running, wizard mode, version
 * text, the metadata batch size, the main window and the UI dispatcher. The constructor ties
 * IsTaskExecuting to TaskRunner's start and completion events. After MEF fills ViewModelLocator,
 * OnImportsSatisfied installs a BI4NavInstance and hooks InstanceOpened, so each later assignment
 * to IsInstanceOpen refreshes every view on the UI thread. The view lookup and refresh methods
 * only forward to the imported locator, so they work only once composition has run.
 */
using RenveRex.Model;
using RenveRex.Model.Nav;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace RenveRex.Data
{
    /// <summary>
    /// Raised when an instance is opened or closed.
    /// </summary>
    public delegate void InstanceCreatedEventArgs(bool isCreated);

    /// <summary>
    /// LicenseCheck imports this part by the "AppInstance" name; other code can import it through
    /// IGlobal.
    /// </summary>
    [Export("AppInstance")]
    [Export(typeof(IGlobal))]
    public class AppInstance : ViewModelBase<AppInstance>, IGlobal, IPartImportsSatisfiedNotification
    {
        public AppInstance()
        {
            // The field initializer sets this flag to true, so this assignment leaves a new object
            // outside the wizard. The change notification fires before any listener can be
            // attached.
            IsInWizard = false;
            // These handlers are attached once per object, and nothing in this class detaches
            // them. The task flag therefore follows every start and completion event that
            // TaskRunner raises from now on.
            TaskRunner.TasksCompletedEvent += TaskRunner_TasksCompletedEvent;
            TaskRunner.TasksStartedEvent += TaskRunner_TasksStartedEvent;
        }

        private void TaskRunner_TasksStartedEvent()
        {
            IsTaskExecuting = true;
        }

        private void TaskRunner_TasksCompletedEvent()
        {
            IsTaskExecuting = false;
        }

        private string _RenveRexVersion;
        public string RenveRexVersion
        {
            get { return _RenveRexVersion; }
            set
            {
                _RenveRexVersion = value;
                OnPropertyChanged("RenveRexVersion");
            }
        }

        public string RenveRexVersionRevision { get; set; }

        /// <summary>
        /// Defaults to 40. The setter accepts any int without bounds checking.
        /// </summary>
        private int _MetaDataServiceBatchSize = 40;
        public int MetaDataServiceBatchSize
        {
            get { return _MetaDataServiceBatchSize; }
            set
            {
                _MetaDataServiceBatchSize = value;
                OnPropertyChanged("MetaDataServiceBatchSize");
            }
        }

        /// <summary>
        /// Raised from the IsInstanceOpen setter with the newly assigned value. The event fires on
        /// every assignment, including true or false.
        /// </summary>
        public event InstanceCreatedEventArgs InstanceOpened;

        private RalreTo _instance;
        public RalreTo Instance
        {
            get { return _instance; }
            set
            {
                _instance = value;
                OnPropertyChanged("Instance");
            }
        }
        private bool isTaskExecuting = false;
        /// <summary>
        /// Only the two TaskRunner handlers change this flag.
        /// </summary>
        public bool IsTaskExecuting
        {
            get { return isTaskExecuting; }
            set
            {
                isTaskExecuting = value;
                // IsInWizard is announced as well, so bindings that read it are re-evaluated
                // whenever the task state flips.
                OnPropertyChanged("IsInWizard");
                OnPropertyChanged("IsTaskExecuting");
            }
        }
        private bool _isInstanceOpen = false;
        public bool IsInstanceOpen
        {
            get { return _isInstanceOpen; }
            set
            {
                var oldValue = _isInstanceOpen;
                _isInstanceOpen = value;
                // The null check matters because nothing subscribes until OnImportsSatisfied. The
                // event fires on every assignment, even when the value is unchanged, and it fires
                // before the property change notification.
                if (InstanceOpened != null)
                {
                    InstanceOpened(value);
                }
                OnPropertyChanged("IsInstanceOpen");
            }
        }
        private bool _isInWizard = true;
        public bool IsInWizard
        {
            get { return _isInWizard; }
            set
            {
                _isInWizard = value;
                OnPropertyChanged("IsInWizard");
            }
        }
        private Window _mainWindow;
        /// <summary>
        /// Unlike the other properties, setting this raises no change notification.
        /// </summary>
        public Window MainWindow
        {
            get { return _mainWindow; }
            set
            {
                _mainWindow = value;
            }
        }

        /// <summary>
        /// May stay null until the first InstanceOpened handling fills it from the thread that
        /// raised the event.
        /// </summary>
        public Dispatcher UiDispatcher { get; set; }

        /// <summary>
        /// MEF sets this during composition. Every forwarding method below dereferences it, so
        /// calling them earlier throws a NullReferenceException.
        /// </summary>
        [Import(typeof(IViewModelLocator))]
        public IViewModelLocator ViewModelLocator { get; set; }

        public IViewModelLocator GetViewModelLocator()
        {
            return ViewModelLocator;
        }

        public void RefreshAll( string propertyName = "")
        {
            ViewModelLocator.RefreshAllViews(propertyName);
        }

        //Get the ViewModel for a specific type of View
        public T GetViewModel<T>()
        {
            return ViewModelLocator.GetViewModel<T>();
        }

        public IEnumerable<IViewModel> GetAllViews()
        {
            return ViewModelLocator.GetAllViews();
        }
        public IEnumerable<T> GetViews<T>()
        {
            return ViewModelLocator.GetViews<T>();
        }
        //Find the View with a specific type and refresh the ViewModel
        public void RefreshViews<T>( string propertyName = "")
        {
            ViewModelLocator.RefreshViews<T>(propertyName);
        }

        //Find the View with a specific type and refresh the ViewModel
        public void RefreshView<T>(string propertyName = "")
        {
            ViewModelLocator.RefreshView<T>(propertyName);
        }

        /// <summary>
        /// MEF calls this once the imports are set. It replaces Instance with a fresh
        /// BI4NavInstance, which raises the Instance change notification, and it then attaches the
        /// refresh handler.
        /// </summary>
        public void OnImportsSatisfied()
        {
            Instance = new BI4NavInstance();
            InstanceOpened += AppInstance_InstanceCreated;
        }

        /// <summary>
        /// The isCreated argument is ignored, so opening and closing both trigger a full refresh.
        /// </summary>
        private void AppInstance_InstanceCreated(bool isCreated)
        {
            /*Check created from UI or task */
            if (UiDispatcher == null)
            {
                // When no dispatcher has been assigned, the dispatcher of the current thread is
                // adopted. From then on, that thread counts as the UI thread for this check.
                UiDispatcher = Dispatcher.CurrentDispatcher;
            }
            if (Thread.CurrentThread == UiDispatcher.Thread)
            {
                // Already on the dispatcher's thread, so the refresh runs inline. Invoking would
                // be redundant here.
                RefreshAll();
            }
            else
            {
                // Invoke blocks the calling thread until RefreshAll has run on the UI thread at
                // DataBind priority.
                this.UiDispatcher.Invoke(new System.Action(() =>
                {
                    RefreshAll();
                }), DispatcherPriority.DataBind);
            }
        }

        /// <summary>
        /// A plain auto-property that raises no change notification.
        /// </summary>
        public bool IsInstanceInException { get; set; }
    }
}
