// Stand-in for the outside file-repository library (Nokia.FiRe.Repository.Exceptions): the
// server's notice that it is in a maintenance break.
namespace Nokia.FiRe.Repository.Exceptions
{
    using System;

    /// <summary>
    /// The server is in a maintenance break from MaintenanceStartUtc to MaintenanceEndUtc.
    /// </summary>
    [Serializable]
    public class MaintenanceBreakException : Exception
    {
        public MaintenanceBreakException(DateTime maintenanceStartUtc, DateTime maintenanceEndUtc)
            : base("The server is in a maintenance break.")
        {
            MaintenanceStartUtc = maintenanceStartUtc;
            MaintenanceEndUtc = maintenanceEndUtc;
        }

        public DateTime MaintenanceStartUtc { get; private set; }

        public DateTime MaintenanceEndUtc { get; private set; }
    }
}
