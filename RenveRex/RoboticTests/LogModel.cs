/*
 * Holds one log row read back by RoboticTestsHandler.PullEventFromDB: the step text with spaces,
 * its parsed type, session, tag (empty when the database had none) and timestamp.
 */
using System;

namespace RenveRex.RoboticTests
{
    public class LogModel
    {
        public string LogStep { get; set; }
        public LogTypeEnum LogType { get; set; }
        public string LogSession { get; set; }
        public string LogTag { get; set; }
        public DateTime LogDate { get; set; }

        public LogModel(string LogStep, LogTypeEnum LogType, string LogSession, string LogTag, DateTime LogDate)
        {
            this.LogDate = LogDate;
            this.LogSession = LogSession;
            this.LogStep = LogStep;
            this.LogTag = LogTag;
            this.LogType = LogType;
        }
    }
}
