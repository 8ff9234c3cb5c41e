using Serilog.Core;
using Serilog.Events;
using System;

namespace RenveRex.Utility.LoggerService.WizardLog
{
    /// <summary>
    /// Adds a "UserId" property to each event unless one is already present, for use in the output
    /// template.
    /// </summary>
    public class UserIdLogEnricher : ILogEventEnricher
    {
        public String UserId { get; set; }
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("UserId", UserId));
        }
    }
}
