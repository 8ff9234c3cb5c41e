/*
 * A WPF view model for a dialog that lists Azure container groups from every subscription the
 * record's credentials reach. It shows the chosen group's state and log and starts, stops,
 * refreshes or saves it. The constructor copies settings from a DatabaseACI record and loads the
 * groups right away when tenant, client ID and secret are all filled in. Loading finds first
 * containers whose storage variables match the instance's first data source, then writes every
 * group's first container, name and subscription back onto the record. Choosing a group sets
 * CurrentACIStatus, which decides which of the start and stop buttons is enabled.
 */
using Azure.ResourceManager.ContainerInstance;
using Azure.ResourceManager.ContainerInstance.Models;
using RenveRex.Azure;
using RenveRex.Model;
using RenveRex.Model.General.Database;
using RenveRex.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.ModalViewModel
{
    public class CloudACIWindowViewModel : ViewModelBase<CloudACIWindowViewModel>
    {
        #region "Vars"

        /// <summary>
        /// Used only by OnSaveInstanceACI to persist the instance.
        /// </summary>
        private IRalreToService instanceService;

        /// <summary>
        /// Wraps the Azure calls made with the record's settings; it is built once in the
        /// constructor, before any load runs.
        /// </summary>
        private ACIClass _aciClass;

        /// <summary>
        /// Its first data source's ADF settings are what OnGetContainersACI compares each group's
        /// environment variables against.
        /// </summary>
        private RalreTo Instance;

        /// <summary>
        /// The shared record: the setters of IsUseChecked and
        /// SelectedContainerDeploySelectedTables, and each load, write straight into it.
        /// </summary>
        private DatabaseACI _aci;

        private bool _startBtnEnable = false;

        private bool _stopBtnEnable = false;

        private string _ACIlog = string.Empty;

        private int _selectedDeploySTIndex = 0;

        private int _selectedIndex = 0;

        private string _currentACIStatus = string.Empty;

        /// <summary>
        /// Null until the first load, which happens only when credentials are present.
        /// </summary>
        private List<ContainerGroupData> _aciContainers;

        /// <summary>
        /// Comes from the record's saved selection at construction; each successful load replaces
        /// it with the matching containers.
        /// </summary>
        private List<ContainerInstanceContainer> _aciContainersSelectedTables;

        private ContainerInstanceContainer _selectedContainerDeploySelectedTables;

        private ContainerGroupData _selectedContainer;

        private bool _isUseChecked = false;

        #endregion "Vars"

        #region "Constructor"

        /// <summary>
        /// ACI must be assigned before IsUseChecked, whose setter writes back into ACI, and
        /// ACIClass must exist before the load call below.
        /// </summary>
        public CloudACIWindowViewModel(DatabaseACI ACI, RalreTo Instance, IRalreToService instanceService)
        {
            this.ACI = ACI;
            this.instanceService = instanceService;
            this.Instance = Instance;
            this.ACIClass = new ACIClass(ACI);
            this.StartBtnEnable = false;
            this.StopBtnEnable = false;
            this.IsUseChecked = ACI.IsDeploySelectedTablesEnabled;
            if (!string.IsNullOrEmpty(ACI.SelectedContainers))
            {
                var tempList = new List<ContainerInstanceContainer>();
                // The record holds a single serialized container, as written by
                // SelectedContainerDeploySelectedTables, so the restored list has one element.
                tempList.Add(JsonConvert.DeserializeObject<ContainerInstanceContainer>(ACI.SelectedContainers));
                ACIContainersSelectedTables = new List<ContainerInstanceContainer>(tempList);
            }
            if (!string.IsNullOrEmpty(ACI.TenantID) && !string.IsNullOrEmpty(ACI.ClientID) && !string.IsNullOrEmpty(ACI.ClientSecret))
            {
                // The handler contains no await and so runs to completion here; its errors appear
                // in a message box instead of escaping the constructor.
                this.OnGetContainersACI();
                // Raises PropertyChanged even when the index is already 0.
                this.SelectedIndex = 0;
            } 
        }

        #endregion "Constructor"

        #region "Properties"
        /// <summary>
        /// Neither this property nor ACI raises change notification; both are set only in the
        /// constructor.
        /// </summary>
        public ACIClass ACIClass
        {
            get
            {
                return _aciClass;
            }
            set
            {
                _aciClass = value;
            }
        }

        public DatabaseACI ACI
        {
            get
            {
                return _aci;
            }
            set
            {
                _aci = value;
            }
        }

        /// <summary>
        /// Also set indirectly by CurrentACIStatus and explicitly by the start and stop handlers.
        /// </summary>
        public bool StartBtnEnable
        {
            get
            {
                return _startBtnEnable;
            }
            set
            {
                _startBtnEnable = value;
                OnPropertyChanged("StartBtnEnable");
            }
        }

        public bool StopBtnEnable
        {
            get
            {
                return _stopBtnEnable;
            }
            set
            {
                _stopBtnEnable = value;
                OnPropertyChanged("StopBtnEnable");
            }
        }

        public string ACIlog
        {
            get
            {
                return _ACIlog;
            }
            set
            {
                _ACIlog = value;
                OnPropertyChanged("ACIlog");
            }
        }

        /// <summary>
        /// Only stored and announced; nothing in this class reads it.
        /// </summary>
        public int SelectedDeploySTIndex
        {
            get
            {
                return _selectedDeploySTIndex;
            }
            set
            {
                _selectedDeploySTIndex = value;
                OnPropertyChanged("SelectedDeploySTIndex");
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }
        
        public List<ContainerGroupData> ACIContainers
        {
            get
            {
                return _aciContainers;
            }
            set
            {
                _aciContainers = value;
                OnPropertyChanged("ACIContainers");
            }
        }

        public List<ContainerInstanceContainer> ACIContainersSelectedTables
        {
            get
            {
                return _aciContainersSelectedTables;
            }
            set
            {
                _aciContainersSelectedTables = value;
                OnPropertyChanged("ACIContainersSelectedTables");
            }
        }

        public ContainerInstanceContainer SelectedContainerDeploySelectedTables
        {
            get
            {
                return _selectedContainerDeploySelectedTables;
            }
            set
            {
                _selectedContainerDeploySelectedTables = value;
                // The chosen container is stored as indented JSON so that the constructor can
                // restore it on the next open.
                string json = JsonConvert.SerializeObject(value, Formatting.Indented);
                ACI.SelectedContainers = json;
                OnPropertyChanged("SelectedContainerDeploySelectedTables");
            }
        }

        public ContainerGroupData SelectedContainer
        {
            get
            {
                return _selectedContainer;
            }
            set
            {
                _selectedContainer = value;
                OnPropertyChanged("SelectedContainer");
                // Each assignment, including the one made after start, stop and refresh, re-reads
                // the state and fetches the log, so these actions also reload the log. A null
                // value is only stored; a group with no containers throws here, before the try below.
                if (value == null)
                    return;
                // Only the first container is inspected; without an instance view the group's
                // provisioning state is shown instead.
                if (value.Containers[0].InstanceView != null)
                    this.CurrentACIStatus = value.Containers[0].InstanceView.CurrentState.State;
                else
                    this.CurrentACIStatus = value.ProvisioningState;
                try
                {
                    this.ACIlog = ACIClass.GetContainerLog(value);
                }
                catch (Exception ex)
                {
                    this.ShowErrorMessage(ex.Message);
                }
            }
        }

        public string CurrentACIStatus
        {
            get
            {
                return _currentACIStatus;
            }
            set
            {
                _currentACIStatus = value;
                OnPropertyChanged("CurrentACIStatus");
                // The match is exact and case-sensitive: "Running" or "Pending" enables Stop only,
                // while anything else, such as "Terminated", an empty string or a provisioning
                // state, enables Start only.
                if (value == "Running" || value == "Pending")
                {
                    this.StartBtnEnable = false;
                    this.StopBtnEnable = true;
                }
                else
                {
                    this.StartBtnEnable = true;
                    this.StopBtnEnable = false;
                }
            }
        }

        #endregion "Properties"

        #region "Commands"

        /// <summary>
        /// Each command is created on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        private DelegateCommand _getContainersACI = null;
        public DelegateCommand GetContainersACI
        {
            get
            {
                if (_getContainersACI == null)
                    _getContainersACI = new DelegateCommand(OnGetContainersACI);

                return _getContainersACI;
            }
        }

        private DelegateCommand _startACI = null;
        public DelegateCommand StartACI
        {
            get
            {
                if (_startACI == null)
                    _startACI = new DelegateCommand(OnStartACI);

                return _startACI;
            }
        }

        private DelegateCommand _stopACI = null;
        public DelegateCommand StopACI
        {
            get
            {
                if (_stopACI == null)
                    _stopACI = new DelegateCommand(OnStopACI);

                return _stopACI;
            }
        }

        private DelegateCommand _refreshACI = null;
        public DelegateCommand RefreshACI
        {
            get
            {
                if (_refreshACI == null)
                    _refreshACI = new DelegateCommand(OnRefreshACI);

                return _refreshACI;
            }
        }

        private DelegateCommand _saveInstanceACI = null;
        public DelegateCommand SaveInstanceACI
        {
            get
            {
                if (_saveInstanceACI == null)
                    _saveInstanceACI = new DelegateCommand(OnSaveInstanceACI);

                return _saveInstanceACI;
            }
        }

        public bool IsUseChecked
        {
            get
            {
                return _isUseChecked;
            }
            set
            {
                _isUseChecked = value;
                // Mirrors the checkbox into the record so that the next save stores it.
                ACI.IsDeploySelectedTablesEnabled = value;
                OnPropertyChanged("IsUseChecked");
            }
        }

        #region onImplement

        /// <summary>
        /// Also bound to GetContainersACI for manual reloads. The fetch runs first, so if a later
        /// step throws, ACIContainers is already replaced but the selected-table list and the
        /// record's container fields keep their earlier values.
        /// </summary>
        private async void OnGetContainersACI()
        {
            try
            {
                ACIContainers = new List<ContainerGroupData>(ACIClass.GetContainersAllSubscriptions());
                List<ContainerInstanceContainer> tempContainers = new List<ContainerInstanceContainer>();

                // Only groups whose first container has exactly four environment variables are
                // considered; a group with any other count is skipped even if it has the four
                // names. A group with no containers throws and aborts the load.
                foreach (var container in ACIContainers.Where(x => x.Containers[0].EnvironmentVariables.Count() == 4))
                {
                    string storageAccName = string.Empty;
                    string containerName = string.Empty;
                    string blobKey = string.Empty;
                    bool processSelected = false;
                    foreach (var variable in container.Containers[0].EnvironmentVariables)
                    {
                        if (variable.Name == "StorageAccountName")
                            storageAccName = variable.Value;
                        else if (variable.Name == "ContainerName")
                            containerName = variable.Value;
                        else if (variable.Name == "BlobAccessKey")
                            blobKey = variable.Value;
                        else if (variable.Name == "ProcessSelectedTables")
                            processSelected = Convert.ToBoolean(variable.Value);
                    }

                    // Requires at least one data source; the comparison is case-sensitive string
                    // equality on account name, container name and blob key.
                    var ADF = this.Instance.DataSources[0].ADF;
                    if (storageAccName == ADF.ADFAccountName && containerName == ADF.ADFContainerName && blobKey == ADF.ADFBlobKey && processSelected == true)
                        tempContainers.Add(container.Containers[0]);

                }
                ACIContainersSelectedTables = new List<ContainerInstanceContainer>(tempContainers);

                List<ContainerInstanceContainer> allContainers = new List<ContainerInstanceContainer>();
                // Rebuilt from a new list on each load, so repeated refreshes do not pile up
                // duplicates.
                ACI.AllContainersIDs = new List<SelectedContainersClass>();
                foreach(var container in ACIContainers)
                {
                    allContainers.Add(container.Containers[0]);
                    ACI.AllContainersIDs.Add(new SelectedContainersClass
                    {
                        ContainerName = container.Name,
                        SubscriptionID = container.Id.SubscriptionId
                    });
                } 

                // A JSON array of first containers, in the same order as AllContainersIDs.
                var json = JsonConvert.SerializeObject(allContainers, Formatting.Indented);
                this.ACI.AllContainers = json;
            }
            catch(Exception ex)
            {
                this.ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Start is disabled before the call so that it cannot be pressed twice. Assigning the
        /// refreshed group re-runs the status logic, and the last line then enables Stop whatever
        /// state came back.
        /// </summary>
        private async void OnStartACI()
        {
            try
            {
                if (SelectedContainer != null)
                {
                    this.StartBtnEnable = false;
                    ACIClass.StartContainer(SelectedContainer);
                    this.SelectedContainer = ACIClass.RefreshContainer(SelectedContainer);
                    this.StopBtnEnable = true;
                }
            }
            catch (Exception ex)
            {
                // On any failure the buttons go back to the not-running layout.
                this.StartBtnEnable = true;
                this.StopBtnEnable = false;
                this.ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Mirrors OnStartACI: Stop is disabled first, and after the refresh Start is enabled
        /// whatever state came back.
        /// </summary>
        private async void OnStopACI()
        {
            try
            {
                if (SelectedContainer != null)
                {
                    this.StopBtnEnable = false;
                    ACIClass.StopContainer(SelectedContainer);
                    this.SelectedContainer = ACIClass.RefreshContainer(SelectedContainer);
                    this.StartBtnEnable = true;
                }
            }
            catch (Exception ex)
            {
                // On failure the buttons go back to the running layout.
                this.StartBtnEnable = false;
                this.StopBtnEnable = true;
                this.ShowErrorMessage(ex.Message);
            }
        }

        private async void OnSaveInstanceACI()
        {
            // An exception from saving is shown in the error box, as the other commands' errors are.
            try
            {
                this.instanceService.SaveInstance();
            }
            catch (Exception ex)
            {
                this.ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Assigning the result through the property, not the field, re-reads the status, resets
        /// the buttons and reloads the log.
        /// </summary>
        private async void OnRefreshACI()
        {
            try
            {
                if (SelectedContainer != null)
                {
                    SelectedContainer = ACIClass.RefreshContainer(SelectedContainer);
                }
            }
            catch (Exception ex)
            {
                this.ShowErrorMessage(ex.Message);
            }
        }

        #endregion "onImplement"

        #endregion "Commands"

        #region "Methods"

        /// <summary>
        /// Shows a modal box that blocks the UI thread until OK is pressed.
        /// </summary>
        private void ShowErrorMessage(string error)
        {
            System.Windows.MessageBox.Show(error, "ERROR", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        #endregion "Methods"
    }
}
