using RenveRex.Model.General.Instance;
using RenveRex.Module.Classes.Base;
using RenveRex.Module.Classes.ProcessFlow;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;

namespace RenveRex.Model
{
    /// <summary>
    /// A named process flow of the instance: the ordered warehouse steps (standard module
    /// procedures and the custom ones found in the instance folders) that processing runs.
    /// </summary>
    public class ProcessExecutionPlan
    {
        public string PlanId { get; set; } = string.Empty;
        public bool IsSelected { get; set; }
        public bool IsDefault { get; set; }
        public TabularProcessType TabularProcessType { get; set; } = TabularProcessType.Default;
        public TabularProcessMode TabularProcessMode { get; set; } = TabularProcessMode.Model;

        /// <summary>
        /// The stages an SSIS plan runs: staging, warehouse and analysis (all by default).
        /// </summary>
        public bool IsProcessStageSelected { get; set; } = true;
        public bool IsProcessDWHSelected { get; set; } = true;
        public bool IsProcessAnalysisSelected { get; set; } = true;

        public List<ProcessExecutionStep> Steps { get; set; } = new List<ProcessExecutionStep>();
        public List<ModuleTypeModel> ModuleTypes { get; set; } = new List<ModuleTypeModel>();

        [XmlIgnore]
        public ModuleTypeModel SelectedModuleType { get; set; }
        [XmlIgnore]
        public ProcessExecutionStep SelectedStep { get; set; }
        [XmlIgnore]
        public ObservableCollection<ProcessExecutionStep> SelectedSteps { get; set; } = new ObservableCollection<ProcessExecutionStep>();

        #region Steps

        public ProcessExecutionStep AddNewStep(string name, ScriptType sqlText, string moduleID, SqlType sqlType, DBType dbType, string moduleType, bool isReadonly)
        {
            ProcessExecutionStep step = new ProcessExecutionStep
            {
                Name = name,
                SqlText = sqlText,
                ModuleID = moduleID,
                SqlType = sqlType,
                DBType = dbType,
                ModuleType = GetModuleType(moduleType),
                IsIncluded = true,
                IsReadonly = isReadonly,
                SequenceNumber = Steps.Count + 1
            };
            Steps.Add(step);
            return step;
        }

        /// <summary>
        /// A step outside any plan, numbered by the caller.
        /// </summary>
        public static ProcessExecutionStep CreateProcessExecutionStep(string name, ScriptType sqlText, string moduleID, int sequenceNumber, DBType dbType, EModuleType moduleType, SqlType sqlType)
        {
            return new ProcessExecutionStep { Name = name, SqlText = sqlText, ModuleID = moduleID, SequenceNumber = sequenceNumber, DBType = dbType, ModuleType = new ModuleTypeModel { ModuleName = moduleType.ToString() }, SqlType = sqlType };
        }

        public ProcessExecutionStep AddNewSnapshotStep(string name, ScriptType sqlText, string moduleID, string moduleType, SqlType sqlType, DBType dbType, bool isReadonly)
        {
            return AddNewStep(name, sqlText, moduleID, sqlType, dbType, moduleType, isReadonly);
        }

        /// <summary>
        /// A custom SSIS package copied to the plan's folder; name is its path relative to the
        /// instance folder. The step belongs to the module type its script names (the one it is
        /// added under, by which the SSIS process flow tab shows it and the SSIS run groups it);
        /// moduleType names its kind (SSIS) and adds no module type to the plan.
        /// </summary>
        public ProcessExecutionStep AddNewSSISStep(string name, ScriptType sqlText, string moduleID, string moduleType, SqlType sqlType, DBType dbType, bool isSSISCustomPackage)
        {
            ProcessExecutionStep step = AddNewStep(name, sqlText, moduleID, sqlType, dbType, sqlText.ModuleType, false);
            step.IsSSISCustomPackage = isSSISCustomPackage;
            return step;
        }

        public void AddSnapshotSteps(Dictionary<string, List<string>> customProcedures)
        {
            AddCustomSteps(customProcedures, EModuleType.Snapshot, DBType.Dwh_Snapshot, SqlType.Custom);
        }

        public void AddDimensionSteps(Dictionary<string, List<string>> customProcedures)
        {
            AddCustomSteps(customProcedures, EModuleType.Dimension, DBType.Dwh, SqlType.Custom);
        }

        public void AddFactSteps(Dictionary<string, List<string>> customProcedures)
        {
            AddCustomSteps(customProcedures, EModuleType.Fact, DBType.Dwh, SqlType.Custom);
        }

        public void AddSSISSteps(Dictionary<string, List<string>> customProcedures)
        {
            AddCustomSteps(customProcedures, EModuleType.SSIS, DBType.Dwh, SqlType.SSIS);
        }

        /// <summary>
        /// Adds a custom step for every procedure of the folders (script file to procedure names)
        /// that the plan does not hold yet. Belonging to no module, each runs as an independent
        /// script. A package of the plan's SSIS folder becomes a custom package step named by its
        /// file, as SSIS runs it, unless the plan holds that file already (a package the SSIS
        /// process flow tab added).
        /// </summary>
        private void AddCustomSteps(Dictionary<string, List<string>> customProcedures, EModuleType moduleType, DBType dbType, SqlType sqlType)
        {
            if (customProcedures == null)
                return;
            foreach (var module in customProcedures)
            {
                foreach (string procedure in module.Value)
                {
                    if (Steps.Any(s => s.SqlType == sqlType && (s.ModuleID == module.Key && s.SqlText?.ScriptName == procedure || s.IsSSISCustomPackage && module.Key.EndsWith(s.Name))))
                        continue;
                    AddNewStep(sqlType == SqlType.SSIS ? module.Key : procedure, new ScriptType { ScriptName = procedure, ModuleType = moduleType.ToString(), IsIndepended = true }, module.Key, sqlType, dbType, moduleType.ToString(), false)
                        .IsSSISCustomPackage = sqlType == SqlType.SSIS;
                }
            }
        }

        /// <summary>
        /// Drops the custom steps of the given kind whose procedure is no longer in the folders:
        /// the SSIS folder's package steps for SSIS, the custom procedure steps for the others (so a
        /// package the SSIS process flow tab added under a module type stays).
        /// </summary>
        public void RemoveOldCustomProcedures(Dictionary<string, List<string>> customProcedures, EModuleType moduleType)
        {
            customProcedures = customProcedures ?? new Dictionary<string, List<string>>();
            Steps.RemoveAll(s => s.SqlType == (moduleType == EModuleType.SSIS ? SqlType.SSIS : SqlType.Custom)
                && s.SqlText?.ModuleType == moduleType.ToString()
                && !(customProcedures.TryGetValue(s.ModuleID ?? string.Empty, out var procedures) && procedures.Contains(s.SqlText.ScriptName)));
            RefreshIndexes();
        }

        public void RemoveSteps(List<ProcessExecutionStep> steps)
        {
            Steps.RemoveAll(steps.Contains);
            RefreshIndexes();
        }

        public void MoveStepUp()
        {
            MoveStepUp(SelectedStep);
        }

        public void MoveStepUp(ProcessExecutionStep step)
        {
            MoveStep(step, -1);
        }

        public void MoveStepDown()
        {
            MoveStep(SelectedStep, 1);
        }

        private void MoveStep(ProcessExecutionStep step, int offset)
        {
            int index = step == null ? -1 : Steps.IndexOf(step);
            if (index < 0 || index + offset < 0 || index + offset >= Steps.Count)
                return;
            Steps.RemoveAt(index);
            Steps.Insert(index + offset, step);
            RefreshIndexes();
        }

        /// <summary>
        /// Numbers the steps 1..n in their list order.
        /// </summary>
        public void RefreshIndexes()
        {
            for (int i = 0; i < Steps.Count; i++)
                Steps[i].SequenceNumber = i + 1;
        }

        #endregion

        #region Module types

        private ModuleTypeModel GetModuleType(string moduleName)
        {
            ModuleTypeModel moduleType = ModuleTypes.FirstOrDefault(m => m.ModuleName == moduleName);
            if (moduleType == null)
            {
                moduleType = new ModuleTypeModel { ModuleName = moduleName, OrderID = ModuleTypes.Count + 1 };
                ModuleTypes.Add(moduleType);
            }
            return moduleType;
        }

        /// <summary>
        /// Swaps the places of two module types in the run order.
        /// </summary>
        public void ExchangeModuleTypeName(ModuleTypeModel source, ModuleTypeModel target)
        {
            if (source == null || target == null || source == target)
                return;
            int order = source.OrderID;
            source.OrderID = target.OrderID;
            target.OrderID = order;
            ReindexModuleTypeOrderID();
        }

        public void ReindexModuleTypeOrderID()
        {
            int order = 1;
            foreach (ModuleTypeModel moduleType in ModuleTypes.OrderBy(m => m.OrderID).ToList())
                moduleType.OrderID = order++;
        }

        #endregion

        public override string ToString()
        {
            return PlanId;
        }
    }

    /// <summary>
    /// One step of a process plan.
    /// </summary>
    public class ProcessExecutionStep : IExecutionStep
    {
        public string Name { get; set; } = string.Empty;
        public int SequenceNumber { get; set; }
        public bool IsIncluded { get; set; } = true;
        public bool IsReadonly { get; set; }
        public string ModuleID { get; set; } = string.Empty;
        public ModuleTypeModel ModuleType { get; set; }
        public ScriptType SqlText { get; set; }
        public SqlType SqlType { get; set; }
        public DBType DBType { get; set; }
        public bool IsSSISCustomPackage { get; set; }

        /// <summary>
        /// Set while a run executes the plan.
        /// </summary>
        [XmlIgnore]
        public bool IsExecuted { get; set; }

        /// <summary>
        /// Seconds the step took in its last run.
        /// </summary>
        public int LastExecDuration { get; set; }

        [XmlIgnore]
        public string[] DBTypes => Enum.GetNames(typeof(DBType));

        /// <summary>
        /// Held as object and kept to the interface, so that the model itself holds no WPF type
        /// and XmlSerializer does not reflect one.
        /// </summary>
        private object _foregroundColor;
        Brush IExecutionStep.ForegroundColor
        {
            get { return (Brush)_foregroundColor; }
            set { _foregroundColor = value; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
