/*
 * Holds one processed table record: server, database and table names, event class and subclass,
 * query text, connection, duration and start and end times, as settable properties without logic.
 */
using System;

public class ProcessedTable
{
    public string TableName { get; set; }

    public string ServerName { get; set; }

    public string DatabaseName { get; set; }

    public string TextData { get; set; }

    public string ConnectionID { get; set; }

    public long Duration { get; set; }

    public string TypeName { get; set; }

    public string EventSubclass { get; set; }

    public string EventClass { get; set; }

    public DateTime StartTime { get; set; }

    public DateTime EndTime { get; set; }
}
