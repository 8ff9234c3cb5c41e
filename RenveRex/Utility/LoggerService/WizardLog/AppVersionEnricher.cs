/*
 * A Serilog enricher that adds an AppVer property reading "AppVer: " plus the set version to each
 * event, leaving any existing AppVer untouched.
 */
using Serilog.Core;
using Serilog.Events;
using System;

namespace RenveRex.Utility.LoggerService.WizardLog
{
    public class AppVersionEnricher : ILogEventEnricher
    {
        public String AppVersion { get; set; }
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("AppVer", "AppVer: " + AppVersion));
        }
    }
}
