/*
 * Carries a finished log-generation run to event handlers: zip file name, its entry list, and any
 * error.
 */
using System;
using System.Collections.Generic;

namespace Nokia.CareSuite.Applications.Troubleshooting.Model
{
    public class GenerateLogsCompletedEventArgs : EventArgs
    {
        public string ZipFileName { get; set; }
        public List<string> FileList { get; set; }
        public Exception Error { get; set; }
    }
}
