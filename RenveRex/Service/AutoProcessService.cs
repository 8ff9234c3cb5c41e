/*
 * Runs processing or deployment without user interaction for an instance configuration file,
 * optionally limited to one process flow. Each public method creates a fresh AutoProcessInstance,
 * subscribes SaveLog and CloseApplication to its events, and then calls a single start or deploy
 * method on it. The instance raises SaveLog to persist the instance log and CloseApplication when
 * it is done. CloseApplication shuts down the WPF application if the logger holds no error
 * messages, and otherwise throws an exception that lists them.
 */
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Service.Instance;
using RenveRex.SqlConnector;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Alm = Microsoft.Data.SqlClient;
namespace RenveRex.Service
{
    [Export(typeof(IAutoProcessService))]
    public class AutoProcessService : IAutoProcessService
    {

        /// <summary>
        /// Logger.
        /// </summary>
        [Import]
        private ILoggerService Logger { get; set; }

        [Import("AppInstance")]
        protected AppInstance App { get; set; }

        public AutoProcessService()
        {
        }

        #region Public methods - Public API
        /// <summary>
        /// Start auto process instance according to parameters from RalreTo.bi4
        /// </summary>
        /// <param name="instanceFullName">Instance configuration (*.bi4) path, that containts parameters</param>
        public void StartAutoProcessInstance(string instanceFullName,string processFlowName="")
        {
            // Handlers are attached before Start so that events raised while Start runs reach this
            // service.
            var model = new AutoProcessInstance();
            model.SaveLog += new AutoProcessInstance.SaveLogEvent(this.SaveLog);
            model.CloseApplication += new AutoProcessInstance.CloseApplicationEvent(this.CloseApplication);
            model.Start(instanceFullName, processFlowName);
        }

        /// <summary>
        /// processType is passed through unchanged to the three-argument Start overload.
        /// </summary>
        public void StartAutoProcessInstance(string instanceFullName, string processFlowName ,string processType)
        {
            var model = new AutoProcessInstance();
            model.SaveLog += new AutoProcessInstance.SaveLogEvent(this.SaveLog);
            model.CloseApplication += new AutoProcessInstance.CloseApplicationEvent(this.CloseApplication);
            model.Start(instanceFullName, processFlowName, processType);
        }

        /// <summary>
        /// ProcessAll behaves exactly like the two-argument StartAutoProcessInstance.
        /// </summary>
        public void ProcessAll(string instanceFullName, string processFlowName="")
        {
            this.StartAutoProcessInstance(instanceFullName, processFlowName);
        }

        /// <summary>
        /// Each processing method below uses its own AutoProcessInstance with the same two
        /// handlers; only the called step differs: stage, DWH or SSAS.
        /// </summary>
        public void ProcessStage(string instanceFullName, string processFlowName="")
        {
            var model = new AutoProcessInstance();
            model.SaveLog += new AutoProcessInstance.SaveLogEvent(this.SaveLog);
            model.CloseApplication += new AutoProcessInstance.CloseApplicationEvent(this.CloseApplication);
            model.StartStage(instanceFullName, processFlowName);
        }

        public void ProcessDWH(string instanceFullName, string processFlowName="")
        {
            var model = new AutoProcessInstance();
            model.SaveLog += new AutoProcessInstance.SaveLogEvent(this.SaveLog);
            model.CloseApplication += new AutoProcessInstance.CloseApplicationEvent(this.CloseApplication);
            model.StartDWH(instanceFullName, processFlowName);
        }

        public void ProcessSSAS(string instanceFullName, string processFlowName="")
        {
            var model = new AutoProcessInstance();
            model.SaveLog += new AutoProcessInstance.SaveLogEvent(this.SaveLog);
            model.CloseApplication += new AutoProcessInstance.CloseApplicationEvent(this.CloseApplication);
            model.StartSSAS(instanceFullName, processFlowName);
        }

        /// <summary>
        /// The deploy methods follow the same pattern, calling DeployAll, DeployStage, DeployDWH or
        /// DeploySSAS on a fresh instance.
        /// </summary>
        public void DeployAll(string instanceFullName, string processFlowName="")
        {
            var model = new AutoProcessInstance();
            model.SaveLog += new AutoProcessInstance.SaveLogEvent(this.SaveLog);
            model.CloseApplication += new AutoProcessInstance.CloseApplicationEvent(this.CloseApplication);
            model.DeployAll(instanceFullName, processFlowName);
        }

        public void DeployStage(string instanceFullName, string processFlowName="")
        {
            var model = new AutoProcessInstance();
            model.SaveLog += new AutoProcessInstance.SaveLogEvent(this.SaveLog);
            model.CloseApplication += new AutoProcessInstance.CloseApplicationEvent(this.CloseApplication);
            model.DeployStage(instanceFullName, processFlowName);
        }

        public void DeployDWH(string instanceFullName, string processFlowName="")
        {
            var model = new AutoProcessInstance();
            model.SaveLog += new AutoProcessInstance.SaveLogEvent(this.SaveLog);
            model.CloseApplication += new AutoProcessInstance.CloseApplicationEvent(this.CloseApplication);
            model.DeployDWH(instanceFullName, processFlowName);
        }

        public void DeploySSAS(string instanceFullName, string processFlowName="")
        {
            var model = new AutoProcessInstance();
            model.SaveLog += new AutoProcessInstance.SaveLogEvent(this.SaveLog);
            model.CloseApplication += new AutoProcessInstance.CloseApplicationEvent(this.CloseApplication);
            model.DeploySSAS(instanceFullName, processFlowName);
        }
        #endregion

        /// <summary>
        /// Nothing is written when saveInstanceLog is false. The flag is passed by ref, so
        /// SaveInstance may change this local copy, but the changed value is not read afterwards.
        /// </summary>
        private void SaveLog(RalreTo instance, bool saveInstanceLog)
        {
            if (saveInstanceLog)
            {
                var fileHelper = new FileHelper(this.Logger, "");
                fileHelper.SaveInstance(instance, ref saveInstanceLog);
            }
        }

        private void CloseApplication()
        {
            // Errors are found by an exact, case-sensitive match of TypeString against "Error"
            // across the logger's whole MessageHistory.
            var errors = this.Logger.MessageHistory.Where(msg => msg.TypeString == "Error");
            if (errors.Count() == 0)
            {
                // With no errors, the application closes through the WPF Application object, so
                // Application.Current must exist.
                Application.Current.Shutdown();
            }
            else
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendLine("RenveRex process has finished with errors. Please check configuration!");
                sb.AppendLine();

                // Each error adds three lines to the message: its code, its description and its
                // detail exception message.
                errors.ToList().ForEach(msg =>
                {
                    sb.AppendLine(msg.DetailMessage.Code);
                    sb.AppendLine(msg.DetailMessage.Description);
                    sb.AppendLine(msg.DetailMessage.DetailExceptionMessage);
                });
                // The exception is thrown from the event handler, so it propagates into the
                // AutoProcessInstance code that raised CloseApplication.
                throw new Exception(sb.ToString());
            }
        }
    }
}
