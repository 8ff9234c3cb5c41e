/*
 * Base for services: holds the logger and the global application object. Instance forwards to
 * App.Instance, so services sharing one App read and replace the same current instance.
 * InheritedExport makes each derived class a MEF export.
 */
using RenveRex.Model;
using RenveRex.Utility.LoggerService;
using System.ComponentModel.Composition;

namespace RenveRex.Service
{
    [InheritedExport]
    public class ServiceBase : IPartImportsSatisfiedNotification
    {    
        private ILoggerService _logger;
        public ServiceBase(ILoggerService Logger, IGlobal App)
        {
            this.App = App;
            this.Logger = Logger;
        }

        public ILoggerService Logger
        {
            get { return this._logger; }
            set { this._logger = value; }
        }

        public IGlobal App { get; set; }

        protected RalreTo Instance
        {
            get { return this.App.Instance; }
            set { this.App.Instance = value; }
        }

        /// <summary>
        /// Empty hook that derived services override to run after MEF has filled their imports.
        /// </summary>
        public virtual void OnImportsSatisfied()
        {
        }
    }
}
