using System;

namespace RenveRex.SqlConnector
{
    /// <summary>
    /// Plain data holder for one processed table's trace details. Nothing is validated, so EndTime
    /// is not checked against StartTime and Duration is not checked against the two times.
    /// StartTime and EndTime stay at DateTime.MinValue when never set, and the string properties
    /// stay null.
    /// </summary>
    public class ProcessedTable
    {
        #region Properties

        /// <summary>
        /// Tables name
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Tables destination server name
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// Tables destination database name
        /// </summary>
        public string DatabaseName { get; set; }

        /// <summary>
        /// Query that has been maded agains text
        /// </summary>
        public string TextData { get; set; }

        /// <summary>
        /// Id connection to database
        /// </summary>
        public string ConnectionID { get; set; }

        /// <summary>
        /// Transaction duration in miliseconds
        /// </summary>
        public long Duration { get; set; }

        /// <summary>
        /// Operation type
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Subclass name of the operation event
        /// </summary>
        public string EventSubclass { get; set; }

        /// <summary>
        /// Class name of the operation event
        /// </summary>
        public string EventClass { get; set; }

        /// <summary>
        /// The moment the event started
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// The moment the event was ended
        /// </summary>
        public DateTime EndTime { get; set; }

        #endregion
    }
}
