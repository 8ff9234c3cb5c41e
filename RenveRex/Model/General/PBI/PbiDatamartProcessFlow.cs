/*
 * Describes one step of a datamart process flow: its id and name, the data sources it uses, a step
 * type, a run-as value and command text. Each scalar setter writes its backing field and then
 * calls OnPropertyChanged with the property name. Listeners therefore read the new value when
 * notified. The string properties start as empty strings rather than null.
 */
using RenveRex.Model.General.PBI;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace RenveRex.Model.General.PBI
{
    public class PbiDatamartProcessFlow : ModelBase<PbiDatamartProcessFlow>
    {
        #region Properties

        private int _ProcessFlowId;
        public int ProcessFlowId
        {
            get
            {
                return _ProcessFlowId;
            }
            set
            {
                _ProcessFlowId = value;
                OnPropertyChanged("ProcessFlowId");
            }
        }

        private string _ProcessFlowName = string.Empty;
        public string ProcessFlowName
        {
            get
            {
                return _ProcessFlowName;
            }
            set
            {
                _ProcessFlowName = value;
                OnPropertyChanged("ProcessFlowName");
            }
        }

        /// <summary>
        /// Starts as an empty list. Replacing the list or adding items raises no OnPropertyChanged
        /// call.
        /// </summary>
        public List<PbiDatasources> PbiDatamartDataSources { get; set; } = new List<PbiDatasources>();

        private string _StepType = string.Empty;
        public string StepType
        {
            get
            {
                return _StepType;
            }
            set
            {
                _StepType = value;
                OnPropertyChanged("StepType");
            }
        }
        private string _RunAs = string.Empty;
        public string RunAs
        {
            get
            {
                return _RunAs;
            }
            set
            {
                _RunAs = value;
                OnPropertyChanged("RunAs");
            }
        }

        private string _CommandText = string.Empty;
        public string CommandText
        {
            get
            {
                return _CommandText;
            }
            set
            {
                _CommandText = value;
                OnPropertyChanged("CommandText");
            }
        }



        #endregion

    }
}
