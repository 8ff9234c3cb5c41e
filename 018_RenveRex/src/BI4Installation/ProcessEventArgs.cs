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
    }
}
