/*
 * Creates the Draco crash-files component over a given connection, giving each manager operation
 * its own fresh instance.
 */
using Nokia.Draco.Connectivity;
using Nokia.Draco.CrashFiles;
using Nokia.Draco.ProductInformation;

namespace Nokia.CareSuite.PlugIns.DracoCrashFilesManager
{
    internal class DracoComponentsFactory : IDracoComponentsFactory
    {
        public IDracoCrashFiles CreateDracoCrashFilesComponent(IDracoConnection dracoConnection)
        {
            return DracoCrashFiles.CreateInstance(dracoConnection);
        }
    }
}
