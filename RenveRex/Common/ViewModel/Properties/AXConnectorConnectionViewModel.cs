/*
 * Exposes an AX data source to the connection settings view and picks which template that view
 * shows. Setting DataSource reads AXConnectorTempateSelected, and that getter sorts the source
 * into a template. Legacy sources get the business connector template, the three D365 versions get
 * the services template, and Azure365F0 gets the Azure template. Along the way it copies the
 * matching config into BusinessConnectorConfig or ServicesConfiguration and sets the three IsUsing
 * flags. Instance has no field of its own: it reads and writes App.Instance, so App must be
 * imported before Instance is used.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Data;

using RenveRex.Data;
using RenveRex.Utility.LoggerService;
using RenveRex.Model.UI;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model;
using RenveRex.Utility;
using System;
using AXServerConnector.Model.Services;
using AXServerConnector.Model.BusinessConnector;

namespace RenveRex.Common.ViewModel.Properties
{
    [ViewExport(typeof(AXConnectorConnectionViewModel))]
    public class AXConnectorConnectionViewModel : ViewModelBase<AXConnectorConnectionViewModel>, RenveRex.Model.UI.IViewModel
    {
        private RenveRex.Utility.LoggerService.LoggerService _logger;
        private AXDataSource _DataSource;
        private AXServicesConfig servicesConfiguration;
        private AXBusinessConnectorConfig businessConnectorConfig;

        public RalreTo Instance
        {
            set
            {
                App.Instance = value;
                OnPropertyChanged("Instance");
            }
            get { return App.Instance; }
        }

        [Import("LoggerService", AllowRecomposition = true)]
        public LoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        [Import("AppInstance")] protected AppInstance App { set; get; }

        public void Refresh(string propertyName = "")
        {
            // Raising the template name makes bindings run its getter again, which refreshes the
            // configs and flags as a side effect; the caller's property name is raised after it.
            OnPropertyChanged("AXConnectorTempateSelected");
            OnPropertyChanged(propertyName);
        }

        public event ChangeSaveStateEventHandler ChangeSaveStateEvent;

        public AXDataSource DataSource
        {
            set
            {
                _DataSource = value;

                if (_DataSource != null)
                {
                    // The read itself is the point: it runs the getter's side effects, so configs
                    // and flags are set before either change notice goes out. A null source skips
                    // this and keeps the previous configs and flags.
                    String test = this.AXConnectorTempateSelected;
                    OnPropertyChanged("AXConnectorTempateSelected");
                }

                OnPropertyChanged("DataSource");
            }
            get
            {
                return _DataSource;
            }
        }

        public AXServicesConfig ServicesConfiguration
        {
            get
            {
                return servicesConfiguration;
            }
            set
            {
                servicesConfiguration = value;
                OnPropertyChanged("ServicesConfiguration");
            }
        }

        public AXBusinessConnectorConfig BusinessConnectorConfig
        {
            get
            {
                return businessConnectorConfig;
            }
            set
            {
                businessConnectorConfig = value;
                OnPropertyChanged("BusinessConnectorConfig");
            }
        }


        /// <summary>
        /// These flags raise no change notice; only the AXConnectorTempateSelected getter changes
        /// them.
        /// </summary>
        public bool IsUsingServices { get; set; }
        public bool IsUsingConnector { get; set; }
        public bool IsUsingServicesAzure { get; set; }

        public CollectionViewSource DataSources { get; set; }

        /// <summary>
        /// A new two-item list is built on each read, pairing each security type with its display
        /// text.
        /// </summary>
        public IEnumerable<KeyValuePair<EAXServicesConfigSecurityType, string>> SecurityTypesCollection
        {
            get
            {
                return new List<KeyValuePair<EAXServicesConfigSecurityType, string>>()
                {
                    new KeyValuePair<EAXServicesConfigSecurityType, string>(EAXServicesConfigSecurityType.CurrentUser, "Windows -> Current user"),
                    new KeyValuePair<EAXServicesConfigSecurityType, string>(EAXServicesConfigSecurityType.SpecificUser, "Windows -> Specific user")
                };
            }

        }

        public string AXConnectorTempateSelected
        {
            get
            {
                // The empty string is returned when DataSource is null or no branch matches its
                // AXVersion; the configs and flags then keep their prior values.
                string template = string.Empty;
                if (DataSource != null)
                {
                    // The legacy type test comes first, so a legacy source always takes the
                    // connector template, whatever its AXVersion.
                    if (DataSource is AXDataSourceLegacy)
                    {
                        BusinessConnectorConfig = (DataSource as AXDataSourceLegacy).AxBusinessConnectorConfig;
                        template = "AXBusinessConnectorTemplate";
                        IsUsingConnector = true;
                        IsUsingServices = false;
                        IsUsingServicesAzure = false;
                    }
                    else if (this.DataSource.AXVersion == AXServerConnector.Model.AXVersion.D365F0||
                        this.DataSource.AXVersion == AXServerConnector.Model.AXVersion.D365F0FP||
                        this.DataSource.AXVersion == AXServerConnector.Model.AXVersion.D365F0IL)
                    {
                        // A source that is not AXDataSourceNew still gets this template but leaves
                        // ServicesConfiguration unchanged. Example: an AXDataSourceNew with
                        // D365F0FP yields "AXConnectorTemplate", with only IsUsingServices true.
                        if (DataSource is AXDataSourceNew) ServicesConfiguration = (DataSource as AXDataSourceNew).AxServicesConfig;
                        template = "AXConnectorTemplate";
                        IsUsingConnector = false;
                        IsUsingServices = true;
                        IsUsingServicesAzure = false;
                    }
                    else if (this.DataSource.AXVersion == AXServerConnector.Model.AXVersion.Azure365F0)
                    {
                        // Azure365F0 yields "AXConnectorAzureTemplate" with only
                        // IsUsingServicesAzure true.
                        if (DataSource is AXDataSourceNew) ServicesConfiguration = (DataSource as AXDataSourceNew).AxServicesConfig;
                        template = "AXConnectorAzureTemplate";
                        IsUsingConnector = false;
                        IsUsingServices = false;
                        IsUsingServicesAzure = true;
                    }
                }
                return template;
            }
        }
    }
}
