using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.Service.Process;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.Services
{
    public class ProcessStepTests
    {
        [Fact]
        public void StandardAndCustomProceduresRunOnTheConnectorOfTheirDatabase()
        {
            // The steps as the process flow writes them: module procedures, then the custom ones of the folders.
            var plan = new ProcessExecutionPlan();
            plan.AddNewSnapshotStep("Customer", new ScriptType { ScriptName = "[snapshot].[Customer]" }, "Customer", EModuleType.Snapshot.ToString(), SqlType.Standard, DBType.Dwh_Snapshot, false);
            plan.AddNewStep("DropFactIndexes", new ScriptType { ScriptName = "[setup].[DropFactIndexes]", ModuleType = "FactDropConstraintIndex" }, "FactDropConstraintIndex", SqlType.Standard, DBType.Dwh, EModuleType.Fact.ToString(), false);
            plan.AddSnapshotSteps(new Dictionary<string, List<string>> { { "snap.sql", new List<string> { "[custom].[Snap]" } } });
            plan.AddFactSteps(new Dictionary<string, List<string>> { { "fact.sql", new List<string> { "[custom].[Sales]" } } });
            var dwh = new Fake<IDataWarehouseConnector>(true);
            var snapshot = new Fake<ISnapshotDatabaseConnector>(true);

            foreach (var step in plan.Steps)
                Assert.True(Processing().ProcesStep(step, dwh.Instance, snapshot.Instance));

            Assert.Equal(new[] { "[setup].[DropFactIndexes]", "[custom].[Sales]" }, dwh.Procedures);
            Assert.Equal(new[] { "[snapshot].[Customer]", "[custom].[Snap]" }, snapshot.Procedures);
            Assert.All(plan.Steps, s => Assert.True(s.IsExecuted));
        }

        [Fact]
        public void AProcedureTheConnectorRefusesLeavesTheStepNotExecuted()
        {
            var step = new ProcessExecutionPlan().AddNewStep("Sales", new ScriptType { ScriptName = "[dwh].[Sales]" }, "Sales", SqlType.Standard, DBType.Dwh, EModuleType.Fact.ToString(), false);
            step.IsExecuted = true;

            Assert.False(Processing().ProcesStep(step, new Fake<IDataWarehouseConnector>(false).Instance, new Fake<ISnapshotDatabaseConnector>(true).Instance));
            Assert.False(step.IsExecuted);
        }

        private static ProcessSingleStep Processing()
        {
            return new ProcessSingleStep(null, null, new Fake<ILoggerService>(true).Instance, null);
        }

        /// <summary>Answers every call with its default, a bool with the given answer, and keeps the procedures run.</summary>
        private class Fake<T> : RealProxy
        {
            public readonly List<string> Procedures = new List<string>();
            private readonly bool answer;

            public Fake(bool answer) : base(typeof(T)) { this.answer = answer; }

            public T Instance => (T)GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName == nameof(IRelationalConnector.ExecuteStoredProcedure)) Procedures.Add((string)call.Args[0]);
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                object result = type == typeof(bool) ? answer : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
