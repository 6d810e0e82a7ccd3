namespace Nokia.CareSuite.PlugIns.CrashFilesWorkflow
{
    /// <summary>
    /// A worker plug-in that moves the crash files of the connected product to this computer.
    /// </summary>
    public interface ICrashFilesManager
    {
        /// <summary>
        /// Reads the crash files of the connected product into the crash file folder and erases them
        /// from the product.
        /// </summary>
        /// <returns>The name of the product's subfolder the files were saved to.</returns>
        string ReadAndDeleteCrashFiles();
    }
}
