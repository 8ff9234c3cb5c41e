using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace RenveRex.Tests.Updates
{
    /// <summary>
    /// Stands in for an interface: lists the methods called with their arguments, answers a
    /// method from Answers, a bool with the given answer, anything else with its default.
    /// </summary>
    internal class Recorder<T> : RealProxy
    {
        public readonly List<IMethodCallMessage> Calls = new List<IMethodCallMessage>();
        public readonly Dictionary<string, object> Answers = new Dictionary<string, object>();
        private readonly bool answer;

        public Recorder(bool answer = false) : base(typeof(T)) { this.answer = answer; }

        public T Instance => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            Calls.Add(call);
            Type type = ((MethodInfo)call.MethodBase).ReturnType;
            if (!Answers.TryGetValue(call.MethodName, out object result))
                result = type == typeof(bool) ? answer : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
