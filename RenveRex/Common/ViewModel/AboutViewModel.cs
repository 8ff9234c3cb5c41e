/*
 * View model for an About tab, exported with ViewExport and filled in by MEF with a license
 * provider, a module manager and the shared application object. It reads the version and the
 * current instance from that application object. It also forwards the IViewModel save-state event
 * to the base class event.
 */
using System;
using System.ComponentModel.Composition;
using RenveRex.Model;
using RenveRex.Model.UI;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel
{
    [ViewExport(typeof(AboutViewModel))]
    public class AboutViewModel : WorkspaceViewModel, ITabViewModel
    {
        #region Import
        [Import]
        public ILicenseProvider LicenseProvider { get; set; }

        [Import]
        public ModuleManagment moduleManager { get; set; }

        public string RenveRexVersion
        {
            get
            {
                // Returns an empty string while the application object has not been imported.
                if (App != null)
                    return App.RenveRexVersion;
                else
                    return String.Empty;
            }
        }

        // Set the Instance
        public Model.RalreTo Instance
        {
            // Unlike RenveRexVersion, this has no null check, so App must be imported before
            // Instance is read or set.
            get { return App.Instance; }
            set { App.Instance = value; }
        }

        [Import("AppInstance")]
        private AppInstance App { get; set; }

        #endregion

        public AboutViewModel() : base()
        {
            base.TabCaption = "About";
        }

        /// <summary>
        /// Explicit implementation, so handlers added through the IViewModel interface are attached
        /// to the base class's ChangeSaveStateEvent.
        /// </summary>
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            add { base.ChangeSaveStateEvent += value; }
            remove { base.ChangeSaveStateEvent -= value; }
        }

        public override void Refresh(string propertyName = "")
        {
            // Raises PropertyChanged for the given name; under the WPF convention, the default
            // empty name tells bindings that all properties changed.
            OnPropertyChanged(propertyName);
        }
    }
}
