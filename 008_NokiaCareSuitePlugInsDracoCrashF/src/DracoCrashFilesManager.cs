/*
 * A plug-in feature that copies crash files (X-files) from a connected product into a per-device
 * folder on the PC and then erases them from the product. ReadAndDeleteCrashFiles drives the flow:
 * it builds the folder name from the product's identity, creates the folder under the root path
 * taken from preferences, and reads the X-files into it. It erases them from the product only if
 * at least one was read, and otherwise removes the folder again. Each device operation gets a new
 * crash-files component from the factory over the current Draco connection, initializes it, and
 * releases it in a finally block. File-system work goes through ISystemHelper and component
 * creation through IDracoComponentsFactory, and both can be replaced through the internal
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Nokia.CareSuite.Diagnostics;
using Nokia.CareSuite.Preferences;
using Nokia.CareSuite.PlugIns.CrashFilesWorkflow;
using Nokia.CareSuite.PlugIns.DracoCrashFilesManager.Properties;
using Nokia.CareSuite.ProductAdaptation;
using Nokia.Draco;
using Nokia.Draco.CrashFiles;
using Nokia.RD.PlugIn.Attributes;

namespace Nokia.CareSuite.PlugIns.DracoCrashFilesManager
{
    [PlugIn]
    [Feature("Crash Files Manager", typeof(Resources), "Feature_DisplayName", "Feature_Icon")]
    public sealed class DracoCrashFilesManager : ICrashFilesManager
    {
        private readonly IDraco draco;
        private readonly IPreferences preferences;
        private readonly ISystemHelper systemHelper;
        private readonly IDracoComponentsFactory dracoComponentsFactory;
        /// <summary>
        /// The root folder for saved crash files, resolved once in the constructor. Each device
        /// gets its own subfolder below it.
        /// </summary>
        private readonly string crashFilePath;

        /// <summary>
        /// The composition entry point. It supplies the real SystemHelper and component factory to
        /// the internal constructor.
        /// </summary>
        [System.ComponentModel.Composition.ImportingConstructor]
        [CLSCompliant(false)]
        public DracoCrashFilesManager(IDraco draco, IPreferences preferences)
            : this(draco, preferences, new SystemHelper(), new DracoComponentsFactory())
        {
        }

        /// <summary>
        /// Takes the helper and the factory as parameters so that substitutes can be passed in
        /// place of the file-system and Draco component calls.
        /// </summary>
        internal DracoCrashFilesManager(IDraco draco, IPreferences preferences, ISystemHelper systemHelper, IDracoComponentsFactory dracoComponentsFactory)
        {
            this.draco = draco;
            this.preferences = preferences;
            this.systemHelper = systemHelper;
            this.dracoComponentsFactory = dracoComponentsFactory;

            // The preference is read only here, so a later change to it is not seen by an existing
            // instance.
            crashFilePath = this.preferences.GetApplicationPreferenceAccessor().Read<string>(
                Resources.CrashFilePathPreferencesName);
            // Expands the placeholder to the machine's common application data folder. For
            // example, "$(CommonApplicationData)\Crash" becomes that folder's path followed by
            // "\Crash".
            crashFilePath = crashFilePath.Replace("$(CommonApplicationData)", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
        }

        /// <summary>
        /// Returns an empty collection when Draco is not ready or when any step throws. The
        /// exception is only logged as a warning, so to the caller a failure looks the same as a
        /// product with no X-files.
        /// </summary>
        internal ReadOnlyCollection<object> ReadXFilesFromProduct(string savePath)
        {
            if (!draco.IsReady)
            {
                return new ReadOnlyCollection<object>(new object[] { });
            }

            try
            {
                List<object> xFiles = new List<object>();
                Tracer<DracoCrashFilesManager>.WriteInformation("Reading XFile and saving it to {0}", savePath);
                IDracoCrashFiles dracoCrashFiles = null;
                // The component is released in finally even if Initialize or ReadXFiles throws.
                // The outer catch then logs the exception and returns the empty result.
                try
                {
                    dracoCrashFiles = dracoComponentsFactory.CreateDracoCrashFilesComponent(draco.GetConnection());
                    dracoCrashFiles.Initialize();
                    xFiles.AddRange(dracoCrashFiles.ReadXFiles(savePath));
                }
                finally
                {
                    if (null != dracoCrashFiles)
                    {
                        dracoCrashFiles.Release();
                    }
                }

                return xFiles.AsReadOnly();
            }
            catch (Exception exception)
            {
                Tracer<DracoCrashFilesManager>.WriteWarning(exception);
                return new ReadOnlyCollection<object>(new object[] { });
            }
        }

        /// <summary>
        /// Returns the device folder name whether or not any files were read. Exceptions from
        /// GetDeviceInfoAsString or CreateDirectory are not caught here and reach the caller.
        /// </summary>
        public string ReadAndDeleteCrashFiles()
        {
            string deviceInfo = GetDeviceInfoAsString();
            string fullDeviceSavePath = System.IO.Path.Combine(crashFilePath, deviceInfo);
            systemHelper.CreateDirectory(fullDeviceSavePath);
            ReadOnlyCollection<object> xFiles = ReadXFilesFromProduct(fullDeviceSavePath);

            // Erasing happens only after something was actually copied, so the product keeps its
            // files when the read failed or returned nothing.
            if (xFiles.Count > 0)
            {
                DeleteXFilesFromProduct();
                return deviceInfo;
            }

            // Deletes the folder created above. The delete is non-recursive, so it expects the
            // folder to be empty.
            systemHelper.RemoveDirectory(fullDeviceSavePath);
            return deviceInfo;
        }

        /// <summary>
        /// Errors are logged and swallowed, so ReadAndDeleteCrashFiles still returns the folder
        /// name when erasing fails.
        /// </summary>
        internal void DeleteXFilesFromProduct()
        {
            try
            {
                Tracer<DracoCrashFilesManager>.WriteInformation("Start deleting X-files from the product.");
                IDracoCrashFiles dracoCrashFiles = null;
                try
                {
                    dracoCrashFiles = dracoComponentsFactory.CreateDracoCrashFilesComponent(draco.GetConnection());
                    dracoCrashFiles.Initialize();
                    dracoCrashFiles.EraseXFiles();
                }
                finally
                {
                    if (null != dracoCrashFiles)
                    {
                        dracoCrashFiles.Release();
                    }
                }

                Tracer<DracoCrashFilesManager>.WriteInformation("X-files deleted from the product.");
            }
            catch (Exception exception)
            {
                Tracer<DracoCrashFilesManager>.WriteWarning(exception);
            }
        }

        private ReadOnlyCollection<object> ReadMobileCrashFilesFromProduct(string savePath)
        {
            if (!draco.IsReady)
            {
                return new ReadOnlyCollection<object>(new object[] { });
            }

            try
            {
                List<object> mobileCrashFiles = new List<object>();
                IDracoCrashFiles dracoCrashFiles = null;
                try
                {
                    dracoCrashFiles = dracoComponentsFactory.CreateDracoCrashFilesComponent(draco.GetConnection());
                    dracoCrashFiles.Initialize();
                    mobileCrashFiles.AddRange(dracoCrashFiles.ReadMobileCrashFiles(savePath));
                }
                finally
                {
                    if (null != dracoCrashFiles)
                    {
                        dracoCrashFiles.Release();
                    }
                }

                if (mobileCrashFiles.Count > 0)
                {
                    systemHelper.DeleteFile(((MobileCrashFile)mobileCrashFiles[0]).FullName);
                    mobileCrashFiles.RemoveAt(0);
                }

                return mobileCrashFiles.AsReadOnly();
            }
            catch (Exception exception)
            {
                Tracer<DracoCrashFilesManager>.WriteWarning(exception);
                return new ReadOnlyCollection<object>(new object[] { });
            }
        }

        private void DeleteMobileCrashFilesFromProduct()
        {
            try
            {
                Tracer<DracoCrashFilesManager>.WriteInformation("Start deleting crash files from the product.");
                IDracoCrashFiles dracoCrashFiles = null;
                try
                {
                    dracoCrashFiles = dracoComponentsFactory.CreateDracoCrashFilesComponent(draco.GetConnection());
                    dracoCrashFiles.Initialize();
                    dracoCrashFiles.EraseMobileCrashFiles();
                }
                finally
                {
                    if (null != dracoCrashFiles)
                    {
                        dracoCrashFiles.Release();
                    }
                }

                Tracer<DracoCrashFilesManager>.WriteInformation("Mobile crash files deleted from the product.");
            }
            catch (Exception exception)
            {
                Tracer<DracoCrashFilesManager>.WriteWarning(exception);
            }
        }

        /// <summary>
        /// Builds the per-device folder name from the product's identity. Unlike the read and erase
        /// helpers, it does not check IsReady and catches nothing.
        /// </summary>
        private string GetDeviceInfoAsString()
        {
            string deviceInfo;
            var info = Nokia.Draco.ProductInformation.DracoInformation.CreateInstance(draco.GetConnection());
            // Release in finally pairs with Initialize, so the information component is freed even
            // when a read throws.
            try
            {
                ((Nokia.Draco.IInitializable)info).Initialize();
                // Only the first line of the software version is used. For example, type "A", code
                // "B", version "V1\nV2" and IMEI "123" give "A_B_V1_123".
                deviceInfo = string.Format("{0}_{1}_{2}_{3}",
                                           info.ReadProductType(),
                                           info.ReadProductCode(),
                                           info.ReadMcuswVersion().Split('\n')[0],
                                           info.ReadImei());
            }
            finally
            {
                ((Nokia.Draco.IReleasable)info).Release();
            }

            return deviceInfo;
        }
    }
}
