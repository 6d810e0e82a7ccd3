/*
 * Packs the files of a configuration directory into one zip archive. PrepareProfileList finds
 * LocalConfiguration.xml in the directory given to the constructor and reads the offline
 * configuration file path from it. It then reads the driver, product interface and test plan
 * settings from that offline file and queues all of them in RequiredFilesForProfile.
 * CompressProfile walks that list and matches each entry against the categories the caller ticked.
 * It streams the matching files through FileWrite into a ZipOutputStream over a temp file, using
 * the shared stream and buffer fields. The finished archive is copied to the target name, and the
 * form is told whether this worked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Forms;
using System.IO;

namespace Nokia.Marvin.Utilities
{
    public class MarvinProfiler
    {
        #region Variable Declarations
        /// <summary>
        /// Open only while CompressProfile runs; FileWrite writes into whichever entry was last
        /// started on it.
        /// </summary>
        private ZipOutputStream stream;
        /// <summary>
        /// ElementName and ElementValue hold ReadXmlConfig's parse state as fields, so their values
        /// carry over from one call into the next.
        /// </summary>
        private string ElementName;
        private string ElementValue;
        /// <summary>
        /// Copy buffer for FileWrite; CompressProfile allocates 4096 bytes before the first file is
        /// written.
        /// </summary>
        private byte[] buffer;
        private string MarvinConfigPath;
        private string localConfigPath;
        /// <summary>
        /// Used as the DirSearch pattern and the FilesFoundDictionary key, and matched by substring
        /// against list entries.
        /// </summary>
        private string LocalConfiguration = "LocalConfiguration.xml";
        /// <summary>
        /// Folder name under the configuration directory; it is added as a list entry so that the
        /// TestExecutive\Default files get zipped.
        /// </summary>
        private string TestExecutivePath = "TestExecutive";
        private string TestPlanDir;
        private string OflFilePath;
        /// <summary>
        /// Optional subfolder that sits beside the product interface file.
        /// </summary>
        private string DwdIOApiPath = "DwdIOApi";
        /// <summary>
        /// Driver folder name under Drivers; unlike the other categories, it is matched by
        /// equality, not by substring.
        /// </summary>
        private string driversPath;
        private string productApi;
        /// <summary>
        /// Maps a searched file name to the first path found for it.
        /// </summary>
        private Dictionary<string, string> FilesFoundDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Filled in this order by PrepareProfileList: offline file, local configuration, driver
        /// version, product interface, test plan path, then the TestExecutive folder name.
        /// </summary>
        private List<string> RequiredFilesForProfile = new List<string>();
        private MarvinTraceSource trace = new MarvinTraceSource("MarvinProfiler");
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MarvinProfiler"/> class.
        /// </summary>
        /// <param name="marvinConfigPath">The marvin config path.</param>
        public MarvinProfiler(string marvinConfigPath)
        {
            // Only stored here; no file work happens until CompressProfile is called.
            MarvinConfigPath = marvinConfigPath;
        }

        /// <summary>
        /// Prepares the profile list.
        /// </summary>
        private void PrepareProfileList()
        {
            // Searches only the top level of the configuration directory, not its subfolders.
            DirSearch(LocalConfiguration);
            FilesFoundDictionary.TryGetValue(LocalConfiguration, out localConfigPath);
            // TryGetValue leaves the out value null when DirSearch found nothing, so a missing
            // local configuration ends here with FileNotFoundException.
            if (localConfigPath == null)
                throw new FileNotFoundException("Configuartion file's not Found");

            // The offline file path comes from the local configuration, and the next three
            // settings are read from that offline file, so this read must come first.
            OflFilePath = ReadXmlConfig(localConfigPath, "OfflineConfigurationFile");
            RequiredFilesForProfile.Add(OflFilePath);
            RequiredFilesForProfile.Add(localConfigPath);
            driversPath = ReadXmlConfig(OflFilePath, "DriverVersion");
            RequiredFilesForProfile.Add(driversPath);
            productApi = ReadXmlConfig(OflFilePath, "ProductInterface");
            RequiredFilesForProfile.Add(productApi);
            TestPlanDir = ReadXmlConfig(OflFilePath, "TestplanPath");
            RequiredFilesForProfile.Add(TestPlanDir);
            RequiredFilesForProfile.Add(TestExecutivePath);
        }

        /// <summary>
        /// Reads the XML config.
        /// </summary>
        /// <param name="ConfigFilePath">The config file path.</param>
        /// <param name="ReqElement">The req element.</param>
        /// <returns></returns>
        private string ReadXmlConfig(string ConfigFilePath, string ReqElement)
        {
            // A missing file is traced and thrown instead of returning a default value.
            if (File.Exists(ConfigFilePath))
            {
                using (XmlTextReader xmlReader = new XmlTextReader(ConfigFilePath))
                {
                    // With no resolver, DTDs or external entities referenced by the file are not
                    // fetched.
                    xmlReader.XmlResolver = null;
                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                ElementName = xmlReader.Name;
                                break;
                            case XmlNodeType.Text:
                                ElementValue = xmlReader.Value;
                                break;
                        }
                        // Once the latest element name equals ReqElement, the next node is read
                        // and its value taken. For <TestplanPath>Plans\a.xml</TestplanPath>, the
                        // Element node sets ElementName, the match fires, Read moves to the Text
                        // node, and the method returns Plans\a.xml. Only the first matching
                        // element counts.
                        if (ElementName == ReqElement)
                        {
                            xmlReader.Read();
                            ElementValue = xmlReader.Value;
                            break;
                        }
                    }
                }
            }
            else
            {
                trace.TraceError(ConfigFilePath + " Not Found");
                throw new FileNotFoundException(ConfigFilePath + " Not Found");
            }

            // If ReqElement never appears, the value returned is whatever text was last read, in
            // this call or an earlier one.
            return ElementValue;
        }



        /// <summary>
        /// Dirs the search.
        /// </summary>
        /// <param name="FileName">Name of the file.</param>
        private void DirSearch(string FileName)
        {
            // GetFiles treats FileName as a search pattern; only the first hit is recorded, and
            // then the loop breaks.
            foreach (string Path in Directory.GetFiles(MarvinConfigPath, FileName))
            {
                FilesFoundDictionary.Add(FileName, Path);
                break;
            }
        }

        /// <summary>
        /// Compresses the profile.
        /// </summary>
        /// <param name="NameOfProfile">Name of the profile.</param>
        /// <param name="driverCheck">if set to <c>true</c> checking driver folder.</param>
        /// <param name="ProductApiCheck">if set to <c>true</c> Checking ProductApi Folder.</param>
        /// <param name="TaReleasecheck">if set to <c>true</c> Checking TA Release folder.</param>
        /// <param name="EepCfgFilescheck">if set to <c>true</c> Checking EepCfg Folder.</param>
        /// <param name="OFLFileCheck">if set to <c>true</c> Checking OFL FIle.</param>
        /// <param name="LCFileCheck">if set to <c>true</c> Checking LC File.</param>
        /// <param name="TestExecutivecheck">if set to <c>true</c> Checking TestExecutive Folder.</param>
        /// <param name="Testplancheck">if set to <c>true</c> Checking TestPlan Folder.</param>
        public void CompressProfile(string NameOfProfile, bool driverCheck, bool ProductApiCheck, bool TaReleasecheck,
                          bool EepCfgFilescheck, bool OFLFileCheck, bool LCFileCheck, bool TestExecutivecheck, bool Testplancheck,
                                    MarvinProfilerForm form)
        {

            // Declared outside the try so that the catch block can delete the temp file.
            string tempZipPath = String.Empty;
            try
            {
                //Preparing the profile list
                PrepareProfileList();
                // GetTempFileName creates an empty file, which the archive then overwrites.
                tempZipPath = Path.GetTempFileName();
                stream = new ZipOutputStream(File.Create(tempZipPath));
                // Level 9 is the strongest Deflate setting.
                stream.SetLevel(9);
                // Must exist before the first FileWrite call, which reads into it.
                buffer = new byte[4096];

                // Each entry is tested against every category in turn, by substring except for
                // drivers, so one entry can satisfy several checks.
                foreach (string Path in RequiredFilesForProfile)
                {
                    //Check for OFl FILE
                    if (Path.Contains(System.IO.Path.GetFileName(OflFilePath)) && OFLFileCheck)
                    {
                        // Every file added follows the same steps: a new entry named by its path
                        // and stamped with the current time, PutNextEntry to start it, FileWrite
                        // to copy the bytes, then a status update on the form.
                        var entry = new ZipEntry(Path);
                        entry.DateTime = DateTime.Now;
                        stream.PutNextEntry(entry);
                        FileWrite(Path);
                        trace.TraceInformation("compressing OfflineConfiguration File");
                        form.UpdateStatus(Path);
                    }

                    //Check for LC File
                    if (Path.Contains(LocalConfiguration) && LCFileCheck)
                    {
                        var entry = new ZipEntry(Path);
                        entry.DateTime = DateTime.Now;
                        stream.PutNextEntry(entry);
                        FileWrite(Path);
                        trace.TraceInformation("compressing LocalConfiguration File");
                        form.UpdateStatus(Path);
                    }

                    //Check For TestExecutive
                    if (Path.Contains(TestExecutivePath) && TestExecutivecheck)
                    {
                        // Only files directly inside TestExecutive\Default are taken; subfolders
                        // are not walked.
                        string[] files = Directory.GetFiles(System.IO.Path.Combine(MarvinConfigPath, TestExecutivePath, "Default"));

                        trace.TraceInformation("compressing TestExecutive Files");
                        foreach (string testExecutiveFile in files)
                        {
                            var entry = new ZipEntry(testExecutiveFile);
                            entry.DateTime = DateTime.Now;
                            stream.PutNextEntry(entry);
                            FileWrite(testExecutiveFile);
                            form.UpdateStatus(testExecutiveFile);
                        }
                    }

                    //Check For Driver
                    if (Path == driversPath && driverCheck)
                    {
                        // The driver setting names a folder under Drivers, and every file directly
                        // inside it is added.
                        string[] files = Directory.GetFiles(System.IO.Path.Combine(MarvinConfigPath, "Drivers", driversPath));

                        trace.TraceInformation("compressing Drivers Files");
                        foreach (string drivers in files)
                        {
                            var entry = new ZipEntry(drivers);
                            entry.DateTime = DateTime.Now;
                            stream.PutNextEntry(entry);
                            FileWrite(drivers);
                            form.UpdateStatus(drivers);
                        }
                    }


                    //Check For ProductApi
                    if (Path.Contains(productApi) && ProductApiCheck)
                    {
                        // The product interface setting names a file, and its parent folder is
                        // zipped whole. For ProductApi\Foo\api.dll, that means every file in
                        // ProductApi\Foo.
                        string[] files = Directory.GetFiles(Directory.GetParent(System.IO.Path.Combine(MarvinConfigPath, "ProductApi", productApi)).FullName);
                        string[] dwdIOApiFiles = null;
                        // DwdIOApi is optional; dwdIOApiFiles stays null when the folder is missing, and
                        // the loop below is skipped.
                        string LocationToCheck = System.IO.Path.Combine(Directory.GetParent(System.IO.Path.Combine(MarvinConfigPath, "ProductApi", productApi)).FullName, DwdIOApiPath);
                        if (Directory.Exists(LocationToCheck))
                            dwdIOApiFiles = Directory.GetFiles(LocationToCheck);

                        trace.TraceInformation("compressing ProductApi Files");
                        foreach (string api in files)
                        {
                            var entry = new ZipEntry(api);
                            entry.DateTime = DateTime.Now;
                            stream.PutNextEntry(entry);
                            FileWrite(api);
                            form.UpdateStatus(api);
                        }

                        //Check for Dwdpi Folder
                        if (dwdIOApiFiles != null)
                        {
                            foreach (string api in dwdIOApiFiles)
                            {
                                var entry = new ZipEntry(api);
                                entry.DateTime = DateTime.Now;
                                stream.PutNextEntry(entry);
                                FileWrite(api);
                                form.UpdateStatus(api);
                            }
                        }
                        //Check for TARelease Folder
                        if (TaReleasecheck)
                        {
                            // ta_release and EepCfgFiles sit in that same parent folder. They are
                            // taken only when the product interface entry matched, the flag is
                            // set, and the folder exists.
                            string path = System.IO.Path.Combine(Directory.GetParent(System.IO.Path.Combine(MarvinConfigPath, "ProductApi", productApi)).FullName, "ta_release");
                            if (Directory.Exists(path))
                            {
                                string[] taReleaseFiles = Directory.GetFiles(path);
                                foreach (string api in taReleaseFiles)
                                {
                                    var entry = new ZipEntry(api);
                                    entry.DateTime = DateTime.Now;
                                    stream.PutNextEntry(entry);
                                    FileWrite(api);
                                    form.UpdateStatus(api);
                                }
                            }
                        }
                        // Check for EepCfgFiles
                        if (EepCfgFilescheck)
                        {
                            string path = System.IO.Path.Combine(Directory.GetParent(System.IO.Path.Combine(MarvinConfigPath, "ProductApi", productApi)).FullName, "EepCfgFiles");
                            if (Directory.Exists(path))
                            {
                                string[] eepCfgFiles = Directory.GetFiles(path);
                                foreach (string api in eepCfgFiles)
                                {
                                    var entry = new ZipEntry(api);
                                    entry.DateTime = DateTime.Now;
                                    stream.PutNextEntry(entry);
                                    FileWrite(api);
                                    form.UpdateStatus(api);
                                }
                            }
                        }
                    }

                    //Check For TestPlan
                    if (Path.Contains(TestPlanDir) && Testplancheck)
                    {
                        // As with the product interface, the test plan setting names a file, and
                        // the whole parent folder of that file under Testplan is zipped.
                        string[] files = Directory.GetFiles(Directory.GetParent(System.IO.Path.Combine(MarvinConfigPath, "Testplan", TestPlanDir)).FullName);

                        trace.TraceInformation("compressing TestPlan Files");
                        foreach (string test in files)
                        {
                            var entry = new ZipEntry(test);
                            entry.DateTime = DateTime.Now;
                            stream.PutNextEntry(entry);
                            FileWrite(test);
                            form.UpdateStatus(test);
                        }
                    }

                }

                // Finish writes the zip central directory, and a zip archive cannot be read
                // without it.
                stream.Finish();
                stream.Close();
                // Overwrite is true, so any existing file with the profile name is replaced; the
                // temp copy is removed afterwards.
                File.Copy(tempZipPath, NameOfProfile, true);
                File.Delete(tempZipPath);

                // true tells the form that the profile was written.
                form.FormClose(true);
            }
            catch (Exception ex)
            {
                // Any failure is reported to the user and the form is closed with false. The
                // stream is closed and the temp file removed first.
                if (stream != null)
                {
                    // Disposing releases the handle on the temp file so that Delete can remove it.
                    stream.Dispose();
                    File.Delete(tempZipPath);
                }

                trace.TraceError("Exception during Compressing Files {0}", ex);
                MessageBox.Show("Exception Occured : " + Environment.NewLine + ex.GetType().ToString() + " - " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // false tells the form the run failed, once the user has dismissed the message
                // box.
                form.FormClose(false);
            }
        }

        /// <summary>
        /// Files the write.
        /// </summary>
        /// <param name="FileToWrite">The file to write.</param>
        private void FileWrite(string FileToWrite)
        {
            // The caller must already have started an entry with PutNextEntry, because the bytes
            // land in that entry.
            using (FileStream fs = File.OpenRead(FileToWrite))
            {
                int sourceBytes;
                do
                {
                    // The last pass reads 0 bytes and writes nothing, which ends the loop; an
                    // empty file yields an empty entry.
                    sourceBytes = fs.Read(buffer, 0, buffer.Length);
                    stream.Write(buffer, 0, sourceBytes);
                } while (sourceBytes > 0);
            }
            trace.TraceInformation("Compressing : " + FileToWrite);
        }
    }
}
