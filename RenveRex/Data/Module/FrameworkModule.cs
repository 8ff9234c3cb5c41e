using RenveRex.Model;
using RenveRex.Model.General.SetupDeploy;
using RenveRex.Model.Modules.Script;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Data.Module
{
    /// <summary>
    /// The framework every instance deploys before its modules: the setup objects of the
    /// warehouse and of the snapshot database, read from the RenveRex.Module.Framework resources.
    /// </summary>
    [Export("FrameworkModule")]
    public class FrameworkModule : ModuleCore
    {
        public FrameworkModule()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "";
            ModuleNamespace = "RenveRex.Module.Framework.";
            AnalysisFile = "";
        }

        /// <summary>
        /// The framework's warehouse scripts in deployment order. On an existing database, the
        /// create-table scripts of the tables the configuration keeps are left out.
        /// </summary>
        public List<ScriptObject> FrameworkScripts(DataVersion dataVersion, Model.General.Instance.DeployConfig deployConfiguration, bool isNewDatabase = true)
        {
            var flow = GetDeploymentFlow(dataVersion);
            if (flow == null) return new List<ScriptObject>();
            var scripts = flow.DeploymentFlow.DeployDwhObjects.AsEnumerable();
            if (!isNewDatabase && deployConfiguration.DWH.Keep)
                scripts = scripts.Where(s => !deployConfiguration.DWH.DBTables.Exists(t => t.IsSelected
                    && (t.Schema + "." + t.Name).ToUpper() == s.ScriptName.ToUpper().Replace(".XML", "").Replace("CREATETABLE", "")));
            return scripts.Select(s => GetXmlScripts(s.ScriptName, dataVersion)).Where(s => s != null).ToList();
        }

        /// <summary>
        /// The framework's snapshot database scripts in deployment order.
        /// </summary>
        public List<ScriptObject> FrameworkSnapShotScripts(DataVersion dataVersion)
        {
            var flow = GetDeploymentFlow(dataVersion);
            if (flow == null || flow.DeploymentFlow.DeploySnapshotObjects == null) return new List<ScriptObject>();
            return flow.DeploymentFlow.DeploySnapshotObjects.Select(s => GetXmlScripts(s.ScriptName, dataVersion)).Where(s => s != null).ToList();
        }
    }
}
