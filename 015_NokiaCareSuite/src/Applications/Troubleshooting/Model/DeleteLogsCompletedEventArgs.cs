using System;
using System.Collections;

namespace Nokia.CareSuite.Applications.Troubleshooting.Model
{
    /// <summary>
    /// Carries the result of one log deletion run: the deleted files, or the error.
    /// </summary>
    public class DeleteLogsCompletedEventArgs : EventArgs
    {
        public ICollection FileList { get; set; }
        public Exception Error { get; set; }
    }
}
