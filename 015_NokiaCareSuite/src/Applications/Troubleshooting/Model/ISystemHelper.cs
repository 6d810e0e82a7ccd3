/*
 * Abstracts how a WaitCallback is queued, so callers choose how queued work runs.
 */
using System.Threading;

namespace Nokia.CareSuite.Applications.Troubleshooting.Model
{
    internal interface ISystemHelper
    {
        void QueueUserWorkItem(WaitCallback waitCallback);
    }
}
