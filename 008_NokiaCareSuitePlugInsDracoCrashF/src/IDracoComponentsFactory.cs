using Nokia.Draco.Connectivity;
using Nokia.Draco.CrashFiles;

namespace Nokia.CareSuite.PlugIns.DracoCrashFilesManager
{
    /// <summary>
    /// Inteface internal class dependencies. For internal use only.
    /// </summary>
    internal interface IDracoComponentsFactory
    {
        /// <summary>
        /// Each call should return a new component; callers initialize and release it themselves.
        /// </summary>
        IDracoCrashFiles CreateDracoCrashFilesComponent(IDracoConnection dracoConnection);
    }
}
