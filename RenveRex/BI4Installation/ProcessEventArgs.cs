using System;

namespace RenveRex.BI4Installation
{
    /// <summary>
    /// One line of the installation log: Add starts a new line numbered EventCnt, otherwise the
    /// line EventCnt gets the new Message.
    /// </summary>
    public class ProcessEventArgs : EventArgs
    {
        public string Message { get; set; }
        public bool Add { get; set; }
        public int EventCnt { get; set; }
        /// <summary>
        /// Set on the event that starts a run, which empties the log instead of writing a line.
        /// </summary>
        public bool ClearControls { get; set; }
    }
}
